/*
 * Returns a ribbon drawable resource id rather than a name: the browsing ribbon when true, the
 * offline ribbon when false.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace WELVIZO.Droid.Common.ValueConverters.Tablet
{
    public class VisitorCallToRibbonBackgroundDrawableValueConverter : MvxValueConverter<bool, int>
    {
        protected override int Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return value ? Resource.Drawable.ribbon_browsing : Resource.Drawable.ribbon_offline;
        }
    }
}
