/*
 * Picks the filter text color from a selection flag, using two fixed hex colors.
 */
using System;
using System.Globalization;
using Android.Graphics;
using MvvmCross.Converters;

namespace WELVIZO.Droid.Common.ValueConverters.Tablet
{
    public class IsFilterSelectedTextColorValueConverter : MvxValueConverter<bool, Color>
    {
        protected override Color Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both hex strings are parsed on every call rather than read from resources.
            var selectedColor = Color.ParseColor("#438dbf");
            var notSelectedColor = Color.ParseColor("#1e1f20");

            return value ? selectedColor : notSelectedColor;
        }
    }
}
