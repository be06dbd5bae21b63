using System;
using System.Globalization;
using WELVIZO.Configuration.Constants;
using MvvmCross.Converters;

namespace WELVIZO.ValueConverters.VisitorsRelated
{
    /// <summary>
    /// The address of a country's flag image on the server, from the two-letter country code.
    /// </summary>
    public class CountryCodeToFlagUrlValueConverter : MvxValueConverter<string, string>
    {
        protected override string Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.IsNullOrWhiteSpace(value) ? null : new Uri(APIConfiguration.LoginUrl, $"images/flags/{value.Trim().ToLowerInvariant()}.png").ToString();
        }
    }
}
