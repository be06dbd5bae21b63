/*
 * Builds the translation menu of a chat with two entries, select a translation and reset it. Both
 * forward to commands of the injected ChatViewModel.
 */
using System.Collections.Generic;
using WELVIZO.Resources;
using WELVIZO.ViewModels.Base;
using WELVIZO.ViewModels.Chat;
using MvvmCross.Commands;

namespace WELVIZO.ViewModels.Menu.Chat
{
    public class ChatTranslationMenuViewModel : BaseMenuViewModel
    {
        private readonly ChatViewModel _chatViewModel;

        public ChatTranslationMenuViewModel(ChatViewModel chatViewModel)
        {
            _chatViewModel = chatViewModel;
        }

        public override IEnumerable<MenuItemViewModel> GetMenuItems()
        {
            // Select comes first and reset second, since the menu order is the yield order.
            yield return new MenuItemViewModel(UserInterface.ChatTranslateMoreMenu_SelectTranslation,
                _chatViewModel.TranslateChatCommand);
            yield return new MenuItemViewModel(UserInterface.ChatTranslateMoreMenu_ResetTranslation,
                _chatViewModel.ResetChatTranslationCommand);
        }
    }
}
