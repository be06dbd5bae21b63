/*
 * Declares a chat connection contract: Connect takes a JWT and returns a join result, messages go
 * out as plain text or as an already serialized request, and observables report new arrivals and
 * whether more history exists.
 */
using WELVIZO.Model.Utilities;
using WELVIZO.Model.WebSockets;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DynamicData;
using System.Reactive;

namespace WELVIZO.Services.Chat
{
    public interface IChatMessageService
    {
        string ChatId { get; set; }

        Task<Response<JoinChatResponse>> Connect(string jwtToken);

        /// <summary>
        /// Takes a page of history messages plus a flag saying whether older ones remain.
        /// </summary>
        Response AddHistoryMessages(IEnumerable<ChatMessageChannelResponse> messages, bool hasMoreMessages);

        Task<Response> SendMessage(string message);

        Task<Response> SendMessageRequest(string serializedMessageRequest);

        bool IsConnectedToChannel { get; }

        void Disconnect(bool shouldCompletelyDisconnectFromSockets = false);

        ISourceList<ChatMessageChannelResponse> Messages { get; }

        IObservable<bool> HasMoreMessagesObservable { get; }

        IObservable<Unit> NewMessageArrived { get; }
    }
}
