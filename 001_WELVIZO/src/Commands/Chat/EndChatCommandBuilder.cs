/*
 * Asks the chat API to end the current chat session. On success it closes the chat view model, and
 * on failure it publishes an error toast. The call can go through while its payload still reports
 * failure, so that case is turned into an error response and reaches the same toast branch.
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
    public class EndChatCommandBuilder : AsyncGuardedCommandBuilder
    {
        private readonly ChatViewModel _viewModel;
        private readonly IRestService _restService;

        public EndChatCommandBuilder(ChatViewModel viewModel, IRestService restService)
        {
            _viewModel = viewModel;
            _restService = restService;
        }

        protected override async Task ExecuteCommandAction()
        {
            var chatId = _viewModel.ChatSessionId;
            var endChatResponse = await _restService.Execute<IChatApi, ApiResponseWithStatus>(api => api.EndChat(chatId));

            // Rebuilding the response with the payload's message makes IsSuccess false. Without
            // this, a refused end request would close the chat.
            if (endChatResponse.IsSuccess && !endChatResponse.Results.IsSuccess)
            {
                endChatResponse = new Response<ApiResponseWithStatus>().AddErrorMessage(endChatResponse.Results.Message);
            }

            EnqueueAfterCommandExecuted(() =>
            {
                if (endChatResponse.IsSuccess)
                {
                    _viewModel.Close();
                }
                else
                {
                    ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, endChatResponse.FormattedErrorMessages) { Style = ToastMvxMessage.ToastStyle.Error });
                }
            });
        }
    }
}
