/*
 * Chooses the small bubble drawable name for an operator: the online bubble when true, the away
 * bubble when false.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace WELVIZO.Droid.Common.ValueConverters
{
    public class IsOnlineToBubbleBackgroundDrawableValueConverter : MvxValueConverter<bool, string>
    {
        protected override string Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return value ? "bubble_mini_operator_online" : "bubble_mini_operator_away";
        }
    }
}
