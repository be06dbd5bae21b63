/*
 * Reuses the note-dialog handling for callback deletion results: success closes the supplied
 * dialog, and failure re-enables it.
 */
using System;
using WELVIZO.Messenging.Messages.Calls;

namespace WELVIZO.Droid.Messenging.Observers
{
    public class DeleteCallLogNoteFinishedMessageObserver : AddingNoteFinishedMessageObserver<CallbackDeletedMessage>
    {
        public DeleteCallLogNoteFinishedMessageObserver(Func<Android.Support.V7.App.AlertDialog> dialogProvider)
            : base(dialogProvider)
        {
        }
    }
}
