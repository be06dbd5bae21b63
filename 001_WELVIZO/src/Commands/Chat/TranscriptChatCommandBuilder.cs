/*
 * Asks the chat REST API to email a chat transcript. ChatId and Email are read from
 * TranscriptChatViewModel and sent as a TranscriptChatRequest. The follow-up is queued with
 * EnqueueAfterCommandExecuted. That queued step closes the transcript view model whatever the
 * outcome, then shows an information toast on success or an error toast with the returned message.
 */
using WELVIZO.Extensions;
using WELVIZO.Messenging.Messages;
using WELVIZO.Model.Utilities;
using WELVIZO.RestApi.Model.Requests;
using WELVIZO.RestApi.Rest.RealInterfaces;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.Chat;
using System.Threading.Tasks;

namespace WELVIZO.Commands.Chat
{
    public class TranscriptChatCommandBuilder : AsyncGuardedCommandBuilder
    {
        readonly TranscriptChatViewModel _transcriptChatViewModel;
        private readonly IRestService _restService;

        public TranscriptChatCommandBuilder(TranscriptChatViewModel transcriptChatViewModel, IRestService restService)
        {
            _transcriptChatViewModel = transcriptChatViewModel;
            _restService = restService;
        }

        protected override async Task ExecuteCommandAction()
        {
            // Both values are read before the await, so the request uses what the view model held
            // when the command started.
            var chatId = _transcriptChatViewModel.ChatId;
            var request = new TranscriptChatRequest
            {
                Email = _transcriptChatViewModel.Email,
            };
            Response transcriptChatResponse = await _restService.Execute<IChatApi>(api =>
                api.TranscriptChat(chatId, request));

            EnqueueAfterCommandExecuted(() =>
            {
                // Close runs before Handle on success and on failure alike, so the toast is
                // published after the transcript view model has been closed.
                _transcriptChatViewModel.Close();
                transcriptChatResponse.Handle(() =>
                {
                    ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, "We have just sent you chat transcription.")
                    {
                        Style = ToastMvxMessage.ToastStyle.Information
                    });
                },
                errorMsg =>
                {
                    ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, errorMsg)
                    {
                        Style = ToastMvxMessage.ToastStyle.Error
                    });
                });
            });
        }
    }
}
