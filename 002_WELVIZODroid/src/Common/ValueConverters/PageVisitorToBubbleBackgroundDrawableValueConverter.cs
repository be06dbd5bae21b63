/*
 * Gets a page visitor's bubble drawable name by wrapping the visitor in a PersonAdapter and
 * reusing that converter's rules, so both kinds of item follow the same rules.
 */
using System;
using System.Globalization;
using WELVIZO.Model.People;
using WELVIZO.Model.ServiceObjects.People;
using MvvmCross.Converters;

namespace WELVIZO.Droid.Common.ValueConverters
{
    public class PageVisitorToBubbleBackgroundDrawableValueConverter : MvxValueConverter<PageVisitor, string>
    {
        protected override string Convert(PageVisitor value, Type targetType, object parameter, CultureInfo culture)
        {
            // A new converter is created on each call and invoked through its object-typed
            // Convert, which is why the result is cast back to string.
            return new PersonAdapterToBubbleBackgroundDrawableValueConverter()
                .Convert(new PersonAdapter(value), targetType, parameter, culture) as string;
        }
    }
}
