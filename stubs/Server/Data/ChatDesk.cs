// Stand-in server for WELVIZO: visitor chats and operator-to-operator chats (store side of REST and socket).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.Extensions;
using WELVIZO.Model.ServiceObjects.Chat;
using WELVIZO.Model.ServiceObjects.People;
using WELVIZO.Model.WebSockets;
using WELVIZO.Model.WebSockets.Request;
using WELVIZO.Model.WebSockets.Response;

namespace WELVIZO.StubServer.Data
{
    // Every message is stored, then broadcast as "message:received" to the chat's topic(s), the
    // sender's own channel included: the app shows a sent message only when it comes back from
    // the socket (its send path adds nothing locally), so each joiner sees it exactly once.
    // Refusals are thrown as StoreException.
    public class ChatDesk
    {
        public const int PageSize = 20;
        private const int CommandSubType = 131;
        private const string ReceivedEvent = "message:received";

        private readonly Store _store;

        public ChatDesk(Store store)
        {
            _store = store;
        }

        public static string VisitorTopic(string chatId)
        {
            return "chat_session:" + chatId;
        }

        public static string OperatorTopic(string fromId, string toId)
        {
            return "operator_chat_session:" + fromId + "_" + toId;
        }

        public JObject JoinVisitorChat(string chatId)
        {
            lock (_store.Sync)
            {
                var chat = Chat(chatId);
                var messages = chat.Messages.OrderBy(x => x.Id).ToList();
                return JObject.FromObject(new JoinChatMessageResponse
                {
                    Messages = messages.Skip(Math.Max(0, messages.Count - PageSize)).Select(x => new JoinChatMessage
                    {
                        MessageId = x.Id,
                        OperatorId = x.OperatorId,
                        ChatMessage = x.Message,
                        CreatedTime = x.CreatedTime,
                        FromName = x.FromName,
                        MessageType = x.MessageType,
                        MessageSubType = x.MessageSubType
                    }).ToList(),
                    HasMoreMessage = messages.Count > PageSize,
                    ClientFullName = _store.FindVisitor(chat.VisitorId)?.FullName,
                    CustomerLanguage = chat.CustomerLanguage,
                    OperatorLanguage = chat.OperatorLanguage
                }, Http.Api.Serializer);
            }
        }

        public JObject JoinOperatorChat(string fromId, string toId)
        {
            lock (_store.Sync)
            {
                Operator(toId);
                var messages = Between(fromId, toId);
                return JObject.FromObject(new JoinOperatorChatMessageResponse
                {
                    Messages = messages.Skip(Math.Max(0, messages.Count - PageSize)).Select(x => new JoinOperatorChatMessage
                    {
                        Id = x.Id.ToString(),
                        FromOperatorId = x.From,
                        Message = x.Message,
                        CreatedTime = x.CreatedTime,
                        HasBeenRead = x.Read
                    }).ToList(),
                    HasMoreMessages = messages.Count > PageSize
                }, Http.Api.Serializer);
            }
        }

        // "message:sent" from an operator on a visitor chat: text, attachment ("[attachment: <id>]",
        // sub type 67) and the control commands (type 3, sub type 131: "/set_language", "/file_request").
        public JObject SendToVisitorChat(string chatId, OperatorAccount sender, JObject payload)
        {
            lock (_store.Sync)
            {
                var chat = OpenChat(chatId);
                var type = (int?)payload["message_type"] ?? ChatMessage.TextType;
                var subType = (int?)payload["message_sub_type"] ?? 0;
                var text = (string)payload["message"] ?? "";
                if (type == ChannelMessageTypeExtensions.SystemMessageType && subType == CommandSubType)
                {
                    RunCommand(chat, text);
                    return new JObject();
                }

                var message = Add(chat, sender.Id, sender.Agent.Fullname, MessageText(text, subType), type, subType);
                return new JObject { ["message_id"] = message.Id };
            }
        }

