/*
 * Maps a person status to its mini bubble drawable name. Chatting and Browsing each get their own
 * bubble, while Away, Offline and any other value share bubble_mini_offline.
 */
using System;
using System.Globalization;
using WELVIZO.Model.ServiceObjects.People;
using MvvmCross.Converters;

namespace WELVIZO.Droid.Common.ValueConverters
{
    public class PersonStatusToMiniBubbleBackgroundDrawableValueConverter : MvxValueConverter<PersonStatus, string>
    {
        protected override string Convert(PersonStatus value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case PersonStatus.Chatting:
                    return "bubble_mini_chatting";
                case PersonStatus.Browsing:
                    return "bubble_mini_browsing";
                case PersonStatus.Away:
                case PersonStatus.Offline:
                default:
                    return "bubble_mini_offline";
            }
        }
    }
}
