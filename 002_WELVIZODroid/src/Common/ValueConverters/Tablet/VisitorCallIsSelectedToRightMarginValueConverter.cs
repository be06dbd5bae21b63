/*
 * Turns a visitor-call selection flag into a right margin in pixels: none when selected, 24 dp
 * otherwise.
 */
using System;
using System.Globalization;
using Android.App;
using Android.Util;
using MvvmCross.Converters;

namespace WELVIZO.Droid.Common.ValueConverters.Tablet
{
    public class VisitorCallIsSelectedToRightMarginValueConverter : MvxValueConverter<bool, int>
    {
        protected override int Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            float notSelectedColorInDp = 24;

            // ApplyDimension scales dp by screen density and the cast truncates the result; for
            // example, at density 1.5, 24 dp becomes 36 px.
            var notSelectedColor = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, notSelectedColorInDp,
                Application.Context.Resources.DisplayMetrics);

            return value ? 0 : notSelectedColor;
        }
    }
}
