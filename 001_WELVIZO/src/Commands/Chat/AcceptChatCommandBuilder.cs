/*
 * Accepts the chat session held by a ChatViewModel through the chat API and turns the raw status
 * result into an application response. On success it publishes a toast with the server's message
 * and queues the step that records the current operator as the chat's operator. On failure it
 * publishes an error-styled toast built from the formatted error messages.
 */
using System.Threading.Tasks;
using WELVIZO.Extensions;
using WELVIZO.Messenging.Messages;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.Utilities;
using WELVIZO.RestApi.Rest.RealInterfaces;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.Chat;

namespace WELVIZO.Commands.Chat
{
    public class AcceptChatCommandBuilder : AsyncGuardedCommandBuilder
    {
        private readonly ChatViewModel _chatViewModel;
        private readonly IRestService restService;

        public AcceptChatCommandBuilder(ChatViewModel chatViewModel, IRestService restService)
        {
            this.restService = restService;
            _chatViewModel = chatViewModel;
        }

        /// <summary>
        /// Opts this command in to the base class's progress notification.
        /// </summary>
        protected override bool ShouldNotifyAboutProgress => true;

        protected override async Task ExecuteCommandAction()
        {
            // The session id is read once, before the await, so the request uses the value current
            // when the command started.
            var chatId = _chatViewModel.ChatSessionId;
            var response = (await restService.Execute<IChatApi, ApiResponseWithStatus>(
                    api => api.AcceptChat(chatId))).BuildApplicationResponse();

            if (response.IsSuccess)
            {
                ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, response.Results.Message));
                // OperatorId is assigned inside the queued action, so CurrentOperator is read when
                // that action runs, not when the response arrives.
                EnqueueAfterCommandExecuted(() => _chatViewModel.OperatorId = _chatViewModel.CurrentOperator.Id);
            }
            else
            {
                ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, response.FormattedErrorMessages) { Style = ToastMvxMessage.ToastStyle.Error });
            }
        }
    }
}
