/*
 * Abstract base for one joined chat channel on a socket channel: it holds the chat's message list
 * plus Rx subjects for has-more flags, new messages, chat closure and operator changes. Join joins
 * the socket channel, subscribes to topics, converts the join payload through the subclass's
 * GetJoinChatResponse, replaces the message list and publishes the has-more flag. Incoming
 * messages are converted by the subclass's ParseReceivedMessage and appended. Equality and hashing
 * use ChatId alone.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Fenix;
using HtmlAgilityPack;
using WELVIZO.Model.Utilities;
using WELVIZO.Model.WebSockets;
using WELVIZO.Model.WebSockets.Request;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DynamicData;

namespace WELVIZO.Services.Chat.Sockets
{
    public abstract class ChatChannelDataService
    {
        /// <summary>
        /// The channel handed in by a subclass's Build method; every subscription and send goes
        /// through it.
        /// </summary>
        protected readonly IChannel SocketChannel;
        protected readonly Subject<bool> HasMoreMessageSubject;
        /// <summary>
        /// The base class never pushes to this or the operator-changed subject; only subclasses
        /// raise them.
        /// </summary>
        protected readonly Subject<BusStatusMessageResponse> ChatClosedSubject;
        protected readonly Subject<BusMetadata> OperatorChangedSubject;
        protected readonly Subject<Unit> NewMessageArrivedSubject;

        private string lastChannelMessageId;

        public string ChatId { get; }
        /// <summary>
        /// Subclasses compare message author ids with this to decide a message's type; the static
        /// Build methods set it right after construction.
        /// </summary>
        public string OperatorId { get; set; }
        public ISourceList<ChatMessageChannelResponse> Messages { get; private set; } = new SourceList<ChatMessageChannelResponse>();
        protected abstract JoinChatResponse GetJoinChatResponse(JObject fromPayload);
        protected abstract ChatMessageChannelResponse ParseReceivedMessage(JObject msg);

        protected ChatChannelDataService(IChannel channel, string chatId)
        {
            ChatId = chatId;
            HasMoreMessageSubject = new Subject<bool>();
            NewMessageArrivedSubject = new Subject<Unit>();
            ChatClosedSubject = new Subject<BusStatusMessageResponse>();
            OperatorChangedSubject = new Subject<BusMetadata>();

            SocketChannel = channel;
        }

        public async Task<Response<JoinChatResponse>> Join()
        {
            var result = await SocketChannel.JoinAsync();

            // A status of "timeout" or "error" returns before any topic handler is attached.
            if (result.Status == "timeout")
                return new Response<JoinChatResponse>().AddErrorMessage("timeout");
            if (result.Status == "error")
                return new Response<JoinChatResponse>().AddErrorMessage(result.Response.ToString());

            // Topics are subscribed only after the join succeeded, and each successful Join
            // subscribes them again.
            SubscribeToTopics();

            var messagesResponse = GetJoinChatResponse(result.Response);
            // Clearing before adding makes the join history replace whatever the list held, so a
            // rejoin does not duplicate messages.
            Messages.Clear();
            Messages.AddRange(messagesResponse.Messages);
            // A plain Subject keeps no value, so a subscriber attached after Join does not see
            // this flag.
            HasMoreMessageSubject.OnNext(messagesResponse.HasMoreMessages);

            lastChannelMessageId = messagesResponse.LastMessageChannelId;

            return new Response<JoinChatResponse>(messagesResponse);
        }

        protected virtual void SubscribeToTopics()
        {
            SocketChannel.Subscribe(LiveHelpChatConstantBuilder.MessageReceivedTopic, (channel, msg) => OnMessageReceived(msg));
        }

        /// <summary>
        /// Called from the socket subscription callbacks for each incoming message payload.
        /// </summary>
        protected void OnMessageReceived(JObject msg)
        {
            try
            {
                var mappedObject = ParseReceivedMessage(msg);
                Messages.Add(mappedObject);
                NewMessageArrivedSubject.OnNext(Unit.Default);
            }
            catch (Exception ex)
            {
                // A payload that fails to parse or add is reported here and dropped, and no
                // new-message signal is raised for it.
                ServicesLocation.ExceptionGuard.OnException(ex);
            }
        }

        /// <summary>
        /// Escaped angle brackets are restored before parsing, and only the first anchor counts.
        /// For example, an escaped link with href "x.png" and text "pic" becomes an attachment
        /// named "pic" of type Image with empty text. An anchor without an href, or no anchor at
        /// all, gives a text message holding the unescaped string.
        /// </summary>
        public static MessageContent ParseMessageContent(string messageContent)
        {
            var htmlDoc = new HtmlDocument();

            messageContent = messageContent.Replace("&lt;", "<").Replace("&gt;", ">");
            htmlDoc.LoadHtml(messageContent);

            var aTag = htmlDoc.DocumentNode.SelectSingleNode("//a");

            if (aTag != null)
            {
                // An anchor with empty inner text is named "attachment".
                var urlLink = aTag.Attributes["href"]?.Value;

                if (!string.IsNullOrEmpty(urlLink))
                {
                    return new MessageContent
                    {
                        AttachmentUrl = urlLink,
                        TextContent = string.Empty,
                        AttachmentName = string.IsNullOrEmpty(aTag.InnerText) ? "attachment" : aTag.InnerText,
                        ContentType = GetContentType(urlLink)
                    };
                }
            }

            return new MessageContent { TextContent = messageContent, ContentType = MessageContentType.Text };
        }

        /// <summary>
        /// The suffix checks are case-sensitive and look at the very end of the link, so "a.PNG" or
        /// "a.png?x=1" falls through to Attachment.
        /// </summary>
        private static MessageContentType GetContentType(string link)
        {
            if (link.EndsWith("png") || link.EndsWith("jpg") || link.EndsWith("jpeg"))
            {
                return MessageContentType.Image;
            }
            if (link.EndsWith("mov") || link.EndsWith("avi") || link.EndsWith("mp4"))
            {
                return MessageContentType.Video;
            }

            return MessageContentType.Attachment;
        }

        public async Task<Response> SendMessage(ChatChannelMessageSendRequest request)
        {
            var serializedRequest = JsonConvert.SerializeObject(request);
            return await SendMessageRequest(serializedRequest);
        }

        public async Task<Response> SendMessageRequest(string serializedRequest)
        {
            // The string must parse as a JSON object, or JObject.Parse throws before anything is
            // sent.
            var result = await SocketChannel.SendAsync(
                LiveHelpChatConstantBuilder.MessageSentTopic,
                JObject.Parse(serializedRequest),
                3,
                TimeSpan.FromSeconds(2)
            );

            // Unlike Join, a timeout here is thrown as TaskCanceledException rather than returned
            // as an error, so callers must catch it.
            if (result.Status == "timeout")
                throw new TaskCanceledException();

            if (result.Status == "error")
                return new Response().AddErrorMessage(result.Response.ToString());

            return new Response();
        }

        public async Task Disconnect()
        {
            // Only the socket channel is left; the message list and subjects are neither cleared
            // nor completed.
            await SocketChannel.LeaveAsync();
        }

        public IObservable<BusStatusMessageResponse> ChatClosedObservable => ChatClosedSubject;
        public IObservable<BusMetadata> OperatorChanged => OperatorChangedSubject;
        public IObservable<bool> HasMoreMessagesObservable => HasMoreMessageSubject;
        public IObservable<Unit> ChatNewMessageArrivedObservable => NewMessageArrivedSubject;

        /// <summary>
        /// Older messages are appended after whatever the list already holds, and the has-more flag
        /// is published for paging.
        /// </summary>
        public void AddHistoryChatMessages(IEnumerable<ChatMessageChannelResponse> messages, bool hasMoreMessages)
        {
            Messages.AddRange(messages);
            HasMoreMessageSubject.OnNext(hasMoreMessages);
        }

        /// <summary>
        /// Any two channel services with the same ChatId are equal, whatever their subclass.
        /// </summary>
        public override bool Equals(object obj)
        {
            var castedObject = obj as ChatChannelDataService;

            if (castedObject == null)
                return false;

            return castedObject.ChatId.Equals(ChatId);
        }

        public override int GetHashCode()
        {
            return ChatId.GetHashCode();
        }
    }
}
