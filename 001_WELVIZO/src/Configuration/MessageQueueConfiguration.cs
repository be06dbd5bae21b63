/*
 * Registers every message type the app passes through MessageQueue, one Init call per type, from a
 * single static Initialize. The generic wrappers ItemPublishedMvxMessage, ItemRemovedMvxMessage
 * and ItemChangedMvxMessage appear once for each payload type they carry, such as tickets,
 * filters, tags, calls and watch requests. Plain message classes cover chat, visitor, call-log and
 * ticket events. Note results also appear as message types.
 */
using WELVIZO.Messenging.Messages.CallLogClosedMessage;
using WELVIZO.Messenging.Messages;
using WELVIZO.Messenging.Messages.Calls;
using WELVIZO.Messenging.Messages.Chat;
using WELVIZO.Messenging.Messages.Notifications;
using WELVIZO.Messenging.Messages.Tickets;
using WELVIZO.Messenging.Messages.Visitor;
using WELVIZO.Model.ServiceObjects;
using WELVIZO.Model.ServiceObjects.CallLogs;
using WELVIZO.Model.ServiceObjects.Chat;
using WELVIZO.Model.ServiceObjects.ResponseResults;
using WELVIZO.Model.ServiceObjects.Tickets;
using WELVIZO.RestApi.Model.Requests;
using static WELVIZO.Services.ServicesLocation;

namespace WELVIZO.Configuration
{
    /// <summary>
    /// Preserve keeps the class from being stripped by the linker, since it may only be reached
    /// through the static Initialize call.
    /// </summary>
    [Preserve]
    public static class MessageQueueConfiguration 
    {
        public static void Initialize()
        {
            MessageQueue.Init<CannedResponseRequestMvxMessage>();
            // Each closed generic, such as ItemPublishedMvxMessage<CreateTicketResponse>, is a
            // separate type, so every payload type needs its own line here.
            MessageQueue.Init<ItemPublishedMvxMessage<CreateTicketResponse>>();
            
            MessageQueue.Init<LongRunningAsyncOperationMvxMessage>();
            
            MessageQueue.Init<VisitorListAutoRefreshStarted>();
            MessageQueue.Init<CallListAutoRefreshStarted>();
            
            // Ticket and TicketDetails are separate payload types, so removal messages for each
            // are registered separately.
            MessageQueue.Init<ItemRemovedMvxMessage<Ticket>>();
            MessageQueue.Init<ItemRemovedMvxMessage<TicketDetails>>();
            
            MessageQueue.Init<AddCallLogNoteResult>();
            MessageQueue.Init<AddTicketNoteResult>();
            
            MessageQueue.Init<ItemPublishedMvxMessage<Filter>>();
            
            MessageQueue.Init<ChatSessionVisitorUpdatedMessage>();
            MessageQueue.Init<ChatOperatorIdChangedMessage>();
            MessageQueue.Init<CallLogClosedMvxMessage>();
            MessageQueue.Init<CallLogUpdatedMvxMessage>();
            MessageQueue.Init<ItemPublishedMvxMessage<SystemTag>>();
            MessageQueue.Init<CallbackDeletedMessage>();
            MessageQueue.Init<CloseShareArticleMessage>();
            MessageQueue.Init<VisitorSelectedMessage>();
            MessageQueue.Init<AgentSelectedMessage>();
            MessageQueue.Init<CallSelectedMessage>();
            MessageQueue.Init<TicketResolvedMessage>();
            // This is the only ItemChangedMvxMessage registered; changes to other payload types
            // are not in this list.
            MessageQueue.Init<ItemChangedMvxMessage<TicketDetails>>();
            MessageQueue.Init<ItemPublishedMvxMessage<VisitorPhoneNumber>>();
            MessageQueue.Init<ItemPublishedMvxMessage<CreateCallResponse>>();
            MessageQueue.Init<ItemPublishedMvxMessage<WatchTicketRequest>>();
        }
    }
}
