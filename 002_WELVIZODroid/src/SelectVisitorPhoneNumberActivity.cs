/*
 * Shows a searchable list of visitor phone numbers bound to SelectVisitorPhoneNumberViewModel. The
 * toolbar's search view writes each query change into the view model's SearchQuery. A binding set
 * copies that value into a shared converter. Every list row's title is bound to its item's
 * PhoneNumber through that converter, so the row formatting follows the current query. The up
 * arrow acts as a back press.
 */
using System;
using Android.App;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Views;
using Android.Widget;
using WELVIZO.Droid.Activities.Base;
using WELVIZO.Droid.Common.ValueConverters;
using WELVIZO.Droid.Extensions;
using WELVIZO.Model.ServiceObjects.Chat;
using WELVIZO.Resources;
using WELVIZO.ViewModels.Chat;
using MvvmCross.Binding.BindingContext;
using RecyclerView = MvvmCross.Droid.Support.V7.RecyclerView.MvxRecyclerView;

namespace WELVIZO.Droid
{
    [Register("com.melnetra.welvizo.activities.SelectVisitorPhoneNumberActivity")]
    [Android.App.Activity(
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
        WindowSoftInputMode = SoftInput.AdjustPan,
        Theme = "@style/mainActivityTheme")]
    public class SelectVisitorPhoneNumberActivity
        : BaseApplicationMvxActivity<SelectVisitorPhoneNumberViewModel, string>
    {
        private Android.Support.V7.Widget.Toolbar toolbar;
        private TextView _toolbarTextView;
        /// <summary>
        /// A single instance serves both the activity-level SearchQuery binding and every row
        /// binding, so one query value shapes the formatting of all rows.
        /// </summary>
        private readonly SearchTextValueConverter _searchTextValueConverter =new SearchTextValueConverter();
        public SelectVisitorPhoneNumberActivity() { }

        public SelectVisitorPhoneNumberActivity(
            IntPtr ptr,
            Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership)
        {
        }

        protected override void OnCreateView(Android.OS.Bundle bundle)
        {
            base.OnCreateView(bundle);
            SetStatusBarMargins(Resource.Id.coordinator);
            toolbar = this.SetupToolbar("Select phone number", Resource.Id.toolbar, true);
            _toolbarTextView = FindViewById<TextView>(Resource.Id.textview_toolbar);
            this.SupportActionBar?.SetDisplayShowHomeEnabled(true);
            this.SupportActionBar?.SetDisplayHomeAsUpEnabled(true);

            this.SupportActionBar?.SetDisplayShowTitleEnabled(true);
            this.SupportActionBar?.SetHomeAsUpIndicator(Resource.Drawable.ic_arrow_back);
            (FindViewById<RecyclerView>(Resource.Id.recyclerview)
                          .Adapter as MvvmCross.Droid.Support.V7.RecyclerView.IMvxRecyclerAdapterBindableHolder)
                          .MvxViewHolderBound += holder =>
                          {
                              // Runs each time the adapter binds a row holder, so a recycled
                              // holder gets a new binding set for its current item.
                              var mvxRecyclerViewHolder = holder.Holder as MvvmCross.Droid.Support.V7.RecyclerView.MvxRecyclerViewHolder;
                              var titleTextView = holder.Holder.ItemView.FindViewById<TextView>(Resource.Id.message_table_cell_title);                          
                              // Binds the title's formatted text to the item's PhoneNumber,
                              // converted by the shared converter that holds the current
                              // SearchQuery.
                              mvxRecyclerViewHolder.CreateBindingSet<MvvmCross.Droid.Support.V7.RecyclerView.MvxRecyclerViewHolder, VisitorPhoneNumber>()
                                                   .Bind(titleTextView)
                                                   .For(x => x.TextFormatted)
                                                   .To(x => x.PhoneNumber)
                                                   .WithConversion(_searchTextValueConverter)
                                                   .Apply();
                          };
            // The view model is the source and the converter is the target, so the query flows
            // from the view model into the converter.
            var bindingSet = this.CreateBindingSet<SelectVisitorPhoneNumberActivity, SelectVisitorPhoneNumberViewModel>();
            bindingSet.Bind(_searchTextValueConverter)
                      .For(x => x.SearchQuery)
                      .To(x => x.SearchQuery);
            bindingSet.Apply();

        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // The menu must be inflated before FindItem, because menu_search only exists in the
            // menu after inflation.
            MenuInflater.Inflate(Resource.Menu.search_toolbar_menu, menu);
            var retVal = base.OnCreateOptionsMenu(menu);
            var searchMenuItem = menu.FindItem(Resource.Id.menu_search);
            var searchView = Android.Support.V4.View.MenuItemCompat.GetActionView(searchMenuItem) as Android.Support.V7.Widget.SearchView;
            // Every text change, including clearing the field, replaces the view model's
            // SearchQuery, which the binding set then passes on to the converter.
            searchView.QueryTextChange += (s, e) => 
            {
                ViewModel.SearchQuery = e.NewText;
            };
            // Closing the search view resets the query to an empty string and collapses the action
            // view.
            searchView.Close += (s, e) => 
            {
                ViewModel.SearchQuery = string.Empty;
                searchView.OnActionViewCollapsed();
            };

            return retVal;
        }

        /// <summary>
        /// Supplies the layout that holds the coordinator, toolbar and recyclerview ids looked up
        /// in OnCreateView.
        /// </summary>
        public override int LayoutId => Resource.Layout.activity_searchable_list;

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // The toolbar's up arrow arrives as Android.Resource.Id.Home. It is handled as a
                // back press and returns true to consume the event, and every other item goes to
                // the base class.
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    return true;

                default:
                    return base.OnOptionsItemSelected(item);
            }
        }
    }
}
