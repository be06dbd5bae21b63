/*
 * Gives an agent avatar color from a selection flag: the light_blue resource when selected, white
 * otherwise.
 */
using System;
using System.Globalization;
using Android.App;
using Android.Graphics;
using MvvmCross.Converters;

namespace WELVIZO.Droid.Common.ValueConverters.Tablet
{
    public class AgentAvatarIsSelectedColorValueConverter : MvxValueConverter<bool, Color>
    {
        protected override Color Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both colors are looked up from the application context on every call, so they follow
            // that context's resources.
            var selectedColor = new Color(Application.Context.GetColor(Resource.Color.light_blue));
            var notSelectedColor = new Color(Application.Context.GetColor(Resource.Color.white));

            return value ? selectedColor : notSelectedColor;
        }
    }
}