        public JObject SendToOperator(string fromId, string toId, JObject payload)
        {
            lock (_store.Sync)
            {
                Operator(toId);
                // A control command (the file request) is run, not kept as a message, as in a visitor chat.
                if ((int?)payload["message_type"] == ChannelMessageTypeExtensions.SystemMessageType && (int?)payload["message_sub_type"] == CommandSubType)
                {
                    RunCommand(null, (string)payload["message"] ?? "");
                    return new JObject();
                }

                var message = new OperatorMessage
                {
                    Id = long.Parse(_store.NextId()),
                    From = fromId,
                    To = toId,
                    Message = MessageText((string)payload["message"] ?? "", (int?)payload["message_sub_type"] ?? 0),
                    CreatedTime = DateTime.UtcNow
                };
                _store.OperatorMessages.Add(message);
                var received = new JObject
                {
                    ["id"] = message.Id.ToString(),
                    ["op_from"] = int.Parse(fromId),
                    ["message"] = message.Message,
                    ["created_time"] = message.CreatedTime,
                    ["message_read"] = false
                };
                _store.Publish(OperatorTopic(fromId, toId), ReceivedEvent, received);
                if (fromId != toId)
                {
                    _store.Publish(OperatorTopic(toId, fromId), ReceivedEvent, (JObject)received.DeepClone());
                }

                return new JObject { ["message_id"] = message.Id };
            }
        }

        // The visitor of a chat writes: stored and broadcast like any other message.
        public ChatMessage PostVisitorMessage(string chatId, string text)
        {
            lock (_store.Sync)
            {
                var chat = OpenChat(chatId);
                return Add(chat, "0", _store.FindVisitor(chat.VisitorId)?.FullName ?? "Visitor", text, ChatMessage.TextType, 0);
            }
        }

        // A visitor opens a chat that waits for an operator to accept it.
        public ChatSession StartChat(string visitorId, string text)
        {
            lock (_store.Sync)
            {
                var chat = Open(Visitor(visitorId), "0");
                if (!string.IsNullOrEmpty(text))
                {
                    PostVisitorMessage(chat.Id, text);
                }

                return chat;
            }
        }

        // An operator invites a visitor who has no chat: a new chat assigned to that operator,
        // starting with the invitation message.
        public ChatMessage Invite(string visitorId, OperatorAccount inviter, string text)
        {
            lock (_store.Sync)
            {
                var chat = Open(Visitor(visitorId), inviter.Id);
                return Add(chat, inviter.Id, inviter.Agent.Fullname, string.IsNullOrEmpty(text) ? "Hello, how can I help you?" : text, ChatMessage.TextType, 0);
            }
        }

        public string Accept(string chatId, OperatorAccount account)
        {
            lock (_store.Sync)
            {
                var chat = OpenChat(chatId);
                if (chat.OperatorId == account.Id)
                {
                    return "You have already accepted this chat.";
                }

                if (chat.OperatorId != "0" && !account.Agent.CanStealChatPermission())
                {
                    throw new StoreException("This chat has already been accepted by another operator.");
                }

                ChangeOperator(chat, account.Id);
                return "Chat accepted.";
            }
        }

        public string Transfer(string chatId, string operatorId, string departmentId)
        {
            lock (_store.Sync)
            {
                var chat = OpenChat(chatId);
                var target = Operator(operatorId);
                if (!string.IsNullOrEmpty(departmentId) && target.Agent.Departments.All(x => x.Id != departmentId))
                {
                    throw new StoreException(target.Agent.Fullname + " is not in that department.");
                }

                if (!target.Agent.IsOnline)
                {
                    throw new StoreException(target.Agent.Fullname + " is offline.");
                }

                ChangeOperator(chat, target.Id);
                return "Chat transferred to " + target.Agent.Fullname + ".";
            }
        }

        public string End(string chatId, int delaySeconds = 0)
        {
            lock (_store.Sync)
            {
                var chat = OpenChat(chatId);
                if (delaySeconds <= 0)
                {
                    Close(chat);
                    return "Chat ended.";
                }

                var endsAt = DateTime.UtcNow.AddSeconds(delaySeconds);
                chat.EndsAt = endsAt;
                _ = Task.Delay(TimeSpan.FromSeconds(delaySeconds)).ContinueWith(_ =>
                {
                    lock (_store.Sync)
                    {
                        if (!chat.IsClosed && chat.EndsAt == endsAt)
                        {
                            Close(chat);
                        }
                    }
                });
                return "Chat will end in " + delaySeconds + " seconds.";
            }
        }

        public void Transcript(string chatId, string email)
        {
            lock (_store.Sync)
            {
                if (string.IsNullOrWhiteSpace(email) || !email.Contains('@'))
                {
                    throw new StoreException("A valid e-mail address is needed.");
                }

                Chat(chatId).Transcripts.Add(email);
            }
        }

