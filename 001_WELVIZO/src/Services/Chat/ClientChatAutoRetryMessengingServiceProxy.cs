/*
 * Wraps a ClientChatChannelMessageService, passing every member straight through except Connect.
 * Connect is retried forever until it succeeds. A try is repeated when it throws
 * TaskCanceledException or returns an unsuccessful response. Disconnect cancels the cancellation
 * source captured by any running Connect and installs a fresh one, which stops that retry loop
 * without affecting later Connect calls.
 */
using WELVIZO.Model.Utilities;
using WELVIZO.Model.WebSockets;
using Polly;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using DynamicData;
using WELVIZO.Model.ServiceObjects.Chat;
using System.Reactive;

namespace WELVIZO.Services.Chat
{
    public class ClientChatAutoRetryMessengingServiceProxy : IClientChatChannelMessageService, IChatMessageService
    {
        private readonly ClientChatChannelMessageService _clientChatChannelMessageService;
        /// <summary>
        /// Replaced on every Disconnect, so each Connect call reads the current instance once at
        /// its start.
        /// </summary>
        private CancellationTokenSource _disconnectCancellationTokenSource = new CancellationTokenSource();

        public ClientChatAutoRetryMessengingServiceProxy(ClientChatChannelMessageService clientChatChannelMessageService)
        {
            _clientChatChannelMessageService = clientChatChannelMessageService;
        }

        public string ChatId
        {
            get => _clientChatChannelMessageService.ChatId;
            set => _clientChatChannelMessageService.ChatId = value;
        }

        public string OperatorId
        {
            get => _clientChatChannelMessageService.OperatorId;
            set => _clientChatChannelMessageService.OperatorId = value;
        }

        public async Task<Response<JoinChatResponse>> Connect(string jwtToken)
        {
            // The source of this call: Disconnect swaps the field for a fresh one.
            var disconnectCancellationTokenSource = _disconnectCancellationTokenSource;
            // The wait before retry n is min(8, n²) seconds: 1, 4, then 8 for every later retry.
            var result = await Policy.Handle<Exception>(x => x is TaskCanceledException)
                                       .OrResult<Response<JoinChatResponse>>(x => !x.IsSuccess)
                                       .WaitAndRetryForeverAsync(retryNumber => TimeSpan.FromSeconds(System.Math.Min(8, System.Math.Pow(retryNumber, 2))),
                                       (x, y) =>
                                       {
                                       })
                                       .ExecuteAsync(async ctx =>
                                       {
                                           // Checked before each try so a Disconnect during a wait
                                           // does not start another join attempt.
                                           if (disconnectCancellationTokenSource.IsCancellationRequested)
                                               throw new TaskCanceledException();
                                           // The inner Connect may throw TaskCanceledException
                                           // from ConnectToSockets or return a failed response,
                                           // and both lead to another retry.
                                           var res = await _clientChatChannelMessageService.Connect(jwtToken);
                                           return res;
                                       }, disconnectCancellationTokenSource.Token);
            
            // A Disconnect that arrives during the last successful try still turns the result into
            // TaskCanceledException, so a disconnected caller never receives a joined result.
            if (disconnectCancellationTokenSource.IsCancellationRequested)
                throw new TaskCanceledException();

            return result;
        }

        public Response AddHistoryMessages(IEnumerable<ChatMessageChannelResponse> messages, bool hasMoreMessages)
        {
            return _clientChatChannelMessageService.AddHistoryMessages(messages, hasMoreMessages);
        }

        public Task<Response> SendMessage(string message)
        {
            return _clientChatChannelMessageService.SendMessage(message);
        }

        public Task<Response> SendMessageRequest(string serializedMessageRequest)
        {
            return _clientChatChannelMessageService.SendMessageRequest(serializedMessageRequest);
        }

        public bool IsConnectedToChannel => _clientChatChannelMessageService.IsConnectedToChannel;

        public void Disconnect(bool shouldCompletelyDisconnectFromSockets = false)
        {
            //just in case, to be sure to notify when the proxy is completely disconnected
            var cnc = _disconnectCancellationTokenSource;
            // The new source is installed before the old one is cancelled, so a Connect that
            // starts during this call gets a source that is not cancelled.
            _disconnectCancellationTokenSource = new CancellationTokenSource();
            cnc.Cancel();
            
            // Forwards the full-disconnect flag, and the inner service decides between dropping
            // only this chat and closing the socket.
            _clientChatChannelMessageService.Disconnect(shouldCompletelyDisconnectFromSockets);
        }

        public ISourceList<ChatMessageChannelResponse> Messages => _clientChatChannelMessageService.Messages;

        public IObservable<bool> HasMoreMessagesObservable => _clientChatChannelMessageService.HasMoreMessagesObservable;

        public IObservable<BusStatusMessageResponse> ChatClosedObservable => _clientChatChannelMessageService.ChatClosedObservable;

        public IObservable<BusMetadata> OperatorChangedObservable => _clientChatChannelMessageService.OperatorChangedObservable;

        public IObservable<Unit> NewMessageArrived => _clientChatChannelMessageService.NewMessageArrived;
    }
}
