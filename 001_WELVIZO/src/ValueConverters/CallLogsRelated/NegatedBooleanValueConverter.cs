/*
 * Inverts a bound boolean in both directions, so a two-way binding writes back the negation of
 * what the view shows.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace WELVIZO.ValueConverters.CallLogsRelated
{
    public class NegatedBooleanValueConverter : MvxValueConverter<bool, bool>
    {
        protected override bool Convert(bool value, Type targetType, object parameter, CultureInfo culture) => !value;

        protected override bool ConvertBack(bool value, Type targetType, object parameter, CultureInfo culture) => !value;
    }
}
