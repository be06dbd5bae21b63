/*
 * Maps an operator chat state to the tint color for its icon, taken from the shared color
 * resources. It covers the same three cases as the drawable-name converter for chat states.
 */
using System;
using System.Globalization;
using WELVIZO.Model;
using WELVIZO.Resources;
using MvvmCross.Plugin.Color;

namespace WELVIZO.Droid.Common.ValueConverters.Chat
{
    public class ChatStateToImageTintColorValueConverter
        : MvxColorValueConverter<OperatorChatState>
    {
        protected override System.Drawing.Color Convert(OperatorChatState value,
            object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case OperatorChatState.Whisper:
                    return ApplicationColorResources.GrayColor;
                case OperatorChatState.AssignedOnJoin:
                    return ApplicationColorResources.LightBlueColor;
                // Active and any unlisted state both fall to GreenColor.
                case OperatorChatState.Active:
                default:
                    return ApplicationColorResources.GreenColor;
            }
        }
    }
}
