/*
 * Marks one chat message as read on the server when that is needed. It ignores messages already
 * read, messages written by the current operator, and passed-over headers, leave headers and
 * incoming messages. For every other message it sets the read flag optimistically on the given
 * item and on the same-id entry in the source list, then sends a read request. Both flags are put
 * back to false if that call throws.
 */
using System.Linq;
using System.Threading.Tasks;
using DynamicData;
using WELVIZO.Model.ServiceObjects.Chat;
using WELVIZO.Model.WebSockets;
using WELVIZO.Model.WebSockets.Response;
using WELVIZO.RestApi.Rest.RealInterfaces;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.Chat;

namespace WELVIZO.Commands.Chat
{
    public class ReadMessageIfNecessaryCommandBuilder : AsyncGuardedCommandBuilder<ChatMessageChannelResponse>
    {
        readonly OperatorChatViewModel _operatorChatViewModel;
        readonly IRestService _restService;
        readonly ISourceList<ChatMessageChannelResponse> _messageList;

        public ReadMessageIfNecessaryCommandBuilder(OperatorChatViewModel operatorChatViewModel, 
            IRestService restService, 
            ISourceList<ChatMessageChannelResponse> messageList)
        {
            _operatorChatViewModel = operatorChatViewModel;
            _restService = restService;
            _messageList = messageList;
        }

        protected override bool ShouldNotifyAboutProgress => false;

        protected override async Task ExecuteCommandAction(ChatMessageChannelResponse item)
        {
            if (item.HasMessageBeenRead || item.AuthorId == _operatorChatViewModel.CurrentOperator.Id)
            {
                return;
            }

            if (item.MessageType == ChannelMessageType.PassedOverChatHeader
                || item.MessageType == ChannelMessageType.IncomingMessage
                || item.MessageType == ChannelMessageType.LeaveChatHeader)
            {
                return;
            }

            // Matched by MessageId because the list entry may be a different object from the item
            // passed in; a null list or no match leaves only the item to update.
            var itemToChange = _messageList?.Items?.FirstOrDefault(x => x.MessageId == item.MessageId);

            try
            {
                item.HasMessageBeenRead = true;

                if (itemToChange != null)
                {
                    itemToChange.HasMessageBeenRead = true;
                }

                var readMessageRequest = new ReadChatMessageRequest
                {
                    MessageId = item.MessageId
                };

                await _restService.Execute<IChatApi>(api => api.ReadMessage(readMessageRequest)).ConfigureAwait(false);
            }
            catch
            {
                // Reverting both copies keeps the passed item and the list entry in agreement
                // before the exception is rethrown to the caller.
                item.HasMessageBeenRead = false;
                if (itemToChange != null)
                {
                    itemToChange.HasMessageBeenRead = false;
                }

                throw;
            }
        }
    }
}
