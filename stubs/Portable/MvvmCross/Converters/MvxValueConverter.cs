// Stand-in for MvvmCross (MvvmCross.Converters): only the members WELVIZO calls.
using System;
using System.Globalization;
using MvvmCross.Binding;

namespace MvvmCross.Converters
{
    public interface IMvxValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public abstract class MvxValueConverter : IMvxValueConverter
    {
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => MvxBindingConstant.UnsetValue;

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => MvxBindingConstant.UnsetValue;
    }

    public abstract class MvxValueConverter<TFrom> : IMvxValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a value that does not fit TFrom gives UnsetValue here, and an exception thrown
            // by the overridden Convert reaches the caller. MvvmCross wraps the cast and the call
            // in a try/catch and returns UnsetValue on any exception.
            if (!MvxValueConverterCast.Fits<TFrom>(value))
            {
                return MvxBindingConstant.UnsetValue;
            }

            return Convert((TFrom)value, targetType, parameter, culture);
        }

        protected virtual object Convert(TFrom value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotImplementedException();

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotImplementedException();
    }

    public abstract class MvxValueConverter<TFrom, TTo> : IMvxValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // As with the single-type converter, this stub lets exceptions from the overridden
            // Convert escape, where MvvmCross catches them and returns UnsetValue.
            if (!MvxValueConverterCast.Fits<TFrom>(value))
            {
                return MvxBindingConstant.UnsetValue;
            }

            return Convert((TFrom)value, targetType, parameter, culture);
        }

        protected virtual TTo Convert(TFrom value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotImplementedException();

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!MvxValueConverterCast.Fits<TTo>(value))
            {
                return MvxBindingConstant.UnsetValue;
            }

            return ConvertBack((TTo)value, targetType, parameter, culture);
        }

        protected virtual TFrom ConvertBack(TTo value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotImplementedException();
    }

    internal static class MvxValueConverterCast
    {
        public static bool Fits<T>(object value)
            => value is T || (value == null && (!typeof(T).IsValueType || Nullable.GetUnderlyingType(typeof(T)) != null));
    }
}
