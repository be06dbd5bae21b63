// Stand-in for Fenix (Phoenix channels client): only the members WELVIZO calls.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Fenix.Responses;
using Newtonsoft.Json.Linq;

namespace Fenix
{
    public interface IChannel
    {
        Task<Reply> JoinAsync(TimeSpan? timeout = null);

        void Subscribe(string @event, Action<IChannel, JObject> handler);

        Task<Reply> SendAsync(string @event, JObject payload, int? retries = null, TimeSpan? delay = null);

        Task LeaveAsync();
    }

    // A topic on the socket: joined with phx_join and its params, handlers are called for the
    // server's pushes to the topic, phx_close/phx_error end it.
    internal sealed class PhoenixChannel : IChannel
    {
        private readonly Socket _socket;
        private readonly JObject _parameters;
        private readonly Dictionary<string, List<Action<IChannel, JObject>>> _handlers = new Dictionary<string, List<Action<IChannel, JObject>>>();

        public PhoenixChannel(Socket socket, string topic, JObject parameters)
        {
            _socket = socket;
            Topic = topic;
            _parameters = parameters ?? new JObject();
        }

        public string Topic { get; }

        public string JoinRef { get; private set; }

        public bool IsJoined { get; private set; }

        public async Task<Reply> JoinAsync(TimeSpan? timeout = null)
        {
            JoinRef = _socket.MakeRef();
            var reply = await _socket.PushAsync(JoinRef, Topic, "phx_join", _parameters, timeout).ConfigureAwait(false);
            IsJoined = reply.Status == "ok";
            return reply;
        }

        public void Subscribe(string @event, Action<IChannel, JObject> handler)
        {
            lock (_handlers)
            {
                if (!_handlers.TryGetValue(@event, out var list))
                {
                    _handlers[@event] = list = new List<Action<IChannel, JObject>>();
                }

                list.Add(handler);
            }
        }

        // Another attempt follows a "timeout" reply, after the delay, up to `retries` times.
        public async Task<Reply> SendAsync(string @event, JObject payload, int? retries = null, TimeSpan? delay = null)
        {
            for (var attempt = 0; ; attempt++)
            {
                var reply = await _socket.PushAsync(JoinRef, Topic, @event, payload, null).ConfigureAwait(false);
                if (reply.Status != Reply.Timeout || attempt >= (retries ?? 0))
                {
                    return reply;
                }

                await Task.Delay(delay ?? TimeSpan.Zero).ConfigureAwait(false);
            }
        }

        public async Task LeaveAsync()
        {
            try
            {
                if (IsJoined && _socket.State == ConnectionState.Connected)
                {
                    await _socket.PushAsync(JoinRef, Topic, "phx_leave", new JObject(), null).ConfigureAwait(false);
                }
            }
            finally
            {
                End();
            }
        }

        internal void End()
        {
            IsJoined = false;
            _socket.Remove(this);
        }

        internal void Trigger(string @event, JObject payload)
        {
            Action<IChannel, JObject>[] handlers;
            lock (_handlers)
            {
                if (!_handlers.TryGetValue(@event, out var list))
                {
                    return;
                }

                handlers = list.ToArray();
            }

            foreach (var handler in handlers)
            {
                try
                {
                    handler(this, payload);
                }
                catch (Exception ex)
                {
                    _socket.ReportError(ex);
                }
            }
        }
    }
}
