using System;
using System.Globalization;
using MvvmCross.Converters;

namespace WELVIZO.ValueConverters
{
    /// <summary>
    /// A UTC time as the device's local date and time.
    /// </summary>
    public class DateTimeToTextValueConverter : MvxValueConverter<DateTime, string>
    {
        protected override string Convert(DateTime value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToLocalTime().ToString("g", culture ?? CultureInfo.CurrentCulture);
        }
    }
}
