/*
 * Sends a proactive chat invitation built from the fields of the invite view model. When the view
 * model reports it cannot invite, execution stops with an error toast. Otherwise it posts the
 * request through the chat API. In a callback queued with EnqueueAfterCommandExecuted, it then
 * either closes the view and shows a confirmation toast, or shows the server's formatted error
 * messages.
 */
using System.Threading.Tasks;
using WELVIZO.Messenging.Messages;
using WELVIZO.Model.Utilities;
using WELVIZO.RestApi.Model.Requests;
using WELVIZO.RestApi.Rest.RealInterfaces;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.Chat;
using Refit;

namespace WELVIZO.Commands.Chat
{
    public class ProactiveInviteCommandBuilder : AsyncGuardedCommandBuilder
    {
        readonly IRestService _restService;
        readonly ProactiveInviteChatViewModel _proactiveInviteChatViewModel;

        public ProactiveInviteCommandBuilder(IRestService restService, ProactiveInviteChatViewModel proactiveInviteChatViewModel)
        {
            _restService = restService;
            _proactiveInviteChatViewModel = proactiveInviteChatViewModel;
        }

        protected override async Task ExecuteCommandAction()
        {
            // Checked before any request is built, so an incomplete form never reaches the API.
            if (!_proactiveInviteChatViewModel.CanInviteUser)
            {
                ServicesLocation.Messenger.Publish(
                    new ToastMvxMessage(this, "You have to fill all fields to send invitation.")
                        { Style = ToastMvxMessage.ToastStyle.Error });
                return;
            }

            var request = new ProactiveInviteChatRequest
            {
                From = _proactiveInviteChatViewModel.From,
                To = $"+{_proactiveInviteChatViewModel.SelectedCountry.CallingCode}{_proactiveInviteChatViewModel.To}",
                Message = _proactiveInviteChatViewModel.Message
            };

            Response response = await _restService.Execute<IChatApi>(api => api.ProactiveInvite(request))
                .ConfigureAwait(false);

            EnqueueAfterCommandExecuted(() =>
            {
                if (response.IsSuccess)
                {
                    // The view is closed only on success, so after a failure it stays open with
                    // its fields as they were.
                    _proactiveInviteChatViewModel.CloseCommand.Execute();
                    ServicesLocation.Messenger.Publish(
                        new ToastMvxMessage(this, "Chat invitation has been sent.")
                        { Style = ToastMvxMessage.ToastStyle.Information });
                }
                else
                {
                    ServicesLocation.Messenger.Publish(
                        new ToastMvxMessage(this, response.FormattedErrorMessages)
                        { Style = ToastMvxMessage.ToastStyle.Error });
                }
            });
        }
    }
}
