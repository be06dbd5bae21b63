/*
 * Shows a searchable list of SystemTag items under a "Select tag" toolbar with a back arrow.
 * Typing in the menu's SearchView writes CallbackTagsViewModel.SearchQuery. A binding copies that
 * value into the shared SearchTextValueConverter, which every list row uses to turn its Tag into
 * formatted title text. Closing the search clears the query and collapses the view.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using WELVIZO.Droid.Activities.Base;
using WELVIZO.Droid.Common.ValueConverters;
using WELVIZO.Droid.Common;
using WELVIZO.Droid.Extensions;
using WELVIZO.Model.ServiceObjects.CallLogs;
using WELVIZO.ViewModels.CallLogs;
using MvvmCross.Base;
using System.Collections.Generic;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Binding.BindingContext;
using System;
using Toolbar = Android.Support.V7.Widget.Toolbar;
using SearchView = Android.Support.V7.Widget.SearchView;

namespace WELVIZO.Droid
{
	[Register("com.melnetra.welvizo.activities.CallbackTagsActivity")]
	[Activity(Theme = "@style/mainActivityTheme", WindowSoftInputMode = SoftInput.AdjustResize, ScreenOrientation = ScreenOrientation.Portrait)]
	public class CallbackTagsActivity : BaseApplicationMvxActivity<CallbackTagsViewModel, IEnumerable<SystemTag>>
	{
		private Toolbar toolbar;

		/// <summary>
		/// One converter instance serves every row and the view-model binding, so a single
		/// SearchQuery value applies to every title it formats.
		/// </summary>
		private readonly SearchTextValueConverter _searchTextValueConverter = new SearchTextValueConverter();

		private TextView _toolbarTextView;

		public CallbackTagsActivity() { }

		/// <summary>
		/// Used by the Xamarin runtime when it wraps an existing Java instance of this activity.
		/// </summary>
		public CallbackTagsActivity(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership) { }

		public override int LayoutId => Resource.Layout.Dialog_MultiSelect;

		protected override void OnCreateView(Bundle bundle)
		{
			base.OnCreateView(bundle);

			SetStatusBarMargins(Resource.Id.body);

			toolbar = this.SetupToolbar("Select tag", Resource.Id.toolbar, true);
			_toolbarTextView = FindViewById<TextView>(Resource.Id.toolbar_title);

			SupportActionBar?.SetDisplayShowHomeEnabled(true);
			SupportActionBar?.SetDisplayHomeAsUpEnabled(true);
			SupportActionBar?.SetDisplayShowTitleEnabled(true);
			SupportActionBar?.SetHomeAsUpIndicator(Resource.Drawable.ic_arrow_back);

			var recyclerView = FindViewById<MvxRecyclerView>(Resource.Id.recyclerView);

			var viewHolderBindableContainerAdapter =
						(recyclerView.Adapter as IMvxRecyclerAdapterBindableHolder);

			// Runs each time a row holder is bound to an item. It binds that row's title to the
			// item's Tag through the shared converter, so the title is formatted text rather than
			// plain text.
			viewHolderBindableContainerAdapter.MvxViewHolderBound += (args) => {
				var bindableViewHolder = (args.Holder as MvxRecyclerViewHolder);

				var itemTitle = args.Holder.ItemView.FindViewById<TextView>(Resource.Id.item_title);

				var bindingSet2 = bindableViewHolder.CreateBindingSet<MvxRecyclerViewHolder, SystemTag>();
				bindingSet2.Bind(itemTitle)
					.For(x => x.TextFormatted)
					.To(x => x.Tag)
					.WithConversion(_searchTextValueConverter);
				bindingSet2.Apply();
			};

			// Keeps the converter's SearchQuery in step with the view model's, so row titles are
			// formatted against the current query.
			var bindingSet = this.CreateBindingSet<CallbackTagsActivity, CallbackTagsViewModel>();
			bindingSet.Bind(_searchTextValueConverter)
					  .For(x => x.SearchQuery)
					  .To(x => x.SearchQuery);
			bindingSet.Apply();
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			MenuInflater.Inflate(Resource.Menu.contact_detail_menu, menu);

			var returnValue = base.OnCreateOptionsMenu(menu);

			var searchView = MenuItemCompat.GetActionView(menu.FindItem(Resource.Id.action_search)) as SearchView;
			// Each keystroke replaces the view model's query with the full current text.
			searchView.QueryTextChange += (e, a) => ViewModel.SearchQuery = a.NewText;
			searchView.Close += (e, a) => {
				// The query is cleared before collapsing, so closing the search leaves no query in
				// effect.
				ViewModel.SearchQuery = string.Empty;
				searchView.OnActionViewCollapsed();
			};

			return returnValue;
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if (item.ItemId == Android.Resource.Id.Home)
			{
				// The toolbar's up arrow acts like the back button; returning true marks the item
				// as handled.
				OnBackPressed();
				return true;
			}

			return base.OnOptionsItemSelected(item);
		}
	}
}
