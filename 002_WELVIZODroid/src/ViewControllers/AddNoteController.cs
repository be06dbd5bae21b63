/*
 * Shows a modal dialog in which the user types a note and sends it through an AddNoteViewModel.
 * The controller holds the activity only weakly, so if the activity has been collected, no dialog
 * appears. While the dialog is open, the window's soft-input mode is AdjustNothing, and either
 * button sets it back to AdjustPan. OK hands the text to the view model and runs its send command,
 * leaving the dialog open with a spinner. Cancel dismisses the dialog after a short delay.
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
using WELVIZO.Droid.ViewModels;
using WELVIZO.ViewModels.Base.Note;
using WELVIZO.ViewModels.Menu;
using MvvmCross.Plugin.Color.Platforms.Android;
using IOException = System.IO.IOException;
using Object = Java.Lang.Object;
using XamarinBindings.MaterialProgressBar;
using WELVIZO.Model.Navigation;
using WELVIZO.Resources;

namespace WELVIZO.Droid.ViewControllers
{
    public class AddNoteController
    {
        /// <summary>
        /// A weak reference lets the activity be collected even while this controller is still
        /// referenced.
        /// </summary>
        private readonly WeakReference<AppCompatActivity> activityReference;
        /// <summary>
        /// Holds the dialog currently shown. Cancel clears it, but the OK path leaves it set.
        /// </summary>
        public Android.Support.V7.App.AlertDialog AddNoteDialog { get; private set; }
        public string Title { get; set; }

        public AddNoteController(WeakReference<AppCompatActivity> activityReference, string title)
        {
            this.activityReference = activityReference;
            Title = title;
        }

        public void HandleAddNoteRequest(AddNoteViewModel<IdNavigationData> model)
        {
            if(!activityReference.TryGetTarget(out var activity))
                return;

            // AdjustNothing keeps the activity layout from panning or resizing when the keyboard
            // opens under the dialog.
            activity.Window.SetSoftInputMode(SoftInput.AdjustNothing);

            var alertDialogBuilder = new Android.Support.V7.App.AlertDialog.Builder(activity);
            var view = LayoutInflater.From(activity)
                .Inflate(Resource.Layout.view_dialog_with_editext_and_progress, null);
            alertDialogBuilder.SetView(view);

            alertDialogBuilder.SetTitle(Title);

            var positiveButton = view.FindViewById<Button>(Resource.Id.buttonPositive);
            var negativeButton = view.FindViewById<Button>(Resource.Id.buttonNegative);
            var noteField = view.FindViewById<EditText>(Resource.Id.editText);
            var progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBarNoteOperation);

            positiveButton.Text = UserInterface.Button_OK_Caption;
            negativeButton.Text = UserInterface.Cancel;

            // OK starts disabled. The TextChanged handler below enables it only when the text has
            // a non-whitespace character, so "   " keeps it disabled and " a" enables it.
            positiveButton.Enabled = false;

            progressBar.IndeterminateDrawable = new IndeterminateProgressDrawable(activity);
            progressBar.IndeterminateDrawable.SetColorFilter(new Color(ContextCompat.GetColor(activity.BaseContext, Resource.Color.yellow)), PorterDuff.Mode.SrcIn);
            
            noteField.TextChanged += (sender, args) =>
            {
                positiveButton.Enabled = !string.IsNullOrWhiteSpace(noteField.Text);
            };

            positiveButton.Click += (sender, args) =>
            {
                activity.Window.SetSoftInputMode(SoftInput.AdjustPan);

                // Fades OK out and the spinner in, and locks the field and Cancel, so the note
                // can't change and the dialog can't be cancelled while the command runs.
                positiveButton.Animate().Alpha(0).SetInterpolator(new FastOutLinearInInterpolator());
                progressBar.Animate().Alpha(1).SetInterpolator(new FastOutLinearInInterpolator());
                noteField.Enabled = false;
                negativeButton.Enabled = false;
                // The text is copied into the model before Execute, so the send command sees the
                // current note.
                model.Note = noteField.Text;
                model.SendNoteCommand.Execute();
            };

            negativeButton.Click += (sender, args) =>
            {
                activity.Window.SetSoftInputMode(SoftInput.AdjustPan);

                // Dismisses 100 ms after the soft-input mode is restored. The null-conditional
                // covers a dialog that has already been cleared.
                view.PostDelayed(() =>
                {
                    AddNoteDialog?.Dismiss();
                    AddNoteDialog = null;
                }, 100);
            };

            AddNoteDialog = alertDialogBuilder.Create();

            AddNoteDialog.Show();
        }
    }
}
