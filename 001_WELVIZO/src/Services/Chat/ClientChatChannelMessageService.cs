/*
 * Ties one chat id, and an optional operator id, to the shared ChatMessengingService. Connect
 * needs ChatId to be set. It opens the socket, which is a no-op when it is already open, joins
 * through a ClientChatChannelDataServiceBuilder, and on success copies the channel's observables
 * into its own properties. Those properties stay null until the first successful join, and a
 * failed later join leaves the previous values in place. Disconnect drops this chat and closes the
 * socket once no channel remains, or closes it at once when asked to.
 */
using DynamicData;
using WELVIZO.Model.ServiceObjects.Chat;
using WELVIZO.Model.Utilities;
using WELVIZO.Model.WebSockets;
using WELVIZO.Model.WebSockets.Request;
using WELVIZO.Services.Chat.Sockets;
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Threading.Tasks;

namespace WELVIZO.Services.Chat
{
    public class ClientChatChannelMessageService : IClientChatChannelMessageService, IChatMessageService
    {
        private readonly ChatMessengingService _chatMessengingService;

        public ClientChatChannelMessageService(ChatMessengingService chatMessengingService)
        {
            _chatMessengingService = chatMessengingService;
        }

        public string ChatId { get; set; }
        public string OperatorId { get; set; }

        /// <summary>
        /// Returns a failed response for an empty ChatId before touching the socket.
        /// </summary>
        public async Task<Response<JoinChatResponse>> Connect(string jwtToken)
        {
            if (string.IsNullOrEmpty(ChatId))
            {
                return new Response<JoinChatResponse>().AddErrorMessage("Chat ID is empty.");
            }

            // Besides returning a failed response, this call can throw TaskCanceledException when
            // the connection closes.
            var socketsResponse = await _chatMessengingService.ConnectToSockets(jwtToken).ConfigureAwait(false);
            if (!socketsResponse.IsSuccess)
            {
                return socketsResponse.CloneFailedResponse<JoinChatResponse>();
            }

            // Operator id may be null here; it is passed to the join request as it stands.
            var joinedChannelResponse = await _chatMessengingService.JoinToChannel(
                    new ClientChatChannelDataServiceBuilder(new ChatChannelJoinRequest(ChatId, jwtToken, OperatorId)))
                .ConfigureAwait(false);

            if (joinedChannelResponse.IsSuccess)
            {
                // Snapshotted after a successful join; a later successful Connect replaces them
                // with the new channel's streams.
                Messages = _chatMessengingService.GetChatMessagesObservable(ChatId);
                HasMoreMessagesObservable = _chatMessengingService.GetHasMoreMessagesObservable(ChatId);
                ChatClosedObservable = _chatMessengingService.GetChatClosedObservable(ChatId);
                OperatorChangedObservable = _chatMessengingService.GetOperatorChangedObservable(ChatId);
                NewMessageArrived = _chatMessengingService.GetChatNewMessageArrived(ChatId);
            }

            return joinedChannelResponse;
        }

        public Response AddHistoryMessages(IEnumerable<ChatMessageChannelResponse> messages, bool hasMoreMessages)
        {
            if (string.IsNullOrEmpty(ChatId))
            {
                return new Response().AddErrorMessage("Chat ID is empty.");
            }

            return _chatMessengingService.AddHistoryMessages(ChatId, messages, hasMoreMessages);
        }

        public Task<Response> SendMessage(string message)
        {
            // ChatId is not checked here, so a null ChatId reaches
            // ConcurrentDictionary.ContainsKey and throws ArgumentNullException.
            return _chatMessengingService.SendToChannel(ChatId, message);
        }

        public Task<Response> SendMessageRequest(string serializedMessageRequest)
        {
            return _chatMessengingService.SendMessageToChannel(ChatId, serializedMessageRequest);
        }

        public bool IsConnectedToChannel
        {
            get
            {
                if (_chatMessengingService.IsConnectedToTheSocketApi)
                {
                    // A null ChatId is swapped for an empty string so the dictionary lookup
                    // returns false instead of throwing.
                    return _chatMessengingService.HasChannel(ChatId ?? string.Empty);
                }

                return false;
            }
        }

        public void Disconnect(bool shouldCompletelyDisconnectFromSockets = false)
        {
            // A full disconnect clears every channel on the shared service, not only this chat.
            if (shouldCompletelyDisconnectFromSockets)
            {
                _chatMessengingService.DisconnectFromSockets();
                return;
            }

            if (ChatId != null)
            {
                _chatMessengingService.DisconnectFromChat(ChatId);
            }

            // The socket stays open while other chats remain. With chats A and B joined,
            // disconnecting A keeps B and the socket alive, and disconnecting B then closes the
            // socket.
            if(!_chatMessengingService.HasAnyChannel)
            {
                _chatMessengingService.DisconnectFromSockets();
            }
        }

        public ISourceList<ChatMessageChannelResponse> Messages { get; private set; }
        public IObservable<bool> HasMoreMessagesObservable { get; private set; }
        public IObservable<BusStatusMessageResponse> ChatClosedObservable { get; private set; }
        public IObservable<Unit> NewMessageArrived { get; private set; }
        /// <summary>
        /// Unlike the other stream properties, this one has a public setter.
        /// </summary>
        public IObservable<BusMetadata> OperatorChangedObservable { get; set; }
    }
}
