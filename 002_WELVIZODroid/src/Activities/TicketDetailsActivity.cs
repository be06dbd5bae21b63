/*
 * Shows one ticket's details in an expandable recycler list and keeps its header, footer and
 * toolbar in step with the bound view model. The header shows the coloured status text and a chip
 * group rebuilt from the bound tag collection; the footer shows a resolve button. A slide-in bar
 * and a reset menu item appear while there are unsaved tag changes. Notes are entered in a dialog;
 * the message observers and keyboard callbacks reach that dialog through the _addNoteDialog field,
 * which is set when it opens and cleared on cancel.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Linq;
using Android.Animation;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.Design.Chip;
using Android.Support.V4.Content;
using Android.Support.V4.View.Animation;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using MvvmCross.AdvancedRecyclerView;
using MvvmCross.AdvancedRecyclerView.Data.EventArguments;
using MvvmCross.AdvancedRecyclerView.Utils;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Converters;
using WELVIZO.Droid.Activities.Base;
using WELVIZO.Droid.Common.Extensions;
using WELVIZO.Droid.Extensions;
using WELVIZO.Droid.Extensions.ActionWrappers;
using WELVIZO.Droid.Messenging.Observers;
using WELVIZO.Messenging.Observers.Base;
using WELVIZO.Model.Navigation;
using WELVIZO.Model.ServiceObjects.CallLogs;
using WELVIZO.RestApi;
using WELVIZO.Resources;
using WELVIZO.ValueConverters;
using WELVIZO.ValueConverters.TicketsRelated;
using WELVIZO.ValueConverters.VisitorsRelated;
using WELVIZO.ViewModels.Base.Note;
using WELVIZO.ViewModels.Tickets;
using MvvmCross.AdvancedRecyclerView.Adapters.Expandable;
using XamarinBindings.MaterialProgressBar;
using AlertDialog = Android.Support.V7.App.AlertDialog;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace WELVIZO.Droid.Activities
{
    [Activity
        (
        WindowSoftInputMode = SoftInput.AdjustResize,
        Theme = "@style/mainActivityTheme",
        ScreenOrientation = ScreenOrientation.Portrait
    )]
    public class TicketDetailsActivity
        : BaseApplicationMvxActivity<TicketDetailsViewModel, TicketDetailsNavigationData>, IElementWithAddNote
    {
        public override int LayoutId => Resource.Layout.Activity_TicketDetails;

        protected override void OnCreateView(Bundle bundle)
        {
            base.OnCreateView(bundle);
            SetStatusBarMargins(Resource.Id.saveChangesLayout);
            saveChangesLayout = FindViewById(Resource.Id.saveChangesLayout);
            saveChangesProgress = FindViewById(Resource.Id.saveChangesProgress);

            var saveChangesButton = FindViewById<Button>(Resource.Id.saveChangesButton);
            // The recycler, its adapter and the accordion controller are cast from the layout's
            // view; the handlers below attach to them before binding is applied.
            var recyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView) as MvxAdvancedRecyclerView;
            var adapter = recyclerView.AdvancedRecyclerViewAdapter as MvxExpandableItemAdapter;
            var accordionGroupController = adapter.GroupExpandController as AccordionMvxGroupExpandController;
            var statusToTextValueConverter = new TicketStatusToTextValueConverter();
            var statusToColorValueConverter = new TicketStatusToColorValueConverter();

            // Runs on each header bind, so status, operator name and tags are redrawn from the
            // current ticket whenever the header is rebound.
            recyclerView.MvxHeaderViewHolderBound += args =>
            {
                var statusAsString = (statusToTextValueConverter.Convert(ViewModel.Ticket.TicketStatus, null, null, null) as string);
                var colorAsAndroidColor = (Android.Graphics.Color)statusToColorValueConverter.Convert(ViewModel.Ticket.TicketStatus, null, null, null);
                // Drops alpha and writes two hex digits per channel: R=255, G=128, B=0 gives
                // "#FF8000".
                var colorAsHex = $"#{colorAsAndroidColor.R:X2}{colorAsAndroidColor.G:X2}{colorAsAndroidColor.B:X2}";
                var openColorTag = $"<font color=\"{colorAsHex}\">";
                var formattedHtmlValue = $"{openColorTag}{statusAsString}</font>";

                if (!String.IsNullOrEmpty(ViewModel.Ticket.OperatorName))
                {
                    formattedHtmlValue = $"{formattedHtmlValue} - {ViewModel.Ticket.OperatorName}";
                }

                ISpanned htmlText = null;

                // Html.FromHtml is called through one of two overloads chosen by SDK level; the
                // overload taking FromHtmlOptions exists only from Android N.
                AndroidExtensions.OnSdk(BuildVersionCodes.N,
                    () => htmlText = Html.FromHtml(formattedHtmlValue),
                    () => htmlText = Html.FromHtml(formattedHtmlValue, FromHtmlOptions.ModeLegacy));

                args.Holder.ItemView.FindViewById<TextView>(Resource.Id.statusName).TextFormatted = htmlText;
                // Stores a lookup into this header holder rather than the chip group itself, so
                // SetTags always finds the group in the holder last bound; until the header is
                // first bound, SetTags does nothing.
                chipGroupProvider = () => args.Holder.ItemView.FindViewById<ChipGroup>(Resource.Id.chipGroup);
                // Tags may have been bound before the header existed, so the chips are built here
                // as well as in the Tags setter.
                SetTags();

                args.Holder.ItemView.FindViewById<Chip>(Resource.Id.addTagChip).SetOnClickListener(new ViewClickActionWrapper(() =>
                {
                    ViewModel.AddTag.Execute();
                }));
            };

            recyclerView.MvxFooterViewHolderBound += args =>
            {
                // Checked on every footer bind, so the resolve button follows CanAcknowledgeTicket
                // as of the latest bind.
                args.Holder.ItemView.FindViewById(Resource.Id.resolveTicketButton).Visibility = ViewModel.CanAcknowledgeTicket
                    ? ViewStates.Visible
                    : ViewStates.Gone;
            };

            adapter.GroupItemBound += args =>
            {
                // Posted so the height is read after layout; before that, Height would still be
                // zero.
                args.ViewHolder.ItemView.Post(() => accordionGroupController.ItemHeight = args.ViewHolder.ItemView.Height);
                var arrowView = args.ViewHolder.ItemView.FindViewById<View>(Resource.Id.arrowView);

                // Rotates the arrow only when the bit in ExpandStateChangedFlag is set; a plain
                // rebind leaves the arrow where it is.
                if (arrowView == null || (args.ViewHolder.ExpandStateFlags & ExpandStateChangedFlag) == 0)
                {
                    return;
                }

                if ((args.ViewHolder.ExpandStateFlags & ExpandStateExpandedFlag) != 0)
                {                    
                    // 180 degrees flips the arrow for an expanded group; 0 restores it when
                    // collapsed, each over 120 ms.
                    arrowView.Animate().Rotation(180).SetDuration(120).Start();
                }
                else
                {
                    arrowView.Animate().Rotation(0).SetDuration(120).Start();
                }
            };
        

            var bindingSet = this.CreateBindingSet<TicketDetailsActivity, TicketDetailsViewModel>();
            this.SetupToolbar("", Resource.Id.toolbar, true);
            var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);

            if (toolbar != null)
            {
                var toolbarTitle = FindViewById<TextView>(Resource.Id.toolbarTitle);

                bindingSet.Bind(toolbarTitle).For(x => x.Text).To(x => x.Title);
            }

            // Tags, CanSaveChanges and CanDeleteTicket are bound to this activity's own
            // properties, whose setters update the chips, the save bar and the menu items.
            bindingSet.Bind(this).For(x => x.Tags).To(x => x.Tags);
            bindingSet.Bind(saveChangesButton).To(x => x.SaveTagsChanges);
            bindingSet.Bind(this).For(x => x.CanSaveChanges).To(x => x.CanSaveChanges);
            bindingSet.Bind(this).For(x => x.CanDeleteTicket).To(x => x.CanDeleteTicket);

            // Apply must come after all Bind calls; bindings described after it would not take
            // effect.
            bindingSet.Apply();
            // The dialog window uses AdjustNothing, so it does not move itself for the keyboard;
            // these two callbacks move it instead, one raising it by 280 pixels from centre and
            // the other putting it back at centre. When no dialog is open they do nothing.
            this.SetKeyboardVisibilityListener
            (
                    () =>
                    {
                        if (_addNoteDialog != null)
                        {
                            var windowParams = _addNoteDialog.Window.Attributes;
                            windowParams.Gravity = GravityFlags.CenterHorizontal | GravityFlags.CenterVertical;
                            windowParams.Y = -280;
                            _addNoteDialog.Window.Attributes = windowParams;
                        }
                    },
                    () =>
                    {
                        if (_addNoteDialog != null)
                        {
                            var windowParams = _addNoteDialog.Window.Attributes;
                            windowParams.Gravity = GravityFlags.CenterHorizontal | GravityFlags.CenterVertical;
                            windowParams.Y = 0;
                            _addNoteDialog.Window.Attributes = windowParams;
                        }
                    }
            );

            // The bar starts transparent and, after 125 ms when it has been measured, is pushed
            // down by its own height so it sits off-screen until CanSaveChanges first changes.
            saveChangesLayout.Alpha = 0;
            saveChangesLayout.PostDelayed(() => saveChangesLayout.TranslationY = saveChangesLayout.MeasuredHeight, 125);
        }

        public ObservableCollection<SystemTag> Tags
        {
            get { return _tags; }
            set
            {
                // Assigning the same collection again does nothing; a new one has the handler
                // moved from the old collection, so a replaced list no longer redraws the chips.
                if (_tags != value)
                {
                    if (_tags != null)
                    {
                        _tags.CollectionChanged -= TagsOnCollectionChanged;
                    }

                    _tags = value;

                    if (_tags != null)
                    {
                        _tags.CollectionChanged += TagsOnCollectionChanged;
                    }

                    SetTags();
                }
            }
        }

        private void TagsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SetTags();
        }

        /// <summary>
        /// Rebuilds the tag chips from scratch on each call rather than diffing against the chips
        /// already shown.
        /// </summary>
        private void SetTags()
        {
            var chipGroup = chipGroupProvider?.Invoke();

            if (chipGroup == null || Tags == null)
            {
                return;
            }

            var converter = new HexToColorValueConverter();
            var chipsCount = chipGroup.ChildCount;

            // Removes every child except the last one, which stays in place after the new tag
            // chips.
            chipGroup.RemoveViews(0, chipsCount - 1);

            // Each chip is inserted at index 0, so walking the tags in reverse leaves them in
            // their original order: for tags A, B, C the inserts give C, then B C, then A B C,
            // followed by the kept last child.
            foreach (var tag in Tags.Reverse())
            {
                var convertedColor = converter.Convert(tag.HexColor, null, null, null);
                var chip = new Chip(chipGroup.Context) { Text = tag.Tag, CloseIconVisible = true };

                chip.ChipBackgroundColor = ColorStateList.ValueOf((Color)convertedColor);
                chip.CloseIconTint = ColorStateList.ValueOf(Color.White);
                chip.SetTextColor(Color.White);
                chip.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                // The close icon removes the tag by its text through the view model; the chips are
                // redrawn when the collection changes.
                chip.SetOnCloseIconClickListener(new ViewClickActionWrapper(() => ViewModel.RemoveTag.Execute(tag.Tag)));

                chipGroup.AddView(chip, 0);
            }
        }

        /// <summary>
        /// Delete is offered only to an operator who may delete the ticket; a menu made later
        /// takes the value when it is made.
        /// </summary>
        public bool CanDeleteTicket
        {
            get => _canDeleteTicket;
            set
            {
                _canDeleteTicket = value;
                deleteActionMenuItem?.SetVisible(value);
            }
        }

        public bool CanSaveChanges
        {
            get { return _canSaveChanges; }
            set
            {
                // Only a real change acts, so repeated bindings of the same value do not restart
                // the animation.
                if (_canSaveChanges != value)
                {
                    _canSaveChanges = value;

                    resetActionMenuItem.SetVisible(value);
                    resetActionMenuItem.SetEnabled(value);

                    // Undoes the zero alpha set in OnCreateView; from here on the bar is hidden
                    // only by being translated off-screen.
                    saveChangesLayout.Alpha = 1;

                    saveChangesLayout.Post(() =>
                    {
                        // True slides the bar to 0, fully in view; false slides it down by its
                        // measured height, out of view, over 275 ms.
                        var translation = value ? 0 : saveChangesLayout.MeasuredHeight;

                        saveChangesLayout
                            .Animate()
                            .TranslationY(translation)
                            .SetInterpolator(new AccelerateDecelerateInterpolator())
                            .SetDuration(275)
                            .Start();
                    });
                }
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Returning true marks the item handled; unknown items go to the base class.
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    {
                        Finish();
                        return true;
                    }
                case Resource.Id.deleteActionItem:
                    {
                        ViewModel.Delete.Execute();
                        return true;
                    }
                case Resource.Id.resetChangesActionItem:
                    {
                        ViewModel.ResetChanges.Execute();
                        return true;
                    }
                default:
                    {
                        return base.OnOptionsItemSelected(item);
                    }
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            var result = base.OnCreateOptionsMenu(menu);
            MenuInflater.Inflate(Resource.Menu.TicketActionMenu, menu);

            resetActionMenuItem = menu.FindItem(Resource.Id.resetChangesActionItem);
            // The delete item's visibility is taken from CanDeleteTicket when the menu is made;
            // the property setter updates it from then on.
            deleteActionMenuItem = menu.FindItem(Resource.Id.deleteActionItem).SetVisible(CanDeleteTicket);
            
            return result;
        }

        /// <summary>
        /// The base observers come first, then three more. Each gets a lambda instead of a value,
        /// so it reads the current dialog or view when a message arrives.
        /// </summary>
        protected override IEnumerable<IMvxMessageObserver> GetMessageObservers()
        {
            foreach (var item in base.GetMessageObservers())
            {
                yield return item;
            }

            yield return new AddingTicketNoteFinishedMessageObserver(() => _addNoteDialog);
            yield return new TicketResolvedNoteFinishedMessageObserver(() => _addNoteDialog);
            yield return new ReplaceViewOnLongOperationMessageObserver(() => saveChangesProgress, () => saveChangesLayout, true);
        }

        public void ShowAddNote(AddNoteViewModel<IdNavigationData> model)
        {
            var addNoteDialogBuilder = new AlertDialog.Builder(this);
            var dialogView = LayoutInflater.From(this).Inflate(Resource.Layout.AlertDialog_AddNote, null);

            addNoteDialogBuilder.SetView(dialogView);

            // A resolve model gets a fixed title; any other note model gets the localized add-note
            // title.
            if (model is ResolveTicketViewModel)
            {
                addNoteDialogBuilder.SetTitle("Resolve ticket");
            }
            else
            {
                addNoteDialogBuilder.SetTitle(UserInterface.AddTicketNote_Title);
            }

            var positiveButton = dialogView.FindViewById<Button>(Resource.Id.positiveButton);
            var negativeButton = dialogView.FindViewById<Button>(Resource.Id.negativeButton);
            var noteField = dialogView.FindViewById<EditText>(Resource.Id.noteField);
            var progressBar = dialogView.FindViewById<ProgressBar>(Resource.Id.progressBar);


            positiveButton.Text = UserInterface.Button_OK_Caption;
            negativeButton.Text = UserInterface.Cancel;
            // OK starts disabled and is enabled only while the note has a character other than
            // whitespace.
            positiveButton.Enabled = false;
            progressBar.IndeterminateDrawable = new IndeterminateProgressDrawable(this);
            progressBar.IndeterminateDrawable.SetColorFilter(new Color(ContextCompat.GetColor(BaseContext, Resource.Color.colorWhite)), PorterDuff.Mode.SrcIn);

            noteField.TextChanged += (sender, args) =>
                positiveButton.Enabled = !string.IsNullOrWhiteSpace(noteField.Text);

            positiveButton.Click += (sender, args) =>
            {
                // Pressing OK fades the button out, fades the progress bar in and locks the field
                // and Cancel. The dialog stays open here; closing it after sending is left to the
                // note message observers, which reach it through _addNoteDialog.
                positiveButton.Animate()
                    .Alpha(0)
                    .SetInterpolator(new FastOutLinearInInterpolator());
                progressBar.Animate()
                    .Alpha(1)
                    .SetInterpolator(new FastOutLinearInInterpolator());
                noteField.Enabled = false;
                negativeButton.Enabled = false;

                // Note is set before SendNoteCommand runs, since the command works from the
                // model's Note.
                model.Note = noteField.Text;
                model.SendNoteCommand.Execute();
            };
            negativeButton.Click += (sender, args) =>
            {
                // The field is cleared after dismissing so the keyboard callbacks and observers no
                // longer act on a closed dialog.
                _addNoteDialog.Dismiss();
                _addNoteDialog = null;
            };

            var dialog = addNoteDialogBuilder.Create();
            // Stops the dialog from resizing for the keyboard; the keyboard callbacks in
            // OnCreateView move it instead.
            dialog.Window.SetSoftInputMode(SoftInput.AdjustNothing);
            // Stored before Show so the keyboard callbacks and observers can reach the dialog as
            // soon as it is on screen.
            _addNoteDialog = dialog;
            dialog.Show();
        }

        #region Fields

        /// <summary>
        /// Bit masks tested against a group holder's ExpandStateFlags; int.MinValue is the sign bit
        /// alone.
        /// </summary>
        private const int ExpandStateChangedFlag = int.MinValue;
        private const int ExpandStateExpandedFlag = 4;

        /// <summary>
        /// Set on each header bind; null until the header has been bound once.
        /// </summary>
        private Func<ChipGroup> chipGroupProvider;
        private AlertDialog _addNoteDialog;
        private ObservableCollection<SystemTag> _tags;
        private IMenuItem resetActionMenuItem;
        private bool _canSaveChanges;
        private IMenuItem deleteActionMenuItem;
        private bool _canDeleteTicket;
        private View saveChangesLayout;
        private View saveChangesProgress;

        #endregion
    }
}
