/*
 * Sends a chat invitation message to the current visitor. If the operator is offline, it first
 * asks in a yes/no dialog whether to go online and waits for the answer. It then toggles the
 * operator status and broadcasts the change, while a No or a failed toggle stops the command
 * before anything is sent. After the invitation call, a failure is shown as a queued error toast.
 * A success publishes a message-sent message and a new-message arrival message.
 */
using System.Threading.Tasks;
using WELVIZO.Messenging.Messages;
using WELVIZO.Messenging.Messages.Chat;
using WELVIZO.Messenging.Messages.Operators;
using WELVIZO.Model.Utilities;
using WELVIZO.Services;
using WELVIZO.Services.Chat;
using WELVIZO.ViewModels.Chat;
using MvvmCross.Commands;

namespace WELVIZO.Commands.Chat
{
    public class InviteChatUserCommandBuilder : AsyncGuardedCommandBuilder<string>
    {
        private readonly ChatViewModel _chatViewModel;
        private readonly ChatInvitationService _chatInvitationService;
        private readonly OperatorStatusService _operatorStatusService;

        public InviteChatUserCommandBuilder(ChatViewModel chatViewModel,
            ChatInvitationService chatInvitationService,
            OperatorStatusService operatorStatusService)
        {
            _chatViewModel = chatViewModel;
            _chatInvitationService = chatInvitationService;
            _operatorStatusService = operatorStatusService;
        }

        protected override async Task ExecuteCommandAction(string message)
        {
            if (!_chatViewModel.CurrentOperator.IsOnline)
            {
                // The dialog answers only through callbacks, so this source turns Yes and No into
                // an awaitable bool. The command stays suspended until one of them is chosen.
                var tcsResult = new TaskCompletionSource<bool>();

                ServicesLocation.Messenger.Publish(new QuestionMessageDialogMvxMessage("Chat Invitation", "You are not online and can not send messages. Would you like to set yourself Online and send this message?", this)
                {
                    OnNo = () => { tcsResult.SetResult(false); },
                    OnYes = () => { tcsResult.SetResult(true); }
                });

                var toContinue = await tcsResult.Task;
                if (!toContinue) return;

                var toggleOperatorStatusResult = await _operatorStatusService.ToggleOperatorStatusResponse(_chatViewModel.CurrentOperator);
                // Results is taken as the new online state. False means the operator is still
                // offline, so the error is shown and no invitation is sent.
                if (!toggleOperatorStatusResult.Results)
                {
                    ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, toggleOperatorStatusResult.FormattedErrorMessages) { Style = ToastMvxMessage.ToastStyle.Error });
                    return;
                }

                // This line is reached only when Results is true, so it sets the operator online
                // before the status change is broadcast.
                _chatViewModel.IsOperatorOnline = toggleOperatorStatusResult.Results;
                ServicesLocation.Messenger.Publish(new OperatorStatusChangedMvxMessage(this, _chatViewModel.IsOperatorOnline));
            }

            var sendClientMessageResponse = await _chatInvitationService.InviteVisitor(_chatViewModel.VisitorId, _chatViewModel.CurrentOperator, message);
            if (!sendClientMessageResponse.IsSuccess)
            {
                EnqueueAfterCommandExecuted(() =>
                {
                    ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, sendClientMessageResponse.FormattedErrorMessages) { Style = ToastMvxMessage.ToastStyle.Error });
                });
            }
            else
            {
                ServicesLocation.Messenger.Publish(new ChatMessageSentSuccessMvxMessage(this));
                ServicesLocation.Messenger.Publish(new ChatMessageArrivedMvxMessage(this, ChatMessageArrivedType.NewMessage));
            }
        }
    }
}
