/*
 * Turns a visitor-call selection flag into a single-color ColorStateList: the tablet_primary_color
 * resource when selected, white otherwise.
 */
using System;
using System.Globalization;
using Android.App;
using Android.Content.Res;
using Android.Graphics;
using MvvmCross.Converters;

namespace WELVIZO.Droid.Common.ValueConverters.Tablet
{
    public class VisitorCallIsSelectedBackgroundColorValueConverter : MvxValueConverter<bool, ColorStateList>
    {
        protected override ColorStateList Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            var selectedColor = new Color(Application.Context.GetColor(Resource.Color.tablet_primary_color));

            // ValueOf gives the same color for every view state, such as pressed or disabled.
            return ColorStateList.ValueOf(value ? selectedColor : Color.White);
        }
    }
}
