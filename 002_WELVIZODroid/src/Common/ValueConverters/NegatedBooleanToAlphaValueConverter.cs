/*
 * Inverts a flag into view alpha: true gives 0 (fully transparent), false gives 1 (opaque).
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace WELVIZO.Droid.Common.ValueConverters
{
    public class NegatedBooleanToAlphaValueConverter : MvxValueConverter<bool, float>
    {
        protected override float Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return value ? 0f : 1f;
        }
    }
}
