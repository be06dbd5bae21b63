/*
 * Loads an older page of chat history for the current visitor and hands it to the client chat
 * channel message service. It reads the id of the first message currently held and requests
 * history with the fixed 20 and that id. Each returned item is mapped into a channel message
 * response, and then an old-history arrival message is published. Errors from the history request
 * are ignored.
 */
using System.Linq;
using System.Threading.Tasks;
using WELVIZO.Messenging.Messages.Chat;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.ServiceObjects.Chat;
using WELVIZO.Model.Utilities;
using WELVIZO.Model.WebSockets;
using WELVIZO.Model.WebSockets.Response;
using WELVIZO.RestApi.Rest.RealInterfaces;
using WELVIZO.Services;
using WELVIZO.Services.Chat;
using WELVIZO.Services.Chat.Sockets;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.Chat;
using MvvmCross.Commands;

namespace WELVIZO.Commands.Chat
{
    public class LoadMoreClientChatMessagesCommandBuilder : AsyncGuardedCommandBuilder
    {
        private readonly ChatViewModel _chatViewModel;
        private readonly IClientChatChannelMessageService _clientChatChannelMessageService;
        private readonly IRestService _restService;

        public LoadMoreClientChatMessagesCommandBuilder(ChatViewModel chatViewModel,
            IClientChatChannelMessageService clientChatChannelMessageService,
            IRestService restService)
        {
            _chatViewModel = chatViewModel;
            _clientChatChannelMessageService = clientChatChannelMessageService;
            _restService = restService;
        }

        protected override async Task ExecuteCommandAction()
        {
            var chatId = _chatViewModel.VisitorId;
            // Zero is sent when no message is held yet, for example when Messages is empty or its
            // first group has no messages.
            var firstMessageId = 0;
            var firstMessageChatPage = _chatViewModel.Messages.FirstOrDefault()?.Messages?.FirstOrDefault();
            if (firstMessageChatPage != null)
            {
                // MessageId is kept as a string, so it is parsed back to int here. A non-numeric
                // id throws here.
                firstMessageId = int.Parse(firstMessageChatPage.MessageId);
            }

            var chatHistoryResponse = await _restService.Execute<IChatApi, LHApiResponse<ChatMessageListResponse>>(api =>
                api.GetChatHistory(chatId,
                    20,
                    firstMessageId));

            chatHistoryResponse.Handle(() =>
            {
                // The channel message type comes from each item's type and subtype, and from
                // comparing its operator id with the current operator's id.
                var chatHistoryMessages = chatHistoryResponse.Results.Payload.Messages.Select(x => new ChatMessageChannelResponse
                {
                    MessageId = x.MessageId.ToString(),
                    MessageContent = ChatChannelDataService.ParseMessageContent(x.Message),
                    CreatedDate = x.CreatedTime,
                    AuthorFullName = x.FromName,
                    MessageType = x.MessageType.BuildChannelMessageType(x.MessageSubType, x.OperatorId, _chatViewModel.CurrentOperator.Id)
                }).ToList();

                // The payload's HasMoreMessages flag is passed along with the mapped list.
                _clientChatChannelMessageService.AddHistoryMessages(chatHistoryMessages, chatHistoryResponse.Results.Payload.HasMoreMessages);
                ServicesLocation.Messenger.Publish(new ChatMessageArrivedMvxMessage(this, ChatMessageArrivedType.OldHistoryMessage));
            }, (errorMsg) => { });
        }
    }
}
