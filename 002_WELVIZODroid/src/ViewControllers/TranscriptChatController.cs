/*
 * Shows a dialog that asks for an e-mail address and sends a chat transcript through
 * TranscriptChatViewModel. Show builds the dialog from the same layout used for notes, fills the
 * field from model.Email, writes each edit back to the model, and keeps OK enabled only while
 * CanTranscriptChat is true. OK locks the dialog, shows a spinner and runs TranscriptChat. Cancel,
 * or a later call to Hide, restores AdjustPan and dismisses the dialog. The activity is held
 * weakly, so both methods return early once it has been collected.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.Content;
using Android.Support.V4.View.Animation;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using WELVIZO.ViewModels.Chat;
using WELVIZO.ViewModels.Menu;
using MvvmCross.Plugin.Color.Platforms.Android;
using IOException = System.IO.IOException;
using Object = Java.Lang.Object;
using XamarinBindings.MaterialProgressBar;
using WELVIZO.Resources;

namespace WELVIZO.Droid.ViewControllers
{
    public class TranscriptChatController
    {
        private readonly WeakReference<AppCompatActivity> activityReference;
        public Android.Support.V7.App.AlertDialog TranscriptChatDialog { get; private set; }

        /// <summary>
        /// A fixed English title, not taken from the UserInterface resources.
        /// </summary>
        string Title => "Transcript chat";

        public TranscriptChatController(WeakReference<AppCompatActivity> activityReference)
        {
            this.activityReference = activityReference;
        }

        public void Show(TranscriptChatViewModel model)
        {
            if (!activityReference.TryGetTarget(out var activity))
                return;

            activity.Window.SetSoftInputMode(SoftInput.AdjustNothing);

            var alertDialogBuilder = new Android.Support.V7.App.AlertDialog.Builder(activity);
            var view = LayoutInflater.From(activity)
                .Inflate(Resource.Layout.view_dialog_with_editext_and_progress, null);
            alertDialogBuilder.SetView(view);

            alertDialogBuilder.SetTitle(Title);

            var positiveButton = view.FindViewById<Button>(Resource.Id.buttonPositive);
            var negativeButton = view.FindViewById<Button>(Resource.Id.buttonNegative);
            var emailField = view.FindViewById<EditText>(Resource.Id.editText);
            // The e-mail input type lets the keyboard offer an address layout.
            emailField.InputType = InputTypes.TextVariationEmailAddress;
            emailField.Hint = "enter e-mail address";
            // The field is prefilled before the TextChanged handler is attached, so prefilling
            // does not write back to the model.
            emailField.Text = model.Email;
            var progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBarNoteOperation);

            positiveButton.Text = UserInterface.Button_OK_Caption;
            negativeButton.Text = UserInterface.Cancel;

            // The initial OK state comes from the model, so a valid prefilled address leaves OK
            // enabled straight away.
            positiveButton.Enabled = model.CanTranscriptChat;

            progressBar.IndeterminateDrawable = new IndeterminateProgressDrawable(activity);
            progressBar.IndeterminateDrawable.SetColorFilter(new Color(ContextCompat.GetColor(activity.BaseContext, Resource.Color.yellow)), PorterDuff.Mode.SrcIn);

            emailField.TextChanged += (sender, args) =>
            {
                // The model is updated on every keystroke, so CanTranscriptChat always judges the
                // current text before OK is re-enabled or disabled.
                model.Email = emailField.Text;
                positiveButton.Enabled = model.CanTranscriptChat;
            };

            positiveButton.Click += (sender, args) =>
            {
                activity.Window.SetSoftInputMode(SoftInput.AdjustPan);

                // Fades OK out and the spinner in, and disables the field and Cancel, so the
                // address can't change while the command runs.
                positiveButton.Animate().Alpha(0).SetInterpolator(new FastOutLinearInInterpolator());
                progressBar.Animate().Alpha(1).SetInterpolator(new FastOutLinearInInterpolator());
                emailField.Enabled = false;
                negativeButton.Enabled = false;
                model.TranscriptChat.Execute();
            };

            negativeButton.Click += (sender, args) =>
            {
                activity.Window.SetSoftInputMode(SoftInput.AdjustPan);

                // Dismisses the dialog 100 ms after the soft-input mode is restored. The
                // null-conditional covers a dialog that Hide has already cleared.
                view.PostDelayed(() =>
                {
                    TranscriptChatDialog?.Dismiss();
                    TranscriptChatDialog = null;
                }, 100);
            };

            TranscriptChatDialog = alertDialogBuilder.Create();

            TranscriptChatDialog.Show();
        }

        /// <summary>
        /// Restores AdjustPan, then dismisses and clears the dialog that Show created.
        /// </summary>
        public void Hide(TranscriptChatViewModel model)
        {
            if (!activityReference.TryGetTarget(out var activity))
                return;

            activity.Window.SetSoftInputMode(SoftInput.AdjustPan);

            TranscriptChatDialog.Dismiss();
            TranscriptChatDialog = null;
        }
    }
}
