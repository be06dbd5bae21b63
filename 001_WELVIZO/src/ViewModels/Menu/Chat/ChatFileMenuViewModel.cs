/*
 * Lists the file actions of a chat: request a file, send a photo and send a file. Each command is
 * taken from the injected IFileUploadLoadableChat.
 */
using System.Collections.Generic;
using WELVIZO.Commands;
using WELVIZO.PlatformSpecific;
using WELVIZO.Resources;
using static WELVIZO.Services.ServicesLocation;
using WELVIZO.ViewModels.Base;
using WELVIZO.ViewModels.Chat;
using MvvmCross.Commands;

namespace WELVIZO.ViewModels.Menu.Chat
{
    public class ChatFileMenuViewModel : BaseMenuViewModel
    {
        private readonly IFileUploadLoadableChat _chatViewModel;

        /// <summary>
        /// This constructor leaves _chatViewModel unset. GetMenuItems reads its commands from that
        /// field, so the menu needs the other constructor to supply a chat.
        /// </summary>
        public ChatFileMenuViewModel()
        {
        }

        public ChatFileMenuViewModel(IFileUploadLoadableChat chatViewModel)
        {
            _chatViewModel = chatViewModel;
        }

        public override IEnumerable<MenuItemViewModel> GetMenuItems()
        {
            // The items are yielded in display order, and each command is read from the chat only
            // when that item is enumerated.
            yield return new MenuItemViewModel(UserInterface.ChatFileMoreMenu_RequestFile, _chatViewModel.RequestFileCommand);
            yield return new MenuItemViewModel(UserInterface.ChatFileMoreMenu_SendPhoto, _chatViewModel.SendPhotoCommand);
            yield return new MenuItemViewModel(UserInterface.ChatFileMoreMenu_SendFile, _chatViewModel.SendFileCommand);
        }
    }
}
