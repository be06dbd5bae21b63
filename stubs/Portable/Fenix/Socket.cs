// Stand-in for Fenix (Phoenix channels client): only the members WELVIZO calls.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Fenix.Exceptions;
using Fenix.Responses;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Fenix
{
    // One websocket speaking the Phoenix V2 JSON protocol: frames are arrays
    // [join_ref, ref, topic, event, payload]. A background receive loop routes replies to the
    // waiting pushes (by ref) and other messages to the channels of their topic; a heartbeat
    // loop and a timeout loop run beside it. Nothing depends on the calling thread.
    public class Socket
    {
        private readonly Settings _settings;
        private readonly ConcurrentDictionary<string, PendingPush> _pending = new ConcurrentDictionary<string, PendingPush>();
        private readonly List<PhoenixChannel> _channels = new List<PhoenixChannel>();
        private readonly SemaphoreSlim _sendLock = new SemaphoreSlim(1, 1);
        private readonly object _stateLock = new object();
        private ClientWebSocket _webSocket;
        private CancellationTokenSource _loops;
        private long _ref;

        public Socket(Settings settings)
        {
            _settings = settings ?? new Settings();
        }

        public ConnectionState State { get; private set; }

        public event EventHandler<ClientErrorEventArgs> Error;

        public async Task ConnectAsync(Uri uri, IEnumerable<(string, string)> parameters = null, CancellationToken cancellationToken = default)
        {
            if (State != ConnectionState.Disconnected)
            {
                throw new InvalidOperationException("The socket is already " + State + ".");
            }

            State = ConnectionState.Connecting;
            var webSocket = new ClientWebSocket();
            try
            {
                await webSocket.ConnectAsync(BuildUri(uri, parameters), cancellationToken).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                State = ConnectionState.Disconnected;
                webSocket.Dispose();
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new TaskCanceledException("Connecting was cancelled.", ex, cancellationToken);
                }

                throw new ConnectionClosedException("Could not connect to " + uri.GetLeftPart(UriPartial.Path) + ": " + ex.Message, ex);
            }

            _webSocket = webSocket;
            _loops = new CancellationTokenSource();
            State = ConnectionState.Connected;
            var token = _loops.Token;
            _ = Task.Run(() => ReceiveLoop(webSocket));
            _ = Task.Run(() => HeartbeatLoop(webSocket, token));
            _ = Task.Run(() => TimeoutLoop(token));
        }

        public void Close()
        {
            var webSocket = _webSocket;
            if (webSocket == null)
            {
                return;
            }

            Shutdown(webSocket, null);
            _ = Task.Run(async () =>
            {
                try
                {
                    using (var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(2)))
                    {
                        await webSocket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "closed", timeout.Token).ConfigureAwait(false);
                    }
                }
                catch (Exception)
                {
                    // The socket is dropped anyway.
                }
                finally
                {
                    webSocket.Dispose();
                }
            });
        }

        public IChannel Channel(string topic, JObject parameters = null)
        {
            var channel = new PhoenixChannel(this, topic, parameters);
            lock (_channels)
            {
                _channels.Add(channel);
            }

            return channel;
        }

        internal string MakeRef()
        {
            return Interlocked.Increment(ref _ref).ToString();
        }

        internal void ReportError(Exception exception)
        {
            Error?.Invoke(this, new ClientErrorEventArgs(exception));
        }

        internal void Remove(PhoenixChannel channel)
        {
            lock (_channels)
            {
                _channels.Remove(channel);
            }
        }

        // Sends one message and waits for its phx_reply; completes with status "timeout" when no
        // reply came before the deadline.
        internal async Task<Reply> PushAsync(string joinRef, string topic, string @event, JObject payload, TimeSpan? timeout)
        {
            var msgRef = MakeRef();
            var pending = new PendingPush(DateTime.UtcNow + (timeout ?? _settings.OperationTimeout));
            _pending[msgRef] = pending;
            try
            {
                await SendAsync(new JArray(joinRef, msgRef, topic, @event, payload ?? new JObject())).ConfigureAwait(false);
            }
            catch (Exception)
            {
                _pending.TryRemove(msgRef, out _);
                throw;
            }

            return await pending.Reply.Task.ConfigureAwait(false);
        }

        private async Task SendAsync(JArray message)
        {
            var webSocket = _webSocket;
            if (State != ConnectionState.Connected || webSocket == null)
            {
                throw new ConnectionClosedException("The socket is not connected.");
            }

            var bytes = Encoding.UTF8.GetBytes(message.ToString(Formatting.None));
            await _sendLock.WaitAsync().ConfigureAwait(false);
            try
            {
                await webSocket.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, CancellationToken.None).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw new ConnectionClosedException("Sending failed: " + ex.Message, ex);
            }
            finally
            {
                _sendLock.Release();
            }
        }

        // Runs until the socket closes, fails or is disposed; a close asked for by Close() has
        // already shut the connection down, so nothing more is reported then.
        private async Task ReceiveLoop(ClientWebSocket webSocket)
        {
            var buffer = new byte[8192];
            try
            {
                while (true)
                {
                    using (var message = new MemoryStream())
                    {
                        WebSocketReceiveResult result;
                        do
                        {
                            result = await webSocket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None).ConfigureAwait(false);
                            if (result.MessageType == WebSocketMessageType.Close)
                            {
                                Shutdown(webSocket, new ConnectionClosedException("The server closed the connection (" + result.CloseStatus + ")."));
                                if (webSocket.State == WebSocketState.CloseReceived)
                                {
                                    await webSocket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "closed", CancellationToken.None).ConfigureAwait(false);
                                }

                                webSocket.Dispose();
                                return;
                            }

                            message.Write(buffer, 0, result.Count);
                        }
                        while (!result.EndOfMessage);

                        Dispatch(Encoding.UTF8.GetString(message.GetBuffer(), 0, (int)message.Length));
                    }
                }
            }
            catch (Exception ex)
            {
                Shutdown(webSocket, new ConnectionClosedException("The connection was lost: " + ex.Message, ex));
            }
        }

        // A bad frame or a failing handler is reported through Error and the loop goes on.
        private void Dispatch(string text)
        {
            try
            {
                Dispatch(JArray.Parse(text));
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }

        private void Dispatch(JArray message)
        {
            var joinRef = (string)message[0];
            var msgRef = (string)message[1];
            var topic = (string)message[2];
            var @event = (string)message[3];
            var payload = message[4] as JObject ?? new JObject();

            if (@event == "phx_reply" && msgRef != null && _pending.TryRemove(msgRef, out var pending))
            {
                pending.Reply.TrySetResult(new Reply((string)payload["status"], payload["response"] as JObject));
                return;
            }

            PhoenixChannel[] channels;
            lock (_channels)
            {
                channels = _channels.Where(x => x.Topic == topic && (joinRef == null || joinRef == x.JoinRef)).ToArray();
            }

            foreach (var channel in channels)
            {
                if (@event == "phx_close" || @event == "phx_error")
                {
                    channel.End();
                }
                else
                {
                    channel.Trigger(@event, payload);
                }
            }
        }

        // The connection counts as dead when a heartbeat gets no "ok" within HeartbeatTimeout.
        private async Task HeartbeatLoop(ClientWebSocket webSocket, CancellationToken token)
        {
            try
            {
                while (true)
                {
                    await Task.Delay(_settings.HeartbeatInterval, token).ConfigureAwait(false);
                    var heartbeat = PushAsync(null, "phoenix", "heartbeat", new JObject(), _settings.HeartbeatTimeout);
                    var finished = await Task.WhenAny(heartbeat, Task.Delay(_settings.HeartbeatTimeout, token)).ConfigureAwait(false);
                    if (token.IsCancellationRequested)
                    {
                        return;
                    }

                    if (finished != heartbeat || heartbeat.Result.Status != "ok")
                    {
                        Shutdown(webSocket, new ConnectionClosedException("No heartbeat reply within " + _settings.HeartbeatTimeout + "."));
                        webSocket.Abort();
                        return;
                    }
                }
            }
            catch (Exception)
            {
                // Cancelled, or the connection ended and was reported elsewhere.
            }
        }

        private async Task TimeoutLoop(CancellationToken token)
        {
            try
            {
                while (true)
                {
                    await Task.Delay(_settings.OperationTimeoutCheckPeriod, token).ConfigureAwait(false);
                    var now = DateTime.UtcNow;
                    foreach (var entry in _pending.Where(x => x.Value.Deadline <= now).ToList())
                    {
                        if (_pending.TryRemove(entry.Key, out var expired))
                        {
                            expired.Reply.TrySetResult(new Reply(Reply.Timeout, null));
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        // Ends the connection once: loops stop, waiting pushes fail, channels end; an error is
        // reported when the end was not asked for.
        private void Shutdown(ClientWebSocket webSocket, Exception error)
        {
            lock (_stateLock)
            {
                if (webSocket == null || webSocket != _webSocket)
                {
                    return;
                }

                _webSocket = null;
                State = ConnectionState.Disconnected;
                _loops.Cancel();
            }

            foreach (var key in _pending.Keys.ToList())
            {
                if (_pending.TryRemove(key, out var pending))
                {
                    pending.Reply.TrySetException(error ?? new ConnectionClosedException("The socket was closed."));
                }
            }

            PhoenixChannel[] channels;
            lock (_channels)
            {
                channels = _channels.ToArray();
            }

            foreach (var channel in channels)
            {
                channel.End();
            }

            if (error != null)
            {
                ReportError(error);
            }
        }

        private static Uri BuildUri(Uri uri, IEnumerable<(string, string)> parameters)
        {
            var query = uri.Query.TrimStart('?');
            var extra = new List<(string, string)> { ("vsn", "2.0.0") };
            extra.AddRange(parameters ?? Enumerable.Empty<(string, string)>());
            foreach (var (name, value) in extra)
            {
                query += (query.Length == 0 ? "" : "&") + Uri.EscapeDataString(name) + "=" + Uri.EscapeDataString(value ?? "");
            }

            return new UriBuilder(uri) { Query = query }.Uri;
        }

        private sealed class PendingPush
        {
            public PendingPush(DateTime deadline)
            {
                Deadline = deadline;
            }

            public DateTime Deadline { get; }

            public TaskCompletionSource<Reply> Reply { get; } = new TaskCompletionSource<Reply>(TaskCreationOptions.RunContinuationsAsynchronously);
        }
    }
}
