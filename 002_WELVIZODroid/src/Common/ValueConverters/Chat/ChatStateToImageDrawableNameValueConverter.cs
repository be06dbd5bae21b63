/*
 * Maps an operator chat state to the name of the icon drawable shown for that state.
 */
using System;
using System.Globalization;
using WELVIZO.Model;
using MvvmCross.Converters;

namespace WELVIZO.Droid.Common.ValueConverters.Chat
{
    public class ChatStateToImageDrawableNameValueConverter
        : MvxValueConverter<OperatorChatState, string>
    {
        protected override string Convert(OperatorChatState value, Type targetType,
            object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case OperatorChatState.Whisper:
                    return "ic_whisper";
                case OperatorChatState.AssignedOnJoin:
                    return "ic_accept_chat";
                // Active and any unlisted state both get the ic_my_chat icon.
                case OperatorChatState.Active:
                default:
                    return "ic_my_chat";
            }
        }
    }
}
