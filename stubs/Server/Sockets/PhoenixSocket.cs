// Stand-in server for WELVIZO: the chat socket (Phoenix channels, V2 JSON) at /socket/websocket.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WELVIZO.StubServer.Data;
using WELVIZO.StubServer.Http;

namespace WELVIZO.StubServer.Sockets
{
    // Frames are [join_ref, ref, topic, event, payload]. Heartbeats ("phoenix"/"heartbeat") are
    // answered; phx_join on chat_session:<chatId> or operator_chat_session:<me>_<other> replies with
    // the latest messages; "message:sent" on a joined topic goes to the store, which broadcasts
    // "message:received" (and "bus:status", "message:read") to every connection joined to the topic.
    public class PhoenixSocket
    {
        private readonly Store _store;
        private readonly ConcurrentDictionary<Connection, byte> _connections = new ConcurrentDictionary<Connection, byte>();

        public PhoenixSocket(Store store)
        {
            _store = store;
            _store.Broadcast += Broadcast;
        }

        // Open connections are closed when the server stops, so stopping does not wait for them.
        public void Map(WebApplication app)
        {
            app.Map("/socket/websocket", Accept);
            app.Lifetime.ApplicationStopping.Register(() =>
            {
                foreach (var connection in _connections.Keys)
                {
                    connection.Outbox.Writer.TryWrite(null);
                }
            });
        }

        // ?token=<access token> must be valid, else 403.
        private async Task Accept(HttpContext context)
        {
            if (!context.WebSockets.IsWebSocketRequest)
            {
                context.Response.StatusCode = StatusCodes.Status400BadRequest;
                return;
            }

            var account = _store.Tokens.Validate(Api.Query(context, "token"));
            if (account == null)
            {
                context.Response.StatusCode = StatusCodes.Status403Forbidden;
                return;
            }

            using (var webSocket = await context.WebSockets.AcceptWebSocketAsync())
            {
                var connection = new Connection(webSocket, account);
                _connections[connection] = 0;
                var writer = connection.WriteLoop();
                try
                {
                    await ReadLoop(connection);
                }
                finally
                {
                    _connections.TryRemove(connection, out _);
                    connection.Outbox.Writer.TryComplete();
                    await writer;
                }
            }
        }

        private async Task ReadLoop(Connection connection)
        {
            var buffer = new byte[8192];
            var webSocket = connection.WebSocket;
            while (webSocket.State == WebSocketState.Open)
            {
                using (var message = new MemoryStream())
                {
                    WebSocketReceiveResult result;
                    do
                    {
                        try
                        {
                            result = await webSocket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                        }
                        catch (Exception)
                        {
                            return;
                        }

                        if (result.MessageType == WebSocketMessageType.Close)
                        {
                            connection.Outbox.Writer.TryWrite(null);
                            return;
                        }

                        message.Write(buffer, 0, result.Count);
                    }
                    while (!result.EndOfMessage);

                    Handle(connection, Encoding.UTF8.GetString(message.GetBuffer(), 0, (int)message.Length));
                }
            }
        }

        private void Handle(Connection connection, string text)
        {
            JArray frame;
            try
            {
                frame = JArray.Parse(text);
            }
            catch (JsonException)
            {
                return;
            }

            var joinRef = (string)frame[0];
            var msgRef = (string)frame[1];
            var topic = (string)frame[2];
            var @event = (string)frame[3];
            var payload = frame[4] as JObject ?? new JObject();
            try
            {
                JObject response;
                if (topic == "phoenix" && @event == "heartbeat")
                {
                    response = new JObject();
                }
                else if (@event == "phx_join")
                {
                    response = Join(connection, topic, payload);
                    connection.Topics[topic] = joinRef;
                }
                else if (!connection.Topics.ContainsKey(topic))
                {
                    throw new StoreException("unmatched topic");
                }
                else if (@event == "phx_leave")
                {
                    connection.Topics.TryRemove(topic, out _);
                    response = new JObject();
                }
                else if (@event == "message:sent")
                {
                    response = Send(connection, topic, payload);
                }
                else
                {
                    throw new StoreException("unknown event " + @event);
                }

                connection.Send(joinRef, msgRef, topic, "phx_reply", new JObject { ["status"] = "ok", ["response"] = response });
            }
            catch (Exception ex) when (ex is StoreException || ex is FormatException || ex is JsonException || ex is ArgumentException)
            {
                connection.Send(joinRef, msgRef, topic, "phx_reply", new JObject { ["status"] = "error", ["response"] = new JObject { ["reason"] = ex.Message } });
            }
        }

