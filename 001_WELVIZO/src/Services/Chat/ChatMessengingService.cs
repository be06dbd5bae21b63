/*
 * Holds one socket connection and a dictionary of per-chat channel data services keyed by chat id.
 * Callers must call ConnectToSockets before JoinToChannel, because a join is refused while there
 * is no socket or it is Disconnected. After joining, the send, history and observable getters look
 * the channel up by chat id. DisconnectFromChat drops one channel, and DisconnectFromSockets drops
 * every channel together with the socket. Most getters return null for an unknown chat id, but
 * GetChatNewMessageArrived and GetMessageReadObservable use the indexer and throw
 * KeyNotFoundException instead.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reactive;
using System.Threading;
using System.Threading.Tasks;
using DynamicData;
using Fenix;
using Fenix.Exceptions;
using WELVIZO.Configuration.Constants;
using WELVIZO.Model.ServiceObjects.Chat;
using WELVIZO.Model.Utilities;
using WELVIZO.Model.WebSockets;
using WELVIZO.Model.WebSockets.Request;
using WELVIZO.Services.Chat.Sockets;

namespace WELVIZO.Services.Chat
{
    public partial class ChatMessengingService
    {
        /// <summary>
        /// Keyed by chat id; a channel is present only between a successful Build and its removal
        /// by a refused join, DisconnectFromChat or DisconnectFromSockets.
        /// </summary>
        private readonly ConcurrentDictionary<string, ChatChannelDataService> _activeChannels;
        /// <summary>
        /// Replaced by each InitializeSocket call and set to null by DisconnectFromSockets, so
        /// every read elsewhere either checks for null or follows a connect.
        /// </summary>
        private Socket activeSocket;
        /// <summary>
        /// Created anew for each connect attempt; DisconnectFromSockets cancels it only while the
        /// socket is still Connecting.
        /// </summary>
        private CancellationTokenSource _connCancellationSource;

        public ChatMessengingService()
        {
            _activeChannels = new ConcurrentDictionary<string, ChatChannelDataService>();
        }

        /// <summary>
        /// Null when the chat id has no registered channel, which the client service stores as its
        /// Messages value.
        /// </summary>
        public ISourceList<ChatMessageChannelResponse> GetChatMessagesObservable(string forChatId)
        {
            return GetChatDataService(forChatId)?.Messages;
        }

        public IObservable<bool> GetHasMoreMessagesObservable(string chatId)
        {
            return GetChatDataService(chatId)?.HasMoreMessagesObservable;
        }

        public IObservable<BusStatusMessageResponse> GetChatClosedObservable(string chatId)
        {
            return GetChatDataService(chatId)?.ChatClosedObservable;
        }

        public IObservable<BusMetadata> GetOperatorChangedObservable(string chatId)
        {
            return GetChatDataService(chatId)?.OperatorChanged;
        }

        /// <summary>
        /// Returns null for an unknown id rather than throwing; a null id still throws
        /// ArgumentNullException from ConcurrentDictionary.
        /// </summary>
        private ChatChannelDataService GetChatDataService(string chatId)
        {
            if (_activeChannels.TryGetValue(chatId, out var dataService))
            {
                return dataService;
            }

            return null;
        }

        /// <summary>
        /// Returns success without building a new socket when already connected, so repeated calls
        /// from several chats share one socket.
        /// </summary>
        public async Task<Response> ConnectToSockets(string jwtToken)
        {
            try
            {
                if (IsConnectedToTheSocketApi)
                {
                    return new Response();
                }

                // The socket must exist before the URI is built and ConnectAsync is awaited, and
                // the new cancellation source is what DisconnectFromSockets can cancel
                // mid-connect.
                InitializeSocket(jwtToken);
                _connCancellationSource = new CancellationTokenSource();

                // The JWT goes in the query string of the configured WebSocket URL.
                var uri = new Uri($"{APIConfiguration.WebSocketUrl}?token=" +
                                  jwtToken);
                await activeSocket.ConnectAsync(uri, null, _connCancellationSource.Token);
                return new Response();
            }
            catch (ConnectionClosedException)
            {
                // A closed connection surfaces as TaskCanceledException, which the auto-retry
                // proxy's policy treats as retryable.
                throw new TaskCanceledException();
            }
        }

        private void InitializeSocket(string jwtToken)
        {
            // Heartbeat timeout is 15 seconds, heartbeat interval 20 seconds, and operation
            // timeouts are checked every 5 seconds.
            var settings = new Fenix.Settings
            {
                HeartbeatTimeout = TimeSpan.FromSeconds(15),
                HeartbeatInterval = TimeSpan.FromSeconds(20),
                OperationTimeoutCheckPeriod = TimeSpan.FromSeconds(5)
            };
            activeSocket = new Socket(settings);
            // Socket errors go to the global exception guard; DisconnectFromSockets removes this
            // handler.
            activeSocket.Error += ActiveSocketOnError;
        }

        private void ActiveSocketOnError(object sender, ClientErrorEventArgs e)
        {
            ServicesLocation.ExceptionGuard.OnException(e.Exception);
        }

        /// <summary>
        /// Requires an open or connecting socket; the builder registers the channel in the shared
        /// dictionary before the join is awaited, and a refused join takes it out again.
        /// </summary>
        public async Task<Response<JoinChatResponse>> JoinToChannel(IChatChannelDataServiceBuilder chatChannelDataServiceBuilder)
        {
            // A socket that is still Connecting passes this check.
            if (activeSocket == null || activeSocket.State == ConnectionState.Disconnected)
            {
                return new Response<JoinChatResponse>().AddErrorMessage("You are not connected to the websocket api.");
            }

            // The builder receives the socket and the shared dictionary so it can register the
            // channel itself.
            var createChannelResult = chatChannelDataServiceBuilder.Build(activeSocket, _activeChannels);
            if (!createChannelResult.IsSuccess)
            {
                return createChannelResult.CloneFailedResponse<JoinChatResponse>();
            }

            var joinResponse = await createChannelResult.Results.Join().ConfigureAwait(false);
            // A refused join leaves no channel behind, so a later attempt can join again.
            if (!joinResponse.IsSuccess)
            {
                _activeChannels.TryRemove(createChannelResult.Results.ChatId, out _);
            }

            return joinResponse;
        }

        public async Task<Response> SendToChannel(string chatId, string chatMessage)
        {
            if (!_activeChannels.ContainsKey(chatId))
            {
                return new Response().AddErrorMessage("You have not joined to the requested chat.");
            }

            var activeChannel = _activeChannels[chatId];

            // Plain text is wrapped in a send request here, while SendMessageToChannel passes an
            // already serialized payload through unchanged.
            var messageRequest = new ChatChannelMessageSendRequest
            {
                Message = chatMessage
            };

            return await activeChannel.SendMessage(messageRequest);
        }

        public async Task<Response> SendMessageToChannel(string chatId, string serializedMessage)
        {
            if (!_activeChannels.ContainsKey(chatId))
            {
                return new Response().AddErrorMessage("You have not joined to the requested chat.");
            }

            var activeChannel = _activeChannels[chatId];

            return await activeChannel.SendMessageRequest(serializedMessage);
        }

        public Response AddHistoryMessages(
            string chatId,
            IEnumerable<ChatMessageChannelResponse> messages,
            bool hasMoreMessages)
        {
            if (!_activeChannels.ContainsKey(chatId))
            {
                return new Response().AddErrorMessage("You have not joined to the requested chat.");
            }

            var chatDataService = GetChatDataService(chatId);
            // Hands the history batch and the more-available flag to the channel, which feeds its
            // Messages list and HasMoreMessages stream.
            chatDataService.AddHistoryChatMessages(messages, hasMoreMessages);

            return new Response();
        }

        public void DisconnectFromChat(string chatId)
        {
            if (_activeChannels.TryRemove(chatId, out var chatService))
            {
                // The disconnect task is started but not awaited, so this method returns before
                // the channel finishes disconnecting.
                chatService.Disconnect().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// The client service reads this after removing its own channel to decide whether to close
        /// the whole socket.
        /// </summary>
        public bool HasAnyChannel => !_activeChannels.IsEmpty;

        public bool HasChannel(string ofChatId) => _activeChannels.ContainsKey(ofChatId);

        public void DisconnectFromSockets()
        {
            // Channels are cleared first, so getters stop finding them even while the socket is
            // still closing.
            _activeChannels.Clear();
            if (activeSocket != null)
            {
                if (activeSocket.State == ConnectionState.Connecting)
                {
                    _connCancellationSource.Cancel();
                }
                else if (activeSocket.State == ConnectionState.Connected)
                {
                    // Sockets in any other state are only unsubscribed and dropped.
                    activeSocket.Close();
                }

                activeSocket.Error -= ActiveSocketOnError;
                activeSocket = null;
            }
        }

        public IObservable<Unit> GetChatNewMessageArrived(string chatId)
        {
            // Throws KeyNotFoundException when the chat id has not been joined.
            return _activeChannels[chatId].ChatNewMessageArrivedObservable;
        }

        public IObservable<OperatorReadMessageDetails> GetMessageReadObservable(string chatId)
        {
            // Null when the joined channel is not an operator channel.
            return (_activeChannels[chatId] as OperatorChatChannelDataService)?.MessageRead;
        }
    }
}
