using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MvvmCross.Converters;

namespace WELVIZO.Droid.Common.ValueConverters
{
    /// <summary>
    /// A list shown as its items' texts separated by commas.
    /// </summary>
    public class EnumerableToStringValueConverter<T> : MvxValueConverter<IEnumerable<T>, string>
    {
        protected override string Convert(IEnumerable<T> value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null ? string.Empty : string.Join(", ", value.Select(x => x?.ToString()));
        }
    }
}
