/*
 * Operator-to-operator channel service. Each message is classed by comparing its author id with
 * FromOperator's id: a match gives FromOperator type and that agent's name and image; any other id
 * gives ToOperator and the target agent's name and image. An empty join history is replaced by one
 * local placeholder message. A read topic is also subscribed, and its details are published
 * through MessageRead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using Fenix;
using WELVIZO.Model.ServiceObjects.Chat;
using WELVIZO.Model.ServiceObjects.People;
using WELVIZO.Model.WebSockets;
using WELVIZO.Model.WebSockets.Request;
using WELVIZO.Model.WebSockets.Response;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WELVIZO.Services.Chat.Sockets
{
    public class OperatorChatChannelDataService : ChatChannelDataService
    {

        /// <summary>
        /// Both agents must be set before Join or any incoming message, because the mapping
        /// dereferences them; Build sets them.
        /// </summary>
        public Agent FromOperator { get; set; }
        public Agent TargetOperator { get; set; }


        protected readonly Subject<OperatorReadMessageDetails> MessageReadSubject;

        public OperatorChatChannelDataService(IChannel channel, string chatId) : base(channel, chatId)
        {
            MessageReadSubject = new Subject<OperatorReadMessageDetails>();
        }

        protected override JoinChatResponse GetJoinChatResponse(JObject fromPayload)
        {
            var response = fromPayload.ToObject<JoinOperatorChatMessageResponse>();
            // Example: with FromOperator id "7", a message from "7" is FromOperator with that
            // agent's name, and a message from "9" is ToOperator with the target's name, whether
            // or not "9" is the target's id.
            var messages = response.Messages.Select(x => new ChatMessageChannelResponse
            {
                MessageType = (x.FromOperatorId == FromOperator.Id) ? ChannelMessageType.FromOperator : ChannelMessageType.ToOperator,
                CreatedDate = x.CreatedTime,
                AuthorId = x.FromOperatorId,
                MessageId = x.Id,
                AuthorFullName = (x.FromOperatorId == FromOperator.Id) ? FromOperator.Fullname : TargetOperator.Fullname,
                AuthorImageUrl = (x.FromOperatorId == FromOperator.Id) ? FromOperator.ImageUrl : TargetOperator.ImageUrl,
                IsClientSideMessage = false,
                MessageContent = ParseMessageContent(x.Message),
                HasMessageBeenRead = x.HasBeenRead
            }).ToList();

            // The earliest id is taken before the placeholder is added, so the placeholder never
            // becomes LastMessageChannelId, and an empty history yields null.
            var firstMessageId = messages.OrderBy(x=> x.CreatedDate).FirstOrDefault()?.MessageId;
            if (!messages.Any())
            {
                // The placeholder exists only locally: it is marked client-side and gets a fresh
                // GUID id, the current UTC time and the undefined message type.
                messages.Add(new ChatMessageChannelResponse
                {
                    IsClientSideMessage = true,
                    MessageId = Guid.NewGuid().ToString(),
                    MessageType = ChannelMessageType.Undefined,
                    CreatedDate = DateTime.UtcNow,
                    MessageContent = ParseMessageContent("Send a message to start conversation with " + TargetOperator.Fullname + ".")
                });
            }


            return new JoinChatResponse
            {
                HasMoreMessages = response.HasMoreMessages,
                Messages = messages,
                LastMessageChannelId = firstMessageId,
            };
        }


        protected override void SubscribeToTopics()
        {
            base.SubscribeToTopics();

            // Only the OpToOp part of each read payload is published to MessageRead subscribers.
            SocketChannel.Subscribe(LiveHelpChatConstantBuilder.MessageReadTopic, (channel, payload) =>
            {
                var fromPayload = payload.ToObject<OperatorReadMessageResponse>();
                MessageReadSubject.OnNext(fromPayload.OpToOp);
            });
        }

        protected override ChatMessageChannelResponse ParseReceivedMessage(JObject msg)
        {
            var receivedMessage = msg.ToObject<ReceivedOperatorChatMessageResponse>();
            return new ChatMessageChannelResponse
            {
                MessageType = (receivedMessage.OpFrom.ToString() == FromOperator.Id) ? ChannelMessageType.FromOperator : ChannelMessageType.ToOperator,
                CreatedDate = receivedMessage.CreatedTime,
                AuthorId = receivedMessage.OpFrom.ToString(),
                MessageId = receivedMessage.Id,
                AuthorFullName = (receivedMessage.OpFrom.ToString() == FromOperator.Id) ? FromOperator.Fullname : TargetOperator.Fullname,
                AuthorImageUrl = (receivedMessage.OpFrom.ToString() == FromOperator.Id) ? FromOperator.ImageUrl : TargetOperator.ImageUrl,
                IsClientSideMessage = false,
                MessageContent = ParseMessageContent(receivedMessage.Message),
                HasMessageBeenRead = receivedMessage.MessageRead
            };
        }

        public static ChatChannelDataService Build(Socket socket, OperatorChatChannelJoinRequest chatChannelJoinRequest)
        {
            // The channel name is built from the two agent ids in from-then-to order, while ChatId
            // comes separately from the request.
            var channelName = LiveHelpChatConstantBuilder.BuildOperatorChannelName(chatChannelJoinRequest.FromAgent.Id.ToString(), chatChannelJoinRequest.ToAgent.Id.ToString());
            var initalDictionary = new Dictionary<string, object>
            {
                { "token", chatChannelJoinRequest.JwtAccessToken },
                { "last_message_id", null }
            };

            var jsonObj = JObject.Parse(JsonConvert.SerializeObject(initalDictionary));

            var channel = socket.Channel(channelName, jsonObj);
            var channelDataService = new OperatorChatChannelDataService(channel, chatChannelJoinRequest.ChatId)
            {
                OperatorId = chatChannelJoinRequest.FromAgent.Id,
                FromOperator = chatChannelJoinRequest.FromAgent,
                TargetOperator = chatChannelJoinRequest.ToAgent
            };


            return channelDataService;
        }

        public IObservable<OperatorReadMessageDetails> MessageRead => MessageReadSubject;
    }
}