        private JObject Join(Connection connection, string topic, JObject parameters)
        {
            var token = (string)parameters["token"];
            if (token != null && _store.Tokens.Validate(token)?.Id != connection.Account.Id)
            {
                throw new StoreException("unauthorized");
            }

            if (TryParse(topic, "chat_session:", out var chatId))
            {
                return _store.Chat.JoinVisitorChat(chatId);
            }

            if (TryParseOperators(topic, out var fromId, out var toId))
            {
                if (fromId != connection.Account.Id)
                {
                    throw new StoreException("unauthorized");
                }

                return _store.Chat.JoinOperatorChat(fromId, toId);
            }

            throw new StoreException("unknown topic " + topic);
        }

        private JObject Send(Connection connection, string topic, JObject payload)
        {
            if (TryParse(topic, "chat_session:", out var chatId))
            {
                return _store.Chat.SendToVisitorChat(chatId, connection.Account, payload);
            }

            TryParseOperators(topic, out var fromId, out var toId);
            return _store.Chat.SendToOperator(fromId, toId, payload);
        }

        private void Broadcast(string topic, string @event, JObject payload)
        {
            foreach (var connection in _connections.Keys)
            {
                if (connection.Topics.TryGetValue(topic, out var joinRef))
                {
                    connection.Send(joinRef, null, topic, @event, (JObject)payload.DeepClone());
                }
            }
        }

        private static bool TryParse(string topic, string prefix, out string rest)
        {
            rest = topic.StartsWith(prefix, StringComparison.Ordinal) ? topic.Substring(prefix.Length) : null;
            return !string.IsNullOrEmpty(rest);
        }

        private static bool TryParseOperators(string topic, out string fromId, out string toId)
        {
            var ids = TryParse(topic, "operator_chat_session:", out var rest) ? rest.Split('_') : Array.Empty<string>();
            fromId = ids.Length == 2 ? ids[0] : null;
            toId = ids.Length == 2 ? ids[1] : null;
            return fromId != null;
        }

        // One client: its joined topics (topic → join_ref) and an outbox written in order by one loop.
        private sealed class Connection
        {
            public Connection(WebSocket webSocket, OperatorAccount account)
            {
                WebSocket = webSocket;
                Account = account;
            }

            public WebSocket WebSocket { get; }

            public OperatorAccount Account { get; }

            public ConcurrentDictionary<string, string> Topics { get; } = new ConcurrentDictionary<string, string>();

            // A null entry asks the write loop to close the socket.
            public Channel<string> Outbox { get; } = Channel.CreateUnbounded<string>();

            public void Send(string joinRef, string msgRef, string topic, string @event, JObject payload)
            {
                Outbox.Writer.TryWrite(new JArray(joinRef, msgRef, topic, @event, payload).ToString(Formatting.None));
            }

            public async Task WriteLoop()
            {
                try
                {
                    await foreach (var text in Outbox.Reader.ReadAllAsync())
                    {
                        if (text == null)
                        {
                            await WebSocket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "closed", CancellationToken.None);
                            return;
                        }

                        await WebSocket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(text)), WebSocketMessageType.Text, true, CancellationToken.None);
                    }
                }
                catch (Exception)
                {
                    // The client went away; the read loop ends the connection.
                }
            }
        }
    }
}
