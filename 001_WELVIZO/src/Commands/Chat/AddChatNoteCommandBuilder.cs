/*
 * Opens the add-note screen for the current chat visitor and passes the visitor id as navigation
 * data. The navigation is queued through EnqueueAfterCommandExecuted instead of running at once,
 * and progress notification is turned off.
 */
using System.Threading.Tasks;
using WELVIZO.Model.Navigation;
using WELVIZO.ViewModels.Chat;
using MvvmCross.Commands;

namespace WELVIZO.Commands.Chat
{
    public class AddChatNoteCommandBuilder : AsyncGuardedCommandBuilder
    {
        private readonly ChatViewModel _chatViewModel;
        public AddChatNoteCommandBuilder(ChatViewModel chatViewModel)
        {
            _chatViewModel = chatViewModel;
        }
        protected override Task ExecuteCommandAction()
        {
            EnqueueAfterCommandExecuted(() =>
            {
                _chatViewModel.ShowViewModel<AddChatNoteViewModel, IdNavigationData>(new IdNavigationData(_chatViewModel.VisitorId));
            });

            return Task.FromResult(true);
        }

        protected override bool ShouldNotifyAboutProgress => false;
    }
}