        // A visitor's messages over all their chats, older than endingMessageId (0 = the newest).
        public ChatMessageListResponse VisitorHistory(string visitorId, int limit, long endingMessageId)
        {
            lock (_store.Sync)
            {
                var older = _store.ChatSessions.Where(x => x.VisitorId == Visitor(visitorId).Id)
                    .SelectMany(x => x.Messages)
                    .Where(x => endingMessageId <= 0 || x.Id < endingMessageId)
                    .OrderBy(x => x.Id)
                    .ToList();
                return HistoryPage(older.Skip(Math.Max(0, older.Count - limit)), older.Count > limit);
            }
        }

        public ChatMessageListResponse ChatHistory(string chatId)
        {
            lock (_store.Sync)
            {
                return HistoryPage(Chat(chatId).Messages.OrderBy(x => x.Id), false);
            }
        }

        public OperatorHistoryChatMessageResponse OperatorHistory(string fromId, string toId, int limit, long endingMessageId)
        {
            lock (_store.Sync)
            {
                var older = Between(fromId, toId).Where(x => endingMessageId <= 0 || x.Id < endingMessageId).ToList();
                return new OperatorHistoryChatMessageResponse
                {
                    Messages = older.Skip(Math.Max(0, older.Count - limit)).Select(x => new OperatorHistoryChatMessage
                    {
                        Id = x.Id.ToString(),
                        Message = x.Message,
                        CreatedTime = x.CreatedTime,
                        FromOperator = x.From,
                        HasBeenRead = x.Read
                    }).ToList(),
                    HasMoreMessages = older.Count > limit
                };
            }
        }

        // The recipient read a message: both sides of the conversation hear "message:read".
        public void MarkRead(string messageId, OperatorAccount reader)
        {
            lock (_store.Sync)
            {
                // A message the server doesn't hold (a line the phone made itself) has nothing to mark.
                var message = _store.OperatorMessages.FirstOrDefault(x => x.Id.ToString() == messageId && x.To == reader.Id);
                if (message == null || message.Read)
                {
                    return;
                }

                message.Read = true;
                var read = new JObject { ["op_to_op"] = new JObject { ["id"] = message.Id.ToString() } };
                _store.Publish(OperatorTopic(message.From, message.To), "message:read", read);
                _store.Publish(OperatorTopic(message.To, message.From), "message:read", (JObject)read.DeepClone());
            }
        }

        public VisitorChatState StateOf(VisitorEntry visitor)
        {
            var chat = string.IsNullOrEmpty(visitor.ChatSessionId) ? null : _store.FindChat(visitor.ChatSessionId);
            if (chat == null || chat.IsClosed)
            {
                return VisitorChatState.NoChattingActivity;
            }

            if (chat.OperatorId == "0")
            {
                return VisitorChatState.WaitingForChatToBeAccepted;
            }

            return chat.Messages.OrderBy(x => x.Id).LastOrDefault()?.OperatorId == "0"
                ? VisitorChatState.WaitingForResponseFromOperator
                : VisitorChatState.ReceivedResponseFromOperator;
        }

        private ChatSession Open(VisitorEntry visitor, string operatorId)
        {
            if (!string.IsNullOrEmpty(visitor.ChatSessionId))
            {
                throw new StoreException(visitor.FullName + " is already in a chat.");
            }

            var chat = new ChatSession { Id = _store.NextId(), VisitorId = visitor.Id, OperatorId = operatorId };
            _store.ChatSessions.Add(chat);
            visitor.ChatSessionId = chat.Id;
            visitor.Status = PersonStatus.Chatting;
            return chat;
        }

        private void Close(ChatSession chat)
        {
            chat.IsClosed = true;
            chat.EndsAt = null;
            var visitor = _store.FindVisitor(chat.VisitorId);
            if (visitor != null && visitor.ChatSessionId == chat.Id)
            {
                visitor.ChatSessionId = "";
                visitor.Status = PersonStatus.Browsing;
            }

            _store.Publish(VisitorTopic(chat.Id), "bus:status", JObject.FromObject(new BusStatusMessageResponse
            {
                Status = new BusStatus { Name = "closed", Type = "chat" }
            }, Http.Api.Serializer));
        }

