/*
 * Fills the localized refresh-interval summary format with the bound value, using the binding
 * culture, and colors the whole text black.
 */
using System;
using System.Globalization;
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using WELVIZO.Resources;
using MvvmCross.Converters;

namespace WELVIZO.Droid.Common.ValueConverters
{
    public class IntervalRefreshSummaryValueConverter : MvxValueConverter<string, SpannableString>
    {
        protected override SpannableString Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            var result = new SpannableString(string.Format(culture,
                UserInterface.ProfileView_VisitorRefreshIntervalInSeconds_Summary, value));

            // The span runs from 0 to Length, so it covers every character, and 0 is passed as the
            // span flags.
            result.SetSpan(new ForegroundColorSpan(Color.Black), 0, result.Length(), 0);

            return result;
        }
    }
}
