/*
 * Shows the add-callback form. The base activity is typed with AddNewCallLogViewModel and
 * AddCallbackDetails and inflates the layout named by LayoutId; OnCreateView then looks up the
 * toolbar, the save views and the list views. Each time the expandable list binds a child row, a
 * handler picks the row's form type and attaches a matching click listener: a date picker, a
 * choice dialog, or a file-upload menu. Choices are written back onto the form objects, and photo
 * actions go to view model commands. Two message observers, each tied to one command builder type,
 * receive the progress view and the content view.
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
    /// <summary>
    /// Register gives the Java peer class this fixed name instead of a generated one.
    /// </summary>
    [Register("com.melnetra.welvizo.activities.AddCallbackActivity")]
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, WindowSoftInputMode = Android.Views.SoftInput.AdjustResize, Theme = "@style/mainActivityTheme")]
    public class AddCallbackActivity : BaseApplicationMvxActivity<AddNewCallLogViewModel, AddCallbackDetails>
    {
		Android.Support.V7.Widget.Toolbar toolbar;
		TextView _toolbarTextView;

		private ProgressBar recyclerProgressView;
		private MvxAdvancedExpandableRecyclerView recyclerView;
		private View saveChangesProgress;
		private View saveChangesButton;

		public AddCallbackActivity()
		{
		}

		/// <summary>
		/// Xamarin.Android calls this constructor when it has to wrap an existing Java instance in
		/// a managed object.
		/// </summary>
		public AddCallbackActivity(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership)
		{
		}

		protected override IEnumerable<IMvxMessageObserver> GetMessageObservers()
        {
			// Observers from the base class are kept, and two for this screen are appended.
			var x = base.GetMessageObservers().ToList();
			// The views are passed as lambdas that read the fields only when invoked, so they see
			// the views assigned later in OnCreateView. This observer handles only messages whose
			// sender is ChangeCallFormCommandBuilder.
			x.Add(new ReplaceViewOnLongOperationMessageObserver(() => recyclerProgressView, () => recyclerView, true) { SenderTypesThatShouldBeProccesed = new List<Type>() { typeof(Commands.AddCallLogVM.ChangeCallFormCommandBuilder) } });
			x.Add(new ReplaceViewOnLongOperationMessageObserver(() => saveChangesProgress, () => saveChangesButton, true) { SenderTypesThatShouldBeProccesed = new Type[] { typeof(Commands.AddCallLogVM.SubmitCallCommandBuilder) } });
			return x;
		}

		public override int LayoutId
		{
			get { return Resource.Layout.view_recycler; }
		}

		protected override void OnCreateView(Bundle bundle)
        {
            base.OnCreateView(bundle);
			SetStatusBarMargins(Resource.Id.container);

			var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
			this.SetupToolbar("Add Callback", toolbar.Id, true);

			saveChangesButton = FindViewById(Resource.Id.saveChangesButton);
			saveChangesProgress = FindViewById(Resource.Id.saveChangesProgress);
			recyclerProgressView = FindViewById<ProgressBar>(Resource.Id.recyclerProgressView);
			recyclerView = FindViewById<MvxAdvancedExpandableRecyclerView>(Resource.Id.recyclerView);

			// This runs on every child bind, including rebinds of recycled row views.
			// SetOnClickListener replaces a view's earlier listener, so handlers do not pile up
			// across binds.
			recyclerView.ExpandableItemAdapter.ChildItemBound += (args) =>
			{
				var itemView = args.ViewHolder.ItemView;

				if (args.DataContext is SelectDateForm selectDateForm)
				{
					itemView.FindViewById(Resource.Id.expandImageView).SetOnClickListener(new ActionBasedOnClickListener(async () =>
					{
						// If PickDate throws a TaskCanceledException, it is swallowed below and
						// SelectedDate keeps its old value.
						try
						{
							// When no date has been chosen yet, the picker opens on the current
							// date and time.
							var initialDate = selectDateForm.SelectedDate.HasValue ? selectDateForm.SelectedDate.Value : DateTime.Now;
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
							var items = selectListItemForm.Items.Select(x => x.Label).ToArray();
							// This is the index of the first selected item, and FirstOrDefault
							// gives 0 when none is selected. For labels A, B, C with B selected
							// the dialog opens on 1; with nothing selected it opens on 0.
							var initialItemToSelect = selectListItemForm.Items.Select((item, index) => new { item, index }).Where(x => x.item.IsSelected).Select(x => x.index).FirstOrDefault();
							this.ShowSingleChoiceDialog(selectListItemForm.Name, initialItemToSelect, items, (itemSelected) =>
							{
								var selectedIndex = items.IndexOf(itemSelected);

								// Every flag is cleared first, so at most one item ends up
								// selected.
								foreach (var f in selectListItemForm.Items)
								{
									f.IsSelected = false;
								}

								// An index of -1 means the returned label is not in the list, and
								// the form is then left with no selection.
								if (selectedIndex != -1)
								{
									selectListItemForm.Items.ElementAt(selectedIndex).IsSelected = true;
								}

								selectListItemForm.OnSelectedTextChanged();
							});
						}));
					}
					else
					{
						valueLayout.SetOnClickListener(new ActionBasedOnClickListener(() =>
						{
							var items = selectListItemForm.Items.Select(x => x.Label).ToArray();
							var initialItemsToSelect = new HashSet<int>(selectListItemForm.Items.Select((item, index) => new { item, index }).Where(x => x.item.IsSelected).Select(x => x.index));
							this.ShowMultiChoiceDialog(selectListItemForm.Name, initialItemsToSelect, items, (selectedItems) =>
							{
								foreach (var f in selectListItemForm.Items)
								{
									f.IsSelected = false;
								}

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
					itemView.FindViewById(Resource.Id.valueLayout).SetOnClickListener(new ActionBasedOnClickListener(() => this.ShowSingleChoiceDialog(selectItemForm)));
				}
				else if(args.DataContext is FileUploadForm fileUploadForm)
				{
					var fileUploadLayout = itemView.FindViewById(WELVIZO.Droid.Resource.Id.valueLayout);
					fileUploadLayout.SetOnClickListener(new ActionBasedOnClickListener(() =>
					{
						// The popup is themed with the light AppCompat overlay and anchored to the
						// tapped row.
						var popup = new PopupMenu(new ContextThemeWrapper(this, Resource.Style.ThemeOverlay_AppCompat_Light), fileUploadLayout);
						popup.MenuInflater.Inflate(Resource.Menu.uploadfile_menu, popup.Menu);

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

        /// <summary>
        /// The toolbar's up arrow arrives as Android.Resource.Id.Home. It is handled as a back
        /// press, and returning true marks the event as consumed.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
			if (item.ItemId == Android.Resource.Id.Home)
			{
				this.OnBackPressed();
				return true;
			}

			return base.OnOptionsItemSelected(item);
        }
    }
}
