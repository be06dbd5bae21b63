/*
 * Chooses a visitor link's text color: white when selected, otherwise the black color resource,
 * resolved against the application context's theme on each call.
 */
using System;
using System.Globalization;
using Android.App;
using Android.Graphics;
using MvvmCross.Converters;

namespace WELVIZO.Droid.Common.ValueConverters.Tablet
{
    public class VisitorLinkIsSelectedToTextColorValueConverter : MvxValueConverter<bool, Color>
    {
        protected override Color Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            var notSelectedColor = new Color(Application.Context.Resources.GetColor(Resource.Color.black, Application.Context.Theme));

            return value ? Color.White : notSelectedColor;
        }
    }
}
