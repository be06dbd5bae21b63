/*
 * Binds a boolean to view visibility the opposite way round: the value is negated and passed to
 * MvvmCross's standard visibility converter, so true hides the view and false shows it.
 */
using WELVIZO.ValueConverters;
using MvvmCross.Converters;
using MvvmCross.Plugin.Visibility;
using System;
using System.Text;

namespace WELVIZO.ViewModels.ValueConverters
{
    public class InvertedVisibilityValueConverter : MvxValueConverter<Boolean>
    {
        protected override object Convert(Boolean value,
                                          Type targetType,
                                          object parameter,
            System.Globalization.CultureInfo culture)
        {
            return new MvxVisibilityValueConverter().Convert(!value, targetType, parameter, culture);
        }
    }
}
