/*
 * Picks the filter background drawable name: bg_filter_selected when true, bg_filter_not_selected
 * when false.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace WELVIZO.Droid.Common.ValueConverters.Tablet
{
    public class IsFilterSelectedBackgroundDrawableValueConverter : MvxValueConverter<bool, string>
    {
        protected override string Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return value ? "bg_filter_selected" : "bg_filter_not_selected";
        }
    }
}
