/*
 * Customer-chat channel service. Build names the channel after the chat id and passes the token
 * and a last-message id as join parameters. Join payloads and incoming messages are mapped to
 * ChatMessageChannelResponse, and each message type is derived from the message type, its subtype
 * and whether its author matches this service's OperatorId. Besides normal messages it subscribes
 * to whispers and to a bus-status topic that feeds the chat-closed and operator-changed streams.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Fenix;
using WELVIZO.Model.Utilities;
using WELVIZO.Model.WebSockets;
using WELVIZO.Model.WebSockets.Request;
using WELVIZO.Model.WebSockets.Response;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DynamicData;

namespace WELVIZO.Services.Chat.Sockets
{
    public class ClientChatChannelDataService : ChatChannelDataService
    {
        public ClientChatChannelDataService(IChannel channel, string chatId) : base(channel, chatId)
        {
        }

        private ChatMessageChannelResponse MapJoinChatMessage(JoinChatMessage x)
        {
            // The author's operator id and this service's OperatorId both go into
            // BuildChannelMessageType, which lets it set the type of the service's own messages
            // apart from others.
            return new ChatMessageChannelResponse
            {
                AuthorId = x.OperatorId,
                MessageContent = ParseMessageContent(x.ChatMessage),
                CreatedDate = x.CreatedTime,
                MessageId = x.MessageId.ToString(),
                AuthorFullName = x.FromName,
                MessageType = ChannelMessageTypeExtensions.BuildChannelMessageType(x.MessageType, x.MessageSubType, x.OperatorId, OperatorId)
            };
        }

        protected override JoinChatResponse GetJoinChatResponse(JObject fromPayload)
        {
            var response = fromPayload.ToObject<JoinChatMessageResponse>();
            // The earliest message by CreatedTime supplies LastMessageChannelId: of two messages,
            // the one created first gives the id. A null message list leaves the id null.
            var firstMessage = response.Messages?.OrderBy(x => x.CreatedTime).FirstOrDefault();

            string lastMessageChannelId;

            if (firstMessage == null)
                lastMessageChannelId = null;
            else
                lastMessageChannelId = firstMessage.MessageId.ToString();

            // A payload without messages gives an empty history.
            var messages = response.Messages?.Select(MapJoinChatMessage).ToList() ?? new List<ChatMessageChannelResponse>();

            return new JoinChatResponse
            {
                Messages = messages,
                HasMoreMessages = response.HasMoreMessage,
                ClientFullName = response.ClientFullName,
                LastMessageChannelId = lastMessageChannelId,
                CustomerLanguage = response.CustomerLanguage,
                OperatorLanguage = response.OperatorLanguage
            };
        }

        protected override void SubscribeToTopics()
        {
            base.SubscribeToTopics();

            // Whispers use the same handler as normal messages, so they land in the same list and
            // raise the same new-message signal.
            SocketChannel.Subscribe(LiveHelpChatConstantBuilder.WhisperReceivedTopic, (channel, msg) => OnMessageReceived(msg));
            SocketChannel.Subscribe(LiveHelpChatConstantBuilder.MessageBusStatusTopic, (channel, msg) =>
            {
                // Only two statuses are acted on: a closed chat goes to ChatClosedSubject, and a
                // changed operator with metadata goes to OperatorChangedSubject; anything else is
                // ignored.
                var busPayload = msg.ToObject<BusStatusMessageResponse>();

                if (busPayload.Status != null && busPayload.Status.Name == "closed" && busPayload.Status.Type == "chat")
                {
                    ChatClosedSubject.OnNext(busPayload);
                }
                else if (busPayload.Status != null && busPayload.Status.Name == "changed" && busPayload.Status.Type == "operator" && busPayload.Metadata != null)
                {
                    OperatorChangedSubject.OnNext(busPayload.Metadata);
                }
            });
        }

        protected override ChatMessageChannelResponse ParseReceivedMessage(JObject msg)
        {
            // Live messages carry no author image, so AuthorImageUrl is set empty.
            var receivedMessage = msg.ToObject<ReceivedChatMessageResponse>();

            return new ChatMessageChannelResponse
            {
                AuthorFullName = receivedMessage.VisitorChatSession.FromName,
                AuthorId = receivedMessage.VisitorChatSession.OperatorId.ToString(),
                AuthorImageUrl = string.Empty,
                MessageContent = ParseMessageContent(receivedMessage.VisitorChatSession.ChatMessage),
                CreatedDate = receivedMessage.VisitorChatSession.CreatedTime,
                MessageId = receivedMessage.VisitorChatSession.Id.ToString(),
                MessageType = ChannelMessageTypeExtensions.BuildChannelMessageType(receivedMessage.VisitorChatSession.MessageType, receivedMessage.VisitorChatSession.MessageSubType, receivedMessage.VisitorChatSession.OperatorId.ToString(), OperatorId)
            };
        }

        /// <summary>
        /// The given last-message id is sent as "last_message_id" in the join parameters; the
        /// client builder passes null.
        /// </summary>
        public static ChatChannelDataService Build(Socket socket, ChatChannelJoinRequest chatChannelJoinRequest, string lastChannelMessageId)
        {
            var channelName = LiveHelpChatConstantBuilder.BuildClientChannelName(chatChannelJoinRequest.ChatId);

			var initalDictionary = new Dictionary<string, object>
			{
                { "token", chatChannelJoinRequest.JwtAccessToken },
                { "last_message_id", lastChannelMessageId }
            };

            var jsonObj = JObject.Parse(JsonConvert.SerializeObject(initalDictionary));

            var channel = socket.Channel(channelName, jsonObj);
            // OperatorId is copied from the request so message types can tell this operator's own
            // messages apart.
            var channelDataService = new ClientChatChannelDataService(channel, chatChannelJoinRequest.ChatId) { OperatorId = chatChannelJoinRequest.OperatorId };

            return channelDataService;
        }
    }
}
