/*
 * Maps a person status to its ribbon drawable name with the same three-way split as the bubble
 * converters: chatting, browsing, or offline for Away, Offline and any other value.
 */
using System;
using System.Globalization;
using WELVIZO.Model.ServiceObjects.People;
using MvvmCross.Converters;

namespace WELVIZO.Droid.Common.ValueConverters
{
    public class PersonStatusToRibbonDrawableValueConverter : MvxValueConverter<PersonStatus, string>
    {
        protected override string Convert(PersonStatus value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case PersonStatus.Chatting:
                    return "ribbon_chatting";
                case PersonStatus.Browsing:
                    return "ribbon_browsing";
                case PersonStatus.Away:
                case PersonStatus.Offline:
                default:
                    return "ribbon_offline";
            }
        }
    }
}
