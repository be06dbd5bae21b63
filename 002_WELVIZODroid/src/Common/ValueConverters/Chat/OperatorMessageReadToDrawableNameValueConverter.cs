/*
 * Chooses the background drawable name for a sent operator message: the read variant when true,
 * the unread one when false.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace WELVIZO.Droid.Common.ValueConverters.Chat
{
    public class OperatorMessageReadToDrawableNameValueConverter : MvxValueConverter<bool, string>
    {
        protected override string Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return value ? "operator_read_sent_message_background" : "operator_unread_sent_message_background";
        }
    }
}
