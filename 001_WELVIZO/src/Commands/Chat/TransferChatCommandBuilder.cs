/*
 * Transfers the current chat to another operator. It opens the operator picker, awaits the agent
 * returned by PickOperatorService, then calls the chat REST API's TransferChat with the session
 * id, the agent's id and the agent's department id. On success it toasts the server's message,
 * stores the new OperatorId and closes the chat view; otherwise it toasts the formatted errors.
 * Unlike the other chat commands here, these toasts are published directly rather than queued.
 */
using System.Threading.Tasks;
using WELVIZO.Extensions;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.ServiceObjects.People;
using WELVIZO.Model.Utilities;
using WELVIZO.RestApi.Model.Requests;
using WELVIZO.RestApi.Rest.RealInterfaces;
using WELVIZO.Services;
using WELVIZO.Services.Pickers;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.Chat;
using WELVIZO.ViewModels.Operators;
using WELVIZO.Messenging.Messages;

namespace WELVIZO.Commands.Chat
{
    public class TransferChatCommandBuilder : AsyncGuardedCommandBuilder
    {
        readonly ChatViewModel _chatViewModel;
        readonly PickOperatorService _pickOperatorService;
        private readonly IRestService restService;

        public TransferChatCommandBuilder(ChatViewModel chatViewModel, PickOperatorService pickOperatorService, IRestService restService)
        {
            this.restService = restService;
            _chatViewModel = chatViewModel;
            _pickOperatorService = pickOperatorService;
        }

        protected override bool ShouldNotifyAboutProgress => true;

        protected override async Task ExecuteCommandAction()
        {
            // The picker view is opened, with a wrapped true as its parameter, before PickOperator
            // is awaited for the chosen agent.
            _chatViewModel.ShowViewModel<PickOperatorViewModel, WrappedValueType<bool>>(new WrappedValueType<bool>(true));
            Response<Agent> pickOperatorResponse = await _pickOperatorService.PickOperator();

            // An unsuccessful pick result ends the command with no REST call and no toast.
            if (!pickOperatorResponse.IsSuccess)
                return;

            string chatId = _chatViewModel.ChatSessionId;
            string operatorId = pickOperatorResponse.Results.Id;
            // Department is dereferenced without a check, so the picked agent must carry one.
            string departmentId = pickOperatorResponse.Results.Department.Id;

            Response<ApiResponseWithStatus> transferChatResposne = await restService.Execute<IChatApi, ApiResponseWithStatus>(api => api.TransferChat(chatId, operatorId, departmentId));

            // Success and the error text are both taken from the result of
            // BuildApplicationResponse, not from the raw transport response.
            Response<ApiResponseWithStatus> teansferChatResposneResult = transferChatResposne.BuildApplicationResponse();
            if (teansferChatResposneResult.IsSuccess)
            {
                ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, teansferChatResposneResult.Results.Message));
                // OperatorId is updated before Close, and only after the server has confirmed the
                // transfer.
                _chatViewModel.OperatorId = pickOperatorResponse.Results.Id;
                _chatViewModel.Close();
            }
            else
            {
                ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, teansferChatResposneResult.FormattedErrorMessages)
                {
                    Style = ToastMvxMessage.ToastStyle.Error
                });
            }
        }
    }
}
