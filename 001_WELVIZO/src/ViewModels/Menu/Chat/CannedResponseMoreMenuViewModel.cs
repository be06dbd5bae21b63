/*
 * Builds the chat "more" menu with two entries, canned response and share a knowledge article
 * link. Both forward to commands of the injected ChatViewModel.
 */
using System.Collections.Generic;
using WELVIZO.Resources;
using WELVIZO.ViewModels.Base;
using WELVIZO.ViewModels.Chat;
using MvvmCross.Commands;

namespace WELVIZO.ViewModels.Menu.Chat
{
    public class CannedResponseMoreMenuViewModel : BaseMenuViewModel
    {
        private readonly ChatViewModel _chatViewModel;

        public CannedResponseMoreMenuViewModel(ChatViewModel chatViewModel)
        {
            _chatViewModel = chatViewModel;
        }

        public override IEnumerable<MenuItemViewModel> GetMenuItems()
        {
            // The commands are read from the chat view model each time the menu is enumerated, not
            // cached here.
            yield return new MenuItemViewModel(UserInterface.ChatMoreMenu_CannedResponse, _chatViewModel.CannedResponseCommand);
            yield return new MenuItemViewModel(UserInterface.ChatMoreMenu_ShareKnowledgeArticleLink, _chatViewModel.ShareArticleCommand);
        }
    }
}
