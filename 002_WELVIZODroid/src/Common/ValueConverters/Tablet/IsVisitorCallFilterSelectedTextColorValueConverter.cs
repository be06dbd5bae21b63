/*
 * Picks the visitor-call filter text color: white when selected, otherwise a fixed hex color that
 * matches the not-selected color in the filter text color converter.
 */
using System;
using System.Globalization;
using Android.Graphics;
using MvvmCross.Converters;

namespace WELVIZO.Droid.Common.ValueConverters.Tablet
{
    public class IsVisitorCallFilterSelectedTextColorValueConverter : MvxValueConverter<bool, Color>
    {
        protected override Color Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            var selectedColor = Color.White;
            var notSelectedColor = Color.ParseColor("#1e1f20");

            return value ? selectedColor : notSelectedColor;
        }
    }
}
