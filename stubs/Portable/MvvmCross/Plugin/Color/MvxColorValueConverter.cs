// Stand-in for MvvmCross (MvvmCross.Plugin.Color): only the members WELVIZO calls.
using System;
using System.Globalization;
using MvvmCross.Converters;
using MvvmCross.UI;

namespace MvvmCross.Plugin.Color
{
    // Returns the platform's colour when it registered an IMvxNativeColor, else System.Drawing.Color.
    public abstract class MvxColorValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var color = Convert(value, parameter, culture);
            return Mvx.TryResolve<IMvxNativeColor>(out var native) ? native.ToNative(color) : color;
        }

        protected abstract System.Drawing.Color Convert(object value, object parameter, CultureInfo culture);
    }

    public abstract class MvxColorValueConverter<T> : MvxColorValueConverter
    {
        protected sealed override System.Drawing.Color Convert(object value, object parameter, CultureInfo culture)
            => Convert(value == null ? default : (T)value, parameter, culture);

        protected abstract System.Drawing.Color Convert(T value, object parameter, CultureInfo culture);
    }
}
