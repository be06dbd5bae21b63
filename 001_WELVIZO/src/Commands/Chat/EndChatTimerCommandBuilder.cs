/*
 * Asks the chat API to end the current chat session through its delayed-end endpoint, passing a
 * fixed 30. Only a failure reaches the user, as an error toast, and the chat view stays open.
 * Unlike the immediate end command, this one turns progress notification on.
 */
using System.Threading.Tasks;
using WELVIZO.Messenging.Messages;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.Utilities;
using WELVIZO.RestApi.Rest.RealInterfaces;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.Chat;
using MvvmCross.Commands;

namespace WELVIZO.Commands.Chat
{
    public class EndChatTimerCommandBuilder : AsyncGuardedCommandBuilder
    {
        private readonly ChatViewModel _chatViewModel;
        private readonly IRestService _restService;

        public EndChatTimerCommandBuilder(ChatViewModel chatViewModel, IRestService restService)
        {
            _chatViewModel = chatViewModel;
            _restService = restService;
        }

        protected override async Task ExecuteCommandAction()
        {
            var chatId = _chatViewModel.ChatSessionId;
            var endChatResponse = await _restService.Execute<IChatApi, ApiResponseWithStatus>(api => api.EndChatWithDelay(chatId, 30));

            // A call that went through but whose payload failed is rewritten as an error response
            // carrying the server's message, so the toast below covers it too.
            if (endChatResponse.IsSuccess && !endChatResponse.Results.IsSuccess)
            {
                endChatResponse = new Response<ApiResponseWithStatus>().AddErrorMessage(endChatResponse.Results.Message);
            }

            EnqueueAfterCommandExecuted(() =>
            {
                // On success nothing reaches the UI.
                if (!endChatResponse.IsSuccess)
                {
                    ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, endChatResponse.FormattedErrorMessages) { Style = ToastMvxMessage.ToastStyle.Error });
                }
            });
        }

        protected override bool ShouldNotifyAboutProgress => true;
    }
}
