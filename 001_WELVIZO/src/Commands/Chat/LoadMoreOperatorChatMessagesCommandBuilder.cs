/*
 * Loads an older page of the one-to-one chat between the current and target operator. The execute
 * action uses the earliest message already held in the view model as a cursor and asks the chat
 * API, through the REST service, for a page of history. It maps the returned records into channel
 * message objects and passes them, with the server's more-messages flag, to the operator chat
 * message service. On success it then publishes an old-history arrival message; when the response
 * is handled as a failure it shows an error toast instead.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using WELVIZO.Messenging.Messages.Chat;
using WELVIZO.Model;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.Utilities;
using WELVIZO.Model.WebSockets;
using WELVIZO.Model.WebSockets.Response;
using WELVIZO.RestApi.Rest.RealInterfaces;
using WELVIZO.Services;
using WELVIZO.Services.Chat.Operator;
using WELVIZO.Services.Chat.Sockets;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.Chat;
using Refit;

namespace WELVIZO.Commands.Chat
{
    public class LoadMoreOperatorChatMessagesCommandBuilder : AsyncGuardedCommandBuilder
    {
        readonly OperatorChatViewModel _operatorChatViewModel;
        readonly IOperatorChatMessageService _operatorChatMessageService;
        readonly IRestService _restService;

        public LoadMoreOperatorChatMessagesCommandBuilder(OperatorChatViewModel operatorChatViewModel,
            IOperatorChatMessageService operatorChatMessageService,
            IRestService restService)
        {
            _operatorChatViewModel = operatorChatViewModel;
            _operatorChatMessageService = operatorChatMessageService;
            _restService = restService;
        }

        protected override async Task ExecuteCommandAction()
        {
            var operatorFrom = _operatorChatViewModel.CurrentOperator.Id;
            var operatorTo = _operatorChatViewModel.TargetOperator.Id;
            // Picks the earliest date group, then the earliest message in that group by
            // CreatedDate; with no groups or no messages the cursor stays 0.
            var dateToFirstMessage = _operatorChatViewModel.Messages.OrderBy(x => x.MessagesForDate).FirstOrDefault();
            var firstMessage = dateToFirstMessage?.Messages?.OrderBy(x => x.CreatedDate)?.FirstOrDefault();

            int firstMessageId = 0;
            if (firstMessage != null)
            {
                // MessageId is held as a string, so "57" parses to 57, while a non-numeric id
                // makes int.Parse throw and the request is never sent.
                firstMessageId = int.Parse(firstMessage.MessageId);
            }

            Response<LHApiResponse<OperatorHistoryChatMessageResponse>> chatHistoryResponse =
                await _restService.Execute<IChatApi, LHApiResponse<OperatorHistoryChatMessageResponse>>(
                        api => api.GetOperatorChatHistory(operatorFrom, operatorTo, 20, firstMessageId))
                    .ConfigureAwait(false);

            chatHistoryResponse.Handle(() =>
                {
                    var items = chatHistoryResponse.Results.Payload.Messages.Select(x => new ChatMessageChannelResponse
                    {
                        MessageId = x.Id.ToString(),
                        MessageContent = ChatChannelDataService.ParseMessageContent(x.Message),
                        CreatedDate = x.CreatedTime,
                        AuthorFullName = x.FromOperator == operatorFrom ? _operatorChatViewModel.CurrentOperator.Fullname : _operatorChatViewModel.TargetOperator.Fullname,
                        MessageType = x.FromOperator == operatorFrom ? ChannelMessageType.IncomingMessage : ChannelMessageType.OutgoingMessage,
                        AuthorImageUrl = x.FromOperator == operatorFrom ? _operatorChatViewModel.CurrentOperator.ImageUrl : _operatorChatViewModel.TargetOperator.ImageUrl
                    }).ToList();

                    _operatorChatMessageService.AddHistoryMessages(items, chatHistoryResponse.Results.Payload.HasMoreMessages);
                    ServicesLocation.Messenger.Publish(new ChatMessageArrivedMvxMessage(this,ChatMessageArrivedType.OldHistoryMessage));
                },
                errorMsg => ServicesLocation.Messenger.Publish(
                    new WELVIZO.Messenging.Messages.ToastMvxMessage(this, errorMsg) { Style = WELVIZO.Messenging.Messages.ToastMvxMessage.ToastStyle.Error }));
        }
    }
}
