/*
 * Returns the ribbon drawable name for a published flag: true gives the waiting-for-response
 * ribbon, false the response-received one.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace WELVIZO.Droid.Common.ValueConverters
{
    public class IsPublishedToRibbonDrawableValueConverter : MvxValueConverter<bool, string>
    {
        protected override string Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return value ? "ribbon_waiting_for_response" : "ribbon_response_received";
        }
    }
}
