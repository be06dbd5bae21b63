/*
 * Binds the shared note-dialog handling to the call-log note result message, using the supplied
 * provider to fetch the dialog to close or re-enable.
 */
using System;
using Android.App;
using WELVIZO.Messenging.Messages;
using WELVIZO.Messenging.Observers.Base;

namespace WELVIZO.Droid.Messenging.Observers
{
    public class AddingCallLogNoteFinishedMessageObserver : AddingNoteFinishedMessageObserver<AddCallLogNoteResult>
    {
        public AddingCallLogNoteFinishedMessageObserver(Func<Android.Support.V7.App.AlertDialog> dialogProvider)
            : base(dialogProvider)
        {
        }
    }
}
