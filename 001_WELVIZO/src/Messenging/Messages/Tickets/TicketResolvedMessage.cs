/*
 * A messenger message announcing that a ticket was resolved, carrying the resolved ticket's id as
 * a string.
 */
using MvvmCross.Plugin.Messenger;

namespace WELVIZO.Messenging.Messages.Tickets
{
    public class TicketResolvedMessage : MvxMessage
    {
        public TicketResolvedMessage(object sender, string ticketId) : base(sender)
        {
            TicketId = ticketId;
        }

        public string TicketId { get; }
    }
}
