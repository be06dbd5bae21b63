/*
 * Shows one call log entry on a portrait screen bound to CallLogDetailsViewModel. The screen has a
 * header with a colored status line and removable tag chips, expandable groups, a footer delete
 * button, a toolbar menu and a save bar that slides in and out. OnCreateView hooks recycler bind
 * events, applies MvvmCross bindings, adds a keyboard listener and sets up the tutorial views
 * after a delay. The bindings then push Tags and CanSaveChanges into this activity, whose setters
 * redraw the chips and animate the save bar. ShowAddNote builds the note dialog and keeps it in a
 * field that the message observers and the keyboard listener read when they run.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Support.Design.Chip;
using Android.Support.V4.Content;
using Android.Support.V4.View.Animation;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using WELVIZO.Droid.Activities.Base;
using WELVIZO.Droid.Common.Extensions;
using WELVIZO.Droid.Extensions;
using WELVIZO.Droid.Extensions.ActionWrappers;
using WELVIZO.Droid.Messenging.Observers;
using WELVIZO.Droid.ViewControllers.Tutorial;
using WELVIZO.Messenging.Messages.Calls;
using WELVIZO.Messenging.Observers;
using WELVIZO.Messenging.Observers.Base;
using WELVIZO.Model.ServiceObjects.CallLogs;
using WELVIZO.Model.ServiceObjects.ResponseResults;
using WELVIZO.ValueConverters;
using WELVIZO.ValueConverters.CallLogsRelated;
using WELVIZO.ViewModels.Base.Note;
using WELVIZO.ViewModels.CallLogs;
using MvvmCross.AdvancedRecyclerView;
using MvvmCross.AdvancedRecyclerView.Utils;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView.Model;
using AlertDialog = Android.Support.V7.App.AlertDialog;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace WELVIZO.Droid.Activities
{
    [Register("com.melnetra.welvizo.activities.CallLogDetailsActivity")]
    [Activity(
        WindowSoftInputMode = SoftInput.AdjustResize,
        Theme = "@style/mainActivityTheme",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class CallLogDetailsActivity : BaseApplicationMvxActivity<CallLogDetailsViewModel, CallLogDetailsResponse>, IElementWithAddNote
    {
        /// <summary>
        /// Its resolve, assign and tutorial flags are bound to the view model, and its target views
        /// are set only after the delayed lookup at the end of OnCreateView.
        /// </summary>
        private CallbackTutorialController _callbackTutorialController;
        /// <summary>
        /// Stays null until the recycler header is first bound. It captures that header holder so
        /// that SetTags can find the chip group again when tags change later.
        /// </summary>
        private Func<ChipGroup> chipGroupProvider;
        /// <summary>
        /// The note dialog currently open. Cancel sets it back to null, and the keyboard listener
        /// and note observers check it lazily.
        /// </summary>
        private AlertDialog _addNoteDialog;
        private ObservableCollection<SystemTag> _tags;
        /// <summary>
        /// Taken from the inflated menu so the CanSaveChanges setter can show and enable the reset
        /// action together with the save bar.
        /// </summary>
        private IMenuItem resetActionMenuItem;
        private bool _canSaveChanges;
        private View saveChangesLayout, saveChangesProgress;

        public CallLogDetailsActivity()
        {
        }

        /// <summary>
        /// JNI handle constructor, which the Xamarin runtime uses to wrap an Android activity
        /// instance that already exists.
        /// </summary>
        public CallLogDetailsActivity(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership)
        {
        }

        public override int LayoutId => Resource.Layout.CallLogDetails;

        protected override void OnCreateView(Android.OS.Bundle bundle)
        {
            base.OnCreateView(bundle);

            this.SetStatusBarMargins(Resource.Id.main_content);

            saveChangesLayout = FindViewById(Resource.Id.saveLayout);
            saveChangesProgress = FindViewById(Resource.Id.progressLayout);

            var saveButton = FindViewById<Button>(Resource.Id.saveBut);

            // The casts assume the layout declares an advanced recycler with an expandable adapter
            // and an accordion group controller. A different adapter or controller type throws
            // here.
            var recyclerView = (MvxAdvancedRecyclerView)FindViewById<RecyclerView>(Resource.Id.mainRecyclerView);
            var recyclerAdapter = (MvvmCross.AdvancedRecyclerView.Adapters.Expandable.MvxExpandableItemAdapter)recyclerView.AdvancedRecyclerViewAdapter;
            var accordionGroupController = (AccordionMvxGroupExpandController)recyclerAdapter.GroupExpandController;

            _callbackTutorialController = new CallbackTutorialController(this);

            // One converter pair is created per screen and reused on every header rebind.
            var statusToTextValueConverter = new CallLogStatusToTextValueConverter();
            var statusToColorValueConverter = new CallLogStatusToColorValueConverter();

            // Each time the header is bound, the status line is rebuilt from the current call log.
            // The status text is wrapped in a font tag in the status color, and the operator name
            // is appended when present.
            recyclerView.MvxHeaderViewHolderBound += (args) =>
            {
                var statusFormattedValue = statusToTextValueConverter.Convert(ViewModel.CallLog.Status, null, null, null) as string;
                var color = (Color)statusToColorValueConverter.Convert(ViewModel.CallLog.Status, null, null, null);

                // Builds an HTML colour from the RGB channels and drops alpha. For example, R=255,
                // G=0, B=128 gives "#FF0080".
                string statusHtmlColor = $"#{color.R.ToString("X2")}{color.G.ToString("X2")}{color.B.ToString("X2")}";

                string fontColorTag = $"<font color=\"{statusHtmlColor}\">";
                var formattedHtmlValue = $"{fontColorTag}{statusFormattedValue}</font>";

                if (!string.IsNullOrEmpty(ViewModel.CallLog.AssignedOperatorName))
                {
                    formattedHtmlValue += $" - {ViewModel.CallLog.AssignedOperatorName}";
                }

                ISpanned htmlText = null;
                // The helper switches on SDK level N between the one-argument and the mode-taking
                // FromHtml overloads. Both branches parse the same markup.
                AndroidExtensions.OnSdk(Android.OS.BuildVersionCodes.N, () =>
                {
                    htmlText = Html.FromHtml(formattedHtmlValue);
                }, () =>
                {
                    htmlText = Html.FromHtml(formattedHtmlValue, FromHtmlOptions.ModeLegacy);
                });

                args.Holder.ItemView.FindViewById<TextView>(Resource.Id.statusTv).TextFormatted = htmlText;

                // A fresh provider is captured on each bind so that it points at the holder bound
                // most recently.
                chipGroupProvider = () => args.Holder.ItemView.FindViewById<ChipGroup>(Resource.Id.chipGroup);
                SetTags();

                var editTagsView = args.Holder.ItemView.FindViewById<Chip>(Resource.Id.editTagsBtn);
                editTagsView.SetOnClickListener(new ViewClickActionWrapper(() =>
                {
                    ViewModel.AddTag.Execute();
                }));
            };

            recyclerView.MvxFooterViewHolderBound += args =>
            {
                args.Holder.ItemView.FindViewById(Resource.Id.deleteButton).Visibility = ViewModel.CanDeleteCall ? ViewStates.Visible : ViewStates.Gone;
            };

            // Every group row reports its height to the accordion controller. Post defers the read
            // until after layout, when Height holds the measured value rather than zero.
            recyclerAdapter.GroupItemBound += args =>
            {
                args.ViewHolder.ItemView.Post(() =>
                {
                    accordionGroupController.ItemHeight = args.ViewHolder.ItemView.Height;
                });
                var expandIcon = args.ViewHolder.ItemView.FindViewById<View>(Resource.Id.expandIcon);

                // The icon is rotated only when the holder has the highest bit of its flags set.
                // Bit 4 then chooses between 180 and 0 degrees.
                if (expandIcon == null || (args.ViewHolder.ExpandStateFlags & int.MinValue) == 0)
                    return;

                if ((args.ViewHolder.ExpandStateFlags & 4) != 0)
                {
                    expandIcon.Animate().Rotation(180).SetDuration(120).Start();
                }
                else
                {
                    expandIcon.Animate().Rotation(0).SetDuration(120).Start();
                }
            };

            var bindingSet = this.CreateBindingSet<CallLogDetailsActivity, CallLogDetailsViewModel>();

            this.SetupToolbar("", Resource.Id.toolbar, true);

            var toolbarView = FindViewById<Toolbar>(Resource.Id.toolbar);
            var titleView = FindViewById<TextView>(Resource.Id.titleTv);

            // The check is on the toolbar, but it is titleView that gets bound.
            if (toolbarView != null)
            {
                bindingSet.Bind(titleView)
                          .For(x => x.Text)
                          .To(x => x.Title);
            }

            bindingSet.Bind(_callbackTutorialController)
                      .For(x => x.IsResolveEnabled)
                      .To(x => x.IsResolveEnabled);

            bindingSet.Bind(_callbackTutorialController)
                      .For(x => x.IsAssignEnabled)
                      .To(x => x.IsAssignReassignEnabled);

            // All tutorials are switched off once the call log is closed, because the negated
            // IsClosed flows into IsAnyTutorialEnabled.
            bindingSet.Bind(_callbackTutorialController)
                      .For(x => x.IsAnyTutorialEnabled)
                      .To(x => x.IsClosed)
                      .WithConversion(new NegatedBooleanValueConverter());

            bindingSet.Bind(this)
                      .For(x => x.Tags)
                      .To(x => x.Tags);

            bindingSet.Bind(saveButton)
                      .To(x => x.SaveTagsChanges);

            bindingSet.Bind(this)
                      .For(x => x.CanSaveChanges)
                      .To(x => x.CanSaveChanges);

            bindingSet.Apply();

            // The first callback shifts an open note dialog 280 pixels up and the second puts it
            // back at centre. The dialog itself uses AdjustNothing, so this offset is what keeps
            // it clear of the keyboard.
            this.SetKeyboardVisibilityListener(() =>
            {
                if (_addNoteDialog != null)
                {
                    var attributes = _addNoteDialog.Window.Attributes;
                    attributes.Gravity = GravityFlags.Center;
                    attributes.Y = -280;
                    _addNoteDialog.Window.Attributes = attributes;
                }
            }, () =>
            {
                if (_addNoteDialog != null)
                {
                    var attributes = _addNoteDialog.Window.Attributes;
                    attributes.Gravity = GravityFlags.Center;
                    attributes.Y = 0;
                    _addNoteDialog.Window.Attributes = attributes;
                }
            });

            // These views sit inside recycler items, so the lookup waits 150 ms for the items to
            // be laid out before the tutorial targets are set and shown.
            recyclerView.PostDelayed(() =>
            {
                _callbackTutorialController.ResolveView = this.FindViewById(Resource.Id.resolveTitle);
                _callbackTutorialController.AssignView = this.FindViewById(Resource.Id.status);
                _callbackTutorialController.AddNoteView = this.FindViewById(Resource.Id.addNoteBtn);
                _callbackTutorialController?.ShowTutorialIfRequired();
            }, 150);

            // The bar starts invisible because its height is not yet measured. It is pushed below
            // its own height after 125 ms, and the CanSaveChanges setter makes it visible again
            // before it slides.
            saveChangesLayout.Alpha = 0f;

            saveChangesLayout.PostDelayed(() =>
            {
                saveChangesLayout.TranslationY = saveChangesLayout.MeasuredHeight;
            }, 125);
        }

        /// <summary>
        /// Set through the binding. When a new collection arrives, the handler is moved from the
        /// old collection to the new one, so changes to the old collection no longer redraw the
        /// chips. The chips are then redrawn at once.
        /// </summary>
        public ObservableCollection<SystemTag> Tags
        {
            get => _tags;
            set
            {
                if (_tags != value)
                {
                    if (_tags != null)
                    {
                        _tags.CollectionChanged -= TagsOnCollectionChanged;
                    }

                    _tags = value;
                    _tags.CollectionChanged += TagsOnCollectionChanged;
                    SetTags();
                }
            }
        }

        private void TagsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SetTags();
        }

        /// <summary>
        /// Does nothing until the header has been bound and tags exist. After that, every change
        /// rebuilds the tag chips from scratch.
        /// </summary>
        private void SetTags()
        {
            var chipGroup = chipGroupProvider?.Invoke();
            if (chipGroup != null && Tags != null)
            {
                var htmlToColorConverter = new HexToColorValueConverter();

                var childCount = chipGroup.ChildCount;
                // Removes every child except the last one, so the final view in the group stays
                // put while the tag chips are recreated.
                chipGroup.RemoveViews(0, childCount - 1);

                // Inserting at index 0 while walking the tags in reverse keeps the original order
                // ahead of the kept child. For example, tags A, B, C are added as C, then B, then
                // A, which gives A, B, C followed by the kept view.
                foreach (var tag in Tags.Reverse())
                {
                    var color = htmlToColorConverter.Convert(tag.HexColor, null, null, null);

                    var chip = new Chip(chipGroup.Context)
                    {
                        CloseIconVisible = true,
                        Text = tag.Tag,
                    };

                    chip.ChipBackgroundColor = Android.Content.Res.ColorStateList.ValueOf((Android.Graphics.Color)color);
                    chip.CloseIconTint = Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.White);
                    chip.SetTextColor(Color.White);
                    chip.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);


                    // The close icon sends the tag's text, not the object, to the remove command.
                    chip.SetOnCloseIconClickListener(new ViewClickActionWrapper(() =>
                    {
                        ViewModel.RemoveTag.Execute(tag.Tag);
                    }));

                    chipGroup.AddView(chip, 0);
                }
            }
        }

        /// <summary>
        /// Set through the binding. A change shows or hides the reset menu item and slides the save
        /// bar: to 0 when true, or down by its measured height when false. The work runs only when
        /// the value actually changes.
        /// </summary>
        public bool CanSaveChanges
        {
            get => _canSaveChanges;
            set
            {
                if (_canSaveChanges != value)
                {
                    _canSaveChanges = value;

                    resetActionMenuItem.SetVisible(value);
                    resetActionMenuItem.SetEnabled(value);

                    saveChangesLayout.Alpha = 1f;
                    // The translation is computed inside Post so MeasuredHeight is read after the
                    // bar has been laid out.
                    saveChangesLayout.Post(() =>
                    {
                        var animationTranslationY = value ? 0 : saveChangesLayout.MeasuredHeight;

                        saveChangesLayout.Animate().TranslationY(animationTranslationY)
                            .SetInterpolator(new AccelerateDecelerateInterpolator())
                            .SetDuration(275)
                            .Start();
                    });
                }
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // The toolbar's up arrow closes the screen. The call and reset items forward to
                // view model commands.
                case global::Android.Resource.Id.Home:
                    {
                        this.Finish();
                        return true;
                    }
                case Resource.Id.actionCall:
                    {
                        ViewModel.Call.Execute();
                        return true;
                    }
                case Resource.Id.actionResetChanges:
                    {
                        ViewModel.ResetChanges.Execute();
                        return true;
                    }
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // The base result is kept and returned after the screen's own menu is inflated. The
            // reset item is stored for CanSaveChanges.
            var result = base.OnCreateOptionsMenu(menu);
            MenuInflater.Inflate(Resource.Menu.CallLogDetailActivityMenu, menu);

            resetActionMenuItem = menu.FindItem(Resource.Id.actionResetChanges);

            return result;
        }

        /// <summary>
        /// Yields the base observers first, then the observers for this screen. The dialog and
        /// layout lambdas are read when a message arrives, so each observer sees whatever dialog or
        /// view exists at that moment.
        /// </summary>
        protected override IEnumerable<IMvxMessageObserver> GetMessageObservers()
        {
            foreach(var observer in base.GetMessageObservers())
            {
                yield return observer;
            }

            yield return new AddingCallLogNoteFinishedMessageObserver(() => _addNoteDialog);
            yield return new DeleteCallLogNoteFinishedMessageObserver(() => _addNoteDialog);
            yield return new InvokeActionMessageObserver<RequestCallLogTutorialMessage>((msg) =>
            {
                _callbackTutorialController?.ShowTutorialIfRequired();
            });
            // Swaps the save bar for its progress view during long operations on the same screen.
            yield return new ReplaceViewOnLongOperationMessageObserver(() => saveChangesProgress, () => saveChangesLayout, true);
        }

        /// <summary>
        /// The dialog title comes from the runtime type of the model: resolve, delete, or the
        /// default add-note title.
        /// </summary>
        public void ShowAddNote(AddNoteViewModel<Model.Navigation.IdNavigationData> model)
        {
            var builder = new AlertDialog.Builder(this);
            var content = LayoutInflater.From(this).Inflate(Resource.Layout.note_dialog, null);
            builder.SetView(content);

            if(model is ResolveCallLogViewModel)
            {
                builder.SetTitle("Resolve call");
            }
            else if(model is DeleteCallLogNoteViewModel)
            {
                builder.SetTitle("Delete call");
            }
            else
            {
                builder.SetTitle(WELVIZO.Resources.UserInterface.AddCallLogNote_Title);
            }

            var positiveButton = content.FindViewById<Button>(Resource.Id.okButton);
            var negativeButton = content.FindViewById<Button>(Resource.Id.cancelButton);
            var noteField = content.FindViewById<EditText>(Resource.Id.noteField);
            var progressBar = content.FindViewById<ProgressBar>(Resource.Id.progress);

            positiveButton.Text = WELVIZO.Resources.UserInterface.Button_OK_Caption;
            negativeButton.Text = WELVIZO.Resources.UserInterface.Cancel;
            // OK stays disabled until the note contains some non-whitespace text, and this is
            // checked again on every edit.
            positiveButton.Enabled = false;

            progressBar.IndeterminateDrawable = new XamarinBindings.MaterialProgressBar.IndeterminateProgressDrawable(this);
            progressBar.IndeterminateDrawable.SetColorFilter(new Color(ContextCompat.GetColor(BaseContext, Resource.Color.primaryColor)), PorterDuff.Mode.SrcIn);

            noteField.TextChanged += (sender, args) =>
            {
                positiveButton.Enabled = !string.IsNullOrWhiteSpace(noteField.Text);
            };

            // Fades OK out, fades the progress spinner in and locks the field and Cancel, then
            // sends the note. The dialog stays open until something else closes it, such as the
            // note-finished observers that receive this dialog.
            positiveButton.Click += (sender, args) =>
            {
                positiveButton.Animate().Alpha(0f).SetInterpolator(new FastOutLinearInInterpolator());
                progressBar.Animate().Alpha(1f).SetInterpolator(new FastOutLinearInInterpolator());

                noteField.Enabled = false;
                negativeButton.Enabled = false;

                model.Note = noteField.Text;
                model.SendNoteCommand.Execute();
            };

            negativeButton.Click += (sender, args) =>
            {
                _addNoteDialog.Dismiss();
                _addNoteDialog = null;
            };

            var dialog = builder.Create();
            // AdjustNothing stops the window from resizing for the keyboard. The activity's
            // keyboard listener moves the dialog instead.
            dialog.Window.SetSoftInputMode(SoftInput.AdjustNothing);

            // Stored before Show so the observers and the keyboard listener can reach this dialog
            // while it is on screen.
            _addNoteDialog = dialog;

            dialog.Show();
        }
    }
}