        private void ChangeOperator(ChatSession chat, string operatorId)
        {
            chat.OperatorId = operatorId;
            _store.Publish(VisitorTopic(chat.Id), "bus:status", JObject.FromObject(new BusStatusMessageResponse
            {
                Status = new BusStatus { Name = "changed", Type = "operator" },
                Metadata = new BusMetadata { NewOperatorId = operatorId }
            }, Http.Api.Serializer));
        }

        private ChatMessage Add(ChatSession chat, string operatorId, string fromName, string text, int type, int subType)
        {
            var message = new ChatMessage
            {
                Id = long.Parse(_store.NextId()),
                OperatorId = operatorId,
                FromName = fromName,
                Message = text,
                CreatedTime = DateTime.UtcNow,
                MessageType = type,
                MessageSubType = subType
            };
            chat.Messages.Add(message);
            _store.Publish(VisitorTopic(chat.Id), ReceivedEvent, JObject.FromObject(new ReceivedChatMessageResponse
            {
                VisitorChatSession = new ReceivedChatMessage
                {
                    Id = message.Id,
                    FromName = message.FromName,
                    OperatorId = int.Parse(message.OperatorId),
                    ChatMessage = message.Message,
                    CreatedTime = message.CreatedTime,
                    MessageType = message.MessageType,
                    MessageSubType = message.MessageSubType
                }
            }, Http.Api.Serializer));
            return message;
        }

        // "/set_language" carries [{"oper": <language>}, {"cust": <language>}] (empty = no translation);
        // an operator chat (no chat session) has only the file request.
        private static void RunCommand(ChatSession chat, string command)
        {
            var parsed = command.TrimStart().StartsWith("{") ? JObject.Parse(command) : new JObject { [command.Trim()] = null };
            if (parsed["/set_language"] is JArray languages && chat != null)
            {
                chat.OperatorLanguage = languages.Select(x => (string)x["oper"]).FirstOrDefault(x => x != null) ?? "";
                chat.CustomerLanguage = languages.Select(x => (string)x["cust"]).FirstOrDefault(x => x != null) ?? "";
            }
            else if (parsed.Property("/file_request") == null)
            {
                throw new StoreException("Unknown command.");
            }
        }

        // "[attachment: <id>]" (sub type 67) becomes a link to the uploaded file.
        private string MessageText(string text, int subType)
        {
            if (subType != ChannelMessageTypeExtensions.AttachmentMessageSubType)
            {
                return text;
            }

            var id = text.Trim().TrimStart('[').TrimEnd(']').Replace("attachment:", "").Trim();
            if (!_store.Attachments.TryGetValue(id, out var attachment))
            {
                throw new StoreException("Unknown attachment " + id + ".");
            }

            return "<a href=\"" + attachment.Url + "\">" + WebUtility.HtmlEncode(attachment.Name) + "</a>";
        }

        private static ChatMessageListResponse HistoryPage(IEnumerable<ChatMessage> messages, bool hasMore)
        {
            return new ChatMessageListResponse
            {
                Messages = messages.Select(x => new ChatHistoryMessage
                {
                    MessageId = x.Id,
                    Message = x.Message,
                    CreatedTime = x.CreatedTime,
                    FromName = x.FromName,
                    OperatorId = x.OperatorId,
                    MessageType = x.MessageType,
                    MessageSubType = x.MessageSubType
                }).ToList(),
                HasMoreMessages = hasMore
            };
        }

        private List<OperatorMessage> Between(string a, string b)
        {
            return _store.OperatorMessages.Where(x => (x.From == a && x.To == b) || (x.From == b && x.To == a)).OrderBy(x => x.Id).ToList();
        }

        private ChatSession Chat(string chatId)
        {
            return _store.FindChat(chatId) ?? throw StoreException.NotFound("Chat session " + chatId);
        }

        private ChatSession OpenChat(string chatId)
        {
            var chat = Chat(chatId);
            return chat.IsClosed ? throw new StoreException("The chat has ended.") : chat;
        }

        private VisitorEntry Visitor(string visitorId)
        {
            return _store.FindVisitor(visitorId) ?? throw StoreException.NotFound("Visitor " + visitorId);
        }

        private OperatorAccount Operator(string operatorId)
        {
            return _store.FindOperator(operatorId) ?? throw StoreException.NotFound("Operator " + operatorId);
        }
    }
}
