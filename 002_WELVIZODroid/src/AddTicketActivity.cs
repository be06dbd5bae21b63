/*
 * Shows the add-ticket form on top of AddNewTicketViewModel and AddTicketDetails, using the same
 * list layout as AddCallbackActivity. OnCreateView sets the "Add Ticket" toolbar and stores the
 * save and list views. It then subscribes to the expandable adapter's ChildItemBound event, where
 * each bound row gets a click listener chosen by its form type: date fields open a picker, list
 * fields open a single or multi choice dialog, item fields open a choice dialog, and upload fields
 * open a photo menu. Selections change the form objects directly, while photo choices run commands
 * on the view model. Long operations from the change-form and submit command builders are routed
 * through two observers that are given a progress view and a content view.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using MvvmCross.AdvancedRecyclerView;
using MvvmCross.AdvancedRecyclerView.Data.EventArguments;
using System.Collections.Generic;
using Android.Support.V7.Widget;
using MvvmCross.Droid.Support.V7.AppCompat;
using System.Linq;
using System;
using Autofac;
using Autofac.Extras.MvvmCross;
using global::Android.Content;
using MvvmCross.Droid.Support.V7.RecyclerView;
using WELVIZO.ViewModels.CallLogs;
using WELVIZO.Model.AddForm;
using WELVIZO.Droid.Services;
using Uri = Android.Net.Uri;
using System.Threading.Tasks;
using MvvmCross.Core;
using WELVIZO.Droid.Common.Views;
using WELVIZO.Droid.Extensions;
using WELVIZO.Model.Ticket;
using WELVIZO.Droid.Activities.Base;
using Android.Views;
using WELVIZO.Droid.Messenging.Observers;
using WELVIZO.ViewModels.Tickets;
using WELVIZO.Messenging.Observers;
using WELVIZO.Messenging.Observers.Base;
using DynamicData;
using PopupMenu = Android.Support.V7.Widget.PopupMenu;

namespace WELVIZO.Droid
{
    [Register("com.melnetra.welvizo.activities.AddTicketActivity")]
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, WindowSoftInputMode = Android.Views.SoftInput.AdjustResize, Theme = "@style/mainActivityTheme")]
    public class AddTicketActivity : BaseApplicationMvxActivity<AddNewTicketViewModel, AddTicketDetails>
    {
        Android.Support.V7.Widget.Toolbar toolbar;
        TextView _toolbarTextView;

        private ProgressBar recyclerProgressView;
        private MvxAdvancedExpandableRecyclerView recyclerView;
        private View saveChangesProgress;
        private View saveChangesButton;

        /// <summary>
        /// This parameterless constructor is the one Android uses when it launches the activity.
        /// </summary>
        public AddTicketActivity()
        {
        }

        /// <summary>
        /// This constructor is for wrapping an existing Java object; both constructors only defer
        /// to the base class.
        /// </summary>
        public AddTicketActivity(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership)
        {
        }

        protected override IEnumerable<IMvxMessageObserver> GetMessageObservers()
        {
            var x = base.GetMessageObservers().ToList();
            // Only messages sent by ChangeTicketFormCommandBuilder reach this observer. It gets
            // the list's progress bar and the list itself through lambdas, so the fields can still
            // be null when the observer is created.
            x.Add(new ReplaceViewOnLongOperationMessageObserver(() => recyclerProgressView, () => recyclerView, true) { SenderTypesThatShouldBeProccesed = new List<Type>() { typeof(Commands.AddTicketVM.ChangeTicketFormCommandBuilder) } });
            // This pairs the save progress view with the save button, but only for
            // SubmitTicketCommandBuilder senders.
            x.Add(new ReplaceViewOnLongOperationMessageObserver(() => saveChangesProgress, () => saveChangesButton, true) { SenderTypesThatShouldBeProccesed = new Type[] { typeof(Commands.AddTicketVM.SubmitTicketCommandBuilder) } });
            return x;
        }

        public override int LayoutId
        {
            // The layout must contain toolbar, container, saveChangesButton, saveChangesProgress,
            // recyclerProgressView and recyclerView, because OnCreateView looks each of them up by
            // id.
            get { return Resource.Layout.view_recycler; }
        }

        protected override void OnCreateView(Bundle bundle)
        {
            // The base call comes first so the layout is inflated before any FindViewById below.
            base.OnCreateView(bundle);
            SetStatusBarMargins(Resource.Id.container);

            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            this.SetupToolbar("Add Ticket", toolbar.Id, true);

            saveChangesButton = FindViewById(Resource.Id.saveChangesButton);
            saveChangesProgress = FindViewById(Resource.Id.saveChangesProgress);
            recyclerProgressView = FindViewById<ProgressBar>(Resource.Id.recyclerProgressView);
            recyclerView = FindViewById<MvxAdvancedExpandableRecyclerView>(Resource.Id.recyclerView);

            // Each row's DataContext is tested in order, and the first matching form type decides
            // the listener. A row that matches none of the four types gets no listener from this
            // handler.
            recyclerView.ExpandableItemAdapter.ChildItemBound += (args) =>
            {
                var itemView = args.ViewHolder.ItemView;

                if (args.DataContext is SelectDateForm selectDateForm)
                {
                    // Only the expand icon opens the date picker, not the whole row.
                    itemView.FindViewById(Resource.Id.expandImageView).SetOnClickListener(new ActionBasedOnClickListener(async () =>
                    {
                        try
                        {
                            var initialDate = selectDateForm.SelectedDate.HasValue ? selectDateForm.SelectedDate.Value : DateTime.Now;
                            // The await resumes inside the click handler, and the picked value is
                            // assigned straight to the form.
                            var pickedDate = await DatePickerService.PickDate(itemView.Context, initialDate);
                            selectDateForm.SelectedDate = pickedDate;
                        }
                        catch (TaskCanceledException)
                        {
                        }
                    }));
                }
                else if (args.DataContext is SelectListItemForm selectListItemForm)
                {
                    var valueLayout = itemView.FindViewById(Resource.Id.valueLayout);

                    if (selectListItemForm.IsSingleSelect)
                    {
                        valueLayout.SetOnClickListener(new ActionBasedOnClickListener(() =>
                        {
                            // The labels are copied into an array at click time, so the dialog and
                            // the index lookups below use the same snapshot.
                            var items = selectListItemForm.Items.Select(x => x.Label).ToArray();
                            var initialItemToSelect = selectListItemForm.Items.Select((item, index) => new { item, index }).Where(x => x.item.IsSelected).Select(x => x.index).FirstOrDefault();
                            this.ShowSingleChoiceDialog(selectListItemForm.Name, initialItemToSelect, items, (itemSelected) =>
                            {
                                // The lookup finds the first matching label. With duplicate
                                // labels, the first item carrying that label is the one marked.
                                var selectedIndex = items.IndexOf(itemSelected);

                                foreach (var f in selectListItemForm.Items)
                                {
                                    f.IsSelected = false;
                                }

                                if (selectedIndex != -1)
                                {
                                    // ElementAt is used because Items is only enumerated by
                                    // position here, never indexed directly.
                                    selectListItemForm.Items.ElementAt(selectedIndex).IsSelected = true;
                                }

                                // This is called once, after all IsSelected flags are in their
                                // final state.
                                selectListItemForm.OnSelectedTextChanged();
                            });
                        }));
                    }
                    else
                    {
                        valueLayout.SetOnClickListener(new ActionBasedOnClickListener(() =>
                        {
                            var items = selectListItemForm.Items.Select(x => x.Label).ToArray();
                            // The set holds the positions of every currently selected item; for
                            // labels A, B, C with A and C selected it is {0, 2}.
                            var initialItemsToSelect = new HashSet<int>(selectListItemForm.Items.Select((item, index) => new { item, index }).Where(x => x.item.IsSelected).Select(x => x.index));
                            this.ShowMultiChoiceDialog(selectListItemForm.Name, initialItemsToSelect, items, (selectedItems) =>
                            {
                                // The selection is rebuilt from scratch, so items unchecked in the
                                // dialog lose their flag.
                                foreach (var f in selectListItemForm.Items)
                                {
                                    f.IsSelected = false;
                                }

                                // Each returned label is mapped back to its position, and any
                                // label not found in the snapshot is skipped.
                                foreach (var s in selectedItems)
                                {
                                    var selectedIndex = items.IndexOf(s);
                                    if (selectedIndex != -1)
                                    {
                                        selectListItemForm.Items.ElementAt(selectedIndex).IsSelected = true;
                                    }
                                }

                                selectListItemForm.OnSelectedTextChanged();
                            });
                        }));
                    }
                }
                else if (args.DataContext is SelectItemForm selectItemForm)
                {
                    // Item fields use a separate ShowSingleChoiceDialog overload that takes the
                    // whole form.
                    itemView.FindViewById(Resource.Id.valueLayout).SetOnClickListener(new ActionBasedOnClickListener(() => this.ShowSingleChoiceDialog(selectItemForm)));
                }
                else if (args.DataContext is FileUploadForm fileUploadForm)
                {
                    var fileUploadLayout = itemView.FindViewById(WELVIZO.Droid.Resource.Id.valueLayout);
                    fileUploadLayout.SetOnClickListener(new ActionBasedOnClickListener(() =>
                    {
                        // A new popup is built on every tap, so each MenuItemClick handler is
                        // attached to its own menu only once.
                        var popup = new PopupMenu(new ContextThemeWrapper(this, Resource.Style.ThemeOverlay_AppCompat_Light), fileUploadLayout);
                        popup.MenuInflater.Inflate(Resource.Menu.uploadfile_menu, popup.Menu);

                        // Each menu entry runs a different view model command, and the form is
                        // passed so the command knows which field to fill; other item ids do
                        // nothing.
                        popup.MenuItemClick += (s, arg) =>
                        {
                            if (arg.Item.ItemId == WELVIZO.Droid.Resource.Id.take_new_photo)
                            {
                                this.ViewModel.TakeNewPhoto.Execute(fileUploadForm);
                            }
                            else if (arg.Item.ItemId == WELVIZO.Droid.Resource.Id.use_last_photo_taken)
                            {
                                this.ViewModel.UseLastPhotoTaken.Execute(fileUploadForm);
                            }
                            else if (arg.Item.ItemId == WELVIZO.Droid.Resource.Id.choose_from_library)
                            {
                                this.ViewModel.ChooseFromLibrary.Execute(fileUploadForm);
                            }
                        };
                        popup.Show();
                    }));
                }
            };
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Any item other than the up arrow is passed to the base implementation.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                this.OnBackPressed();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
