/*
 * Extends the chat contract for a client channel with an operator id and observables reporting
 * when the chat closes or its operator changes.
 */
using WELVIZO.Model.WebSockets;
using System;

namespace WELVIZO.Services.Chat
{
    public interface IClientChatChannelMessageService : IChatMessageService
    {
        string OperatorId { get; set; }

        IObservable<BusStatusMessageResponse> ChatClosedObservable { get; }

        IObservable<BusMetadata> OperatorChangedObservable { get; }
    }
}
