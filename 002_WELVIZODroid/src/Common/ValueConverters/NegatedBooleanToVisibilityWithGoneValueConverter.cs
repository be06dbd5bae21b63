/*
 * Inverts a flag into visibility: true removes the view with Gone, so it takes no layout space,
 * and false shows it.
 */
using System;
using System.Globalization;
using Android.Views;
using MvvmCross.Converters;

namespace WELVIZO.Droid.Common.ValueConverters
{
    public class NegatedBooleanToVisibilityWithGoneValueConverter : MvxValueConverter<bool, ViewStates>
    {
        protected override ViewStates Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return value ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}
