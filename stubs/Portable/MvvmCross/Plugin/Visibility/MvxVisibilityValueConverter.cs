// Stand-in for MvvmCross (MvvmCross.Plugin.Visibility): only the members WELVIZO calls.
using System;
using System.Collections;
using System.Globalization;
using MvvmCross.Converters;
using MvvmCross.UI;

namespace MvvmCross.Plugin.Visibility
{
    // Returns the platform's visibility when it registered an IMvxNativeVisibility, else MvxVisibility.
    public abstract class MvxBaseVisibilityValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var visibility = Convert(value, parameter, culture);
            return Mvx.TryResolve<IMvxNativeVisibility>(out var native) ? native.ToNative(visibility) : visibility;
        }

        protected abstract MvxVisibility Convert(object value, object parameter, CultureInfo culture);

        protected static bool IsATrueValue(object value)
        {
            switch (value)
            {
                case null:
                    return false;
                case bool boolean:
                    return boolean;
                case string text:
                    return !string.IsNullOrWhiteSpace(text);
                case int number:
                    return number > 0;
                case long number:
                    return number > 0;
                case double number:
                    return number > 0;
                case ICollection collection:
                    return collection.Count > 0;
                default:
                    return true;
            }
        }
    }

    public class MvxVisibilityValueConverter : MvxBaseVisibilityValueConverter
    {
        protected override MvxVisibility Convert(object value, object parameter, CultureInfo culture)
            => IsATrueValue(value) ? MvxVisibility.Visible : MvxVisibility.Collapsed;
    }

    public class MvxInvertedVisibilityValueConverter : MvxBaseVisibilityValueConverter
    {
        protected override MvxVisibility Convert(object value, object parameter, CultureInfo culture)
            => IsATrueValue(value) ? MvxVisibility.Collapsed : MvxVisibility.Visible;
    }
}
