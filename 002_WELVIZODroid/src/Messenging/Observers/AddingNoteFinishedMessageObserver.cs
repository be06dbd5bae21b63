/*
 * Reacts to the end of a note save. The dialog is fetched from a provider when the result message
 * arrives, closed on success, and on failure put back into an editable state so the user can try
 * again.
 */
using System;
using Android.Support.V4.View.Animation;
using Android.Support.V7.App;
using Android.Widget;
using WELVIZO.Messenging.Messages;
using WELVIZO.Messenging.Observers.Base;

namespace WELVIZO.Droid.Messenging.Observers
{
    public class AddingNoteFinishedMessageObserver<TMessage> : MvxMessageObserver<TMessage> where TMessage : AddNoteResult
    {
        private readonly Func<AlertDialog> _dialogProvider;

        public AddingNoteFinishedMessageObserver(Func<AlertDialog> dialogProvider)
            : base(false)
        {
            _dialogProvider = dialogProvider;
        }

        protected override void OnMessageArrived(TMessage messageToHandle)
        {
            var dialog = _dialogProvider();
            // A null dialog means there is nothing to update, and the message is ignored.
            if (dialog != null)
            {
                if (messageToHandle.IsSuccess)
                {
                    dialog.Dismiss();
                }
                else
                {
                    // The ticket note dialog (AlertDialog_AddNote) and the call-log one
                    // (note_dialog) name their buttons and progress differently.
                    var saveButton = dialog.FindViewById<Button>(Resource.Id.positiveButton) ?? dialog.FindViewById<Button>(Resource.Id.okButton);
                    var cancelButton = dialog.FindViewById<Button>(Resource.Id.negativeButton) ?? dialog.FindViewById<Button>(Resource.Id.cancelButton);
                    var editNoteLayout = dialog.FindViewById<EditText>(Resource.Id.noteField);
                    var progressLayout = dialog.FindViewById<ProgressBar>(Resource.Id.progressBar) ?? dialog.FindViewById<ProgressBar>(Resource.Id.progress);
                    // Fades the save button back in and the progress indicator out, then
                    // re-enables the field and the cancel button, undoing the saving state; each
                    // lookup above must find a view, or these calls throw.
                    saveButton.Animate().Alpha(1).SetInterpolator(new FastOutLinearInInterpolator());
                    progressLayout.Animate().Alpha(0).SetInterpolator(new FastOutLinearInInterpolator());
                    editNoteLayout.Enabled = true;
                    cancelButton.Enabled = true;
                }
            }
        }
    }
}
