/*
 * Chooses a person's bubble drawable name from their status, with a separate visitor icon when no
 * usable name is known.
 */
using System;
using System.Globalization;
using WELVIZO.Model.People;
using WELVIZO.Model.ServiceObjects.People;
using MvvmCross.Converters;

namespace WELVIZO.Droid.Common.ValueConverters
{
    public class PersonAdapterToBubbleBackgroundDrawableValueConverter : MvxValueConverter<PersonAdapter, string>
    {
        protected override string Convert(PersonAdapter value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null adapter or a blank FullName takes precedence over status; for example,
            // FullName "  " with status Chatting still gives "xvectorx_visitor".
            if (string.IsNullOrWhiteSpace(value?.FullName))
                return "xvectorx_visitor";

            switch (value.Status)
            {
                case PersonStatus.Chatting:
                    return "bubble_chatting";
                case PersonStatus.Browsing:
                    return "bubble_browsing";
                case PersonStatus.Away:
                case PersonStatus.Offline:
                // Away, Offline and any unlisted status share the offline bubble.
                default:
                    return "bubble_offline";
            }
        }
    }
}
