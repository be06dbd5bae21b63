/*
 * Picks the visitor-call filter background drawable name from a selection flag: the selected
 * background when true, the not-selected one when false.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace WELVIZO.Droid.Common.ValueConverters.Tablet
{
    public class IsVisitorCallFilterSelectedBackgroundDrawableValueConverter : MvxValueConverter<bool, string>
    {
        protected override string Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return value ? "bg_call_visitor_filter_selected" : "bg_call_visitor_not_selected";
        }
    }
}
