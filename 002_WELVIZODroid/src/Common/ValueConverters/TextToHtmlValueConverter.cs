/*
 * Parses an HTML string into styled text for display.
 */
using System;
using System.Globalization;
using Android.OS;
using Android.Text;
using MvvmCross.Converters;

namespace WELVIZO.Droid.Common.ValueConverters
{
    public class TextToHtmlValueConverter : MvxValueConverter<string, ISpanned>
    {
        protected override ISpanned Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or empty input returns an empty span without calling the parser.
            if (string.IsNullOrEmpty(value))
                return new SpannableString(string.Empty);

            // API 24 and up use the flags overload in legacy mode, and older versions use the
            // single-argument overload.
            return (int)Build.VERSION.SdkInt >= 24 ? Html.FromHtml(value, FromHtmlOptions.ModeLegacy) : Html.FromHtml(value);
        }
    }
}
