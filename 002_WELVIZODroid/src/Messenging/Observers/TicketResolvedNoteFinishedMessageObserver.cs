/*
 * Closes the ticket-resolve dialog when the resolved message arrives; the dialog comes from a
 * provider called at that moment.
 */
using System;
using WELVIZO.Messenging.Messages.Tickets;
using WELVIZO.Messenging.Observers.Base;

namespace WELVIZO.Droid.Messenging.Observers
{
    public class TicketResolvedNoteFinishedMessageObserver : MvxMessageObserver<TicketResolvedMessage>
    {
        private readonly Func<Android.Support.V7.App.AlertDialog> _dialogProvider;

        public TicketResolvedNoteFinishedMessageObserver(Func<Android.Support.V7.App.AlertDialog> dialogProvider)
            : base(false)
        {
            _dialogProvider = dialogProvider;
        }

        protected override void OnMessageArrived(TicketResolvedMessage messageToHandle)
        {
            var dialog = _dialogProvider();
            // The message's content is not checked, and a null provider result is skipped.
            dialog?.Dismiss();
        }
    }
}
