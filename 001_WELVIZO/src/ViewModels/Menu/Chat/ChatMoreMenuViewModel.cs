/*
 * Builds the chat session menu: end chat, add note, transcript and transfer. Three entries reuse
 * commands of the injected ChatViewModel. The add-note entry uses a command built here by
 * AddChatNoteCommandBuilder for the same chat.
 */
using System.Collections.Generic;
using WELVIZO.Commands.Chat;
using WELVIZO.Resources;
using WELVIZO.ViewModels.Base;
using WELVIZO.ViewModels.Chat;
using MvvmCross.Commands;

namespace WELVIZO.ViewModels.Menu.Chat
{
    public class ChatMoreMenuViewModel : BaseMenuViewModel
    {
        private readonly ChatViewModel _chatViewModel;

        public ChatMoreMenuViewModel(ChatViewModel chatViewModel)
        {
            _chatViewModel = chatViewModel;
        }

        public override IEnumerable<MenuItemViewModel> GetMenuItems()
        {
            yield return new MenuItemViewModel(UserInterface.ChatMoreMenu_EndChat, _chatViewModel.EndChatCommand);
            yield return new MenuItemViewModel(UserInterface.ChatMoreMenu_AddNote, AddNoteCommand);
            yield return new MenuItemViewModel(UserInterface.ChatMoreMenu_TranscriptChat, _chatViewModel.ChatTranscription);
            yield return new MenuItemViewModel(UserInterface.ChatMoreMenu_Transfer, _chatViewModel.AcceptTransferCommand);
        }

        /// <summary>
        /// Each read of AddNoteCommand creates a new builder and a new command bound to the same
        /// chat view model.
        /// </summary>
        public MvxCommand AddNoteCommand =>
            new AddChatNoteCommandBuilder(_chatViewModel).BuildCommand();
    }
}
