/*
 * Binds FieldOptions collections to a string through the shared enumerable converter.
 */
using WELVIZO.Model.ServiceObjects;
using WELVIZO.ValueConverters;

namespace WELVIZO.Droid.Common.ValueConverters
{
    public class FieldOptionsStringValueConverter : EnumerableToStringValueConverter<FieldOptions>
    {
    }
}
