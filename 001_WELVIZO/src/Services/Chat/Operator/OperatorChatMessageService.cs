/*
 * Wraps a shared messaging service for one operator-to-operator chat. Connect builds a join
 * request from the current operator, the target operator and a token, keeps its chat id, connects
 * the sockets and joins the channel through an operator channel builder. Only after a successful
 * join does it take the message list and the has-more, new-message and read streams for that chat
 * id from the messaging service and expose them. History, sending and disconnecting all key on the
 * stored ChatId, so Connect must run first; until then ChatId defaults to empty and the stream
 * properties are null.
 */
using System;
using System.Collections.Generic;
using DynamicData;
using WELVIZO.Model.ServiceObjects.Chat;
using WELVIZO.Model.ServiceObjects.People;
using WELVIZO.Model.Utilities;
using WELVIZO.Model.WebSockets;
using WELVIZO.Model.WebSockets.Request;
using WELVIZO.Services.Chat.Sockets;
using System.Threading.Tasks;
using System.Reactive;

namespace WELVIZO.Services.Chat.Operator
{
    public class OperatorChatMessageService : IOperatorChatMessageService
    {
        private readonly ChatMessengingService _chatMessengingService;

        public string ChatId { get; set; } = string.Empty;
        public OperatorChatMessageService(ChatMessengingService chatMessengingService)
        {
            _chatMessengingService = chatMessengingService;
        }

        public Agent CurrentOperatorData { get; set; }
        public Agent TargetOperatorData { get; set; }


        public async Task<Response<JoinChatResponse>> Connect(string jwtToken)
        {
            // CurrentOperatorData and TargetOperatorData must be set before this call, because the
            // chat id is read from the request built from them.
            var channelJoinRequest = new OperatorChatChannelJoinRequest(CurrentOperatorData, TargetOperatorData, jwtToken);
            // The id is stored before the socket steps, so it stays set even when connecting or
            // joining fails, and Disconnect will then try to leave that chat.
            ChatId = channelJoinRequest.ChatId;

            // An empty id returns before any socket work is started.
            if (string.IsNullOrEmpty(ChatId))
                return new Response<JoinChatResponse>().AddErrorMessage("Chat ID is empty.");

            var connectResult = await _chatMessengingService.ConnectToSockets(jwtToken).ConfigureAwait(false);
            if (!connectResult.IsSuccess)
            {
                // The socket failure is carried over as a failed result typed for
                // JoinChatResponse.
                return connectResult.CloneFailedResponse<JoinChatResponse>();
            }

            // The operator builder refuses a chat id that is already in the active channel map it
            // is given, so joining the same chat twice yields an error result here.
            var joinResult = await _chatMessengingService.JoinToChannel(new OperatorChatChannelDataServiceBuilder(channelJoinRequest)).ConfigureAwait(false);
            if (joinResult.IsSuccess)
            {
                // The streams are assigned only on success; after a failed join they keep their
                // earlier values, which are null on a first attempt.
                Messages = _chatMessengingService.GetChatMessagesObservable(ChatId);
                HasMoreMessagesObservable = _chatMessengingService.GetHasMoreMessagesObservable(ChatId);
                NewMessageArrived = _chatMessengingService.GetChatNewMessageArrived(ChatId);
                MessageRead = _chatMessengingService.GetMessageReadObservable(ChatId);
            }

            return joinResult;
        }

        public Response AddHistoryMessages(IEnumerable<ChatMessageChannelResponse> messages, bool hasMoreMessages)
        {
            if (string.IsNullOrEmpty(ChatId))
                return new Response().AddErrorMessage("Chat ID is empty.");

            // History is forwarded under the current ChatId; the flag tells subscribers whether
            // older pages remain.
            return _chatMessengingService.AddHistoryMessages(ChatId, messages, hasMoreMessages);
        }

        public Task<Response> SendMessage(string message)
        {
            return _chatMessengingService.SendToChannel(ChatId, message);
        }

        public Task<Response> SendMessageRequest(string serializedMessageRequest)
        {
            return _chatMessengingService.SendMessageToChannel(ChatId, serializedMessageRequest);
        }

        /// <summary>
        /// Reports the socket connection as a whole, not membership in this chat's channel.
        /// </summary>
        public bool IsConnectedToChannel => _chatMessengingService.IsConnectedToTheSocketApi;

        /// <summary>
        /// With false, only this chat is left, and the sockets are also closed when no channel
        /// remains; with true, the per-chat leave is skipped and the sockets are closed directly.
        /// </summary>
        public void Disconnect(bool shouldCompletelyDisconnectFromSockets = false)
        {
            if (!shouldCompletelyDisconnectFromSockets && !string.IsNullOrEmpty(ChatId))
                _chatMessengingService.DisconnectFromChat(ChatId);
            if (shouldCompletelyDisconnectFromSockets || !_chatMessengingService.HasAnyChannel)
                _chatMessengingService.DisconnectFromSockets();
        }

        public ISourceList<ChatMessageChannelResponse> Messages { get; private set; }
        public IObservable<bool> HasMoreMessagesObservable { get; private set; }
        public IObservable<Unit> NewMessageArrived { get; private set; }
        public IObservable<OperatorReadMessageDetails> MessageRead { get; private set; }
    }
}
