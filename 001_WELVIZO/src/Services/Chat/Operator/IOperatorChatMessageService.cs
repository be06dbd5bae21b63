/*
 * Extends the chat contract for operators with current and target operator agent data and an
 * observable of message-read details.
 */
using WELVIZO.Model.ServiceObjects.Chat;
using WELVIZO.Model.ServiceObjects.People;
using System;

namespace WELVIZO.Services.Chat.Operator
{
    public interface IOperatorChatMessageService : IChatMessageService
    {
        Agent CurrentOperatorData { get; set; }

        Agent TargetOperatorData { get; set; }

        IObservable<OperatorReadMessageDetails> MessageRead { get; }
    }
}
