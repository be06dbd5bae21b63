/*
 * Hides the FieldOptions entry whose Id is exactly "summary" and shows every other entry.
 */
using System;
using System.Globalization;
using Android.Views;
using WELVIZO.Model.ServiceObjects;
using MvvmCross.Converters;

namespace WELVIZO.Droid.Common.ValueConverters
{
    public class FieldOptionsToVisibilityValueConverter : MvxValueConverter<FieldOptions, ViewStates>
    {
        protected override ViewStates Convert(FieldOptions value, Type targetType, object parameter, CultureInfo culture)
        {
            // The comparison is ordinal and case-sensitive, so "Summary" stays Visible; Gone also
            // frees the view's layout space.
            if (string.Equals("summary", value.Id))
                return ViewStates.Gone;

            return ViewStates.Visible;
        }
    }
}
