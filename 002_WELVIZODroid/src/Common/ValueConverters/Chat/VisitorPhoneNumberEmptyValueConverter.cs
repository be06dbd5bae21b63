/*
 * Shows a prompt text in place of a null or empty visitor phone number; any other string,
 * including whitespace, passes through unchanged.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace WELVIZO.Droid.Common.ValueConverters.Chat
{
    public class VisitorPhoneNumberEmptyValueConverter : MvxValueConverter<string, string>
    {
        protected override string Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.IsNullOrEmpty(value) ? "select phone number" : value;
        }
    }
}
