/*
 * Shows the knowledge item (FAQ) list as a filtered tab inside the main screen's content frame,
 * using KnowledgeListFragment and its list view model through the shared FilteredTabFragment base.
 * When attached to a MainActivity it sets up the action bar's up button and drawer toggle by
 * device type. Its options menu holds a search box whose text drives SearchCommand and a
 * filter-maintenance item. Unlike the call and visitor tabs, it registers no extra message
 * observers and binds no toolbar title.
 */
using System;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using WELVIZO.Droid.Activities;
using WELVIZO.Droid.Extensions;
using WELVIZO.Droid.Extensions.ActionWrappers;
using WELVIZO.Droid.Fragments.Knowledge;
using WELVIZO.ViewModels;
using WELVIZO.ViewModels.Knowledge;
using WELVIZO.ViewModels.Tabs;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Droid.Support.V7.AppCompat;
using WELVIZO.Model.ServiceObjects.Knowledge;

namespace WELVIZO.Droid.Fragments.Tabs
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.contentFrame, false, EnterAnimation = Resource.Animation.mvx_fragment_open_enter, ExitAnimation = Resource.Animation.mvx_fragment_open_exit)]
    [Register("com.melnetra.lhxna.fragments.tabs.KnowledgeTabFragment")]
    public class KnowledgeTabFragment : FilteredTabFragment<KnowledgeTabViewModel, KnowledgeListFragment, KnowledgeListViewModel, Model.LoadableItemViewModel<KnowledgeItem>>
    {
        /// <summary>
        /// The base is built with its parameterless constructor, and RetainInstance is not set
        /// here.
        /// </summary>
        public KnowledgeTabFragment() : base()
        {
        }

        /// <summary>
        /// Constructor the Xamarin runtime calls when it wraps an existing Java-side instance.
        /// </summary>
        public KnowledgeTabFragment (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        public override string UniqueImmutableCacheTag => "KnowledgeTab";

        protected override string Title => "FAQ";

        protected override void OnCreateViewInflated(View inflatedView, Bundle savedInstanceState)
        {
            base.OnCreateViewInflated (inflatedView, savedInstanceState);
            // Turns on the options-menu callbacks that the methods below rely on.
            HasOptionsMenu = true;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // The var pattern always matches, so the null check is what keeps the action bar calls
            // off a missing activity.
            if (Activity as MainActivity is var mainActivity
                && mainActivity != null)
            {
                // The up indicator and home button show only on phones.
                mainActivity.SupportActionBar?.SetDisplayHomeAsUpEnabled(!mainActivity.IsRunningOnTabletDevice());
                mainActivity.SupportActionBar?.SetHomeButtonEnabled(!mainActivity.IsRunningOnTabletDevice());

                mainActivity.SupportActionBar?.SetDisplayShowTitleEnabled(true);
            }

            mainActivity?.SetActionbarDrawerToggle();
        }


        /// <summary>
        /// Only the base resume logic runs; no queued messages are replayed for this tab.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The saved filters of this list, to add, open or remove.
            if (item.ItemId == Resource.Id.m_filters_maintenance)
            {
                ViewModel.FiltersMaintenceCommand.Execute();
                // Handled here, so the event goes no further.
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            // Removes earlier items so that only the inflated search menu and the base class's
            // items remain.
            menu.Clear();
            inflater.Inflate(Resource.Menu.general_search_menu, menu);
            base.OnCreateOptionsMenu(menu, inflater);

            var searchView = MenuItemCompat.GetActionView(menu.FindItem(Resource.Id.actionSearch)) as Android.Support.V7.Widget.SearchView;

            // Each change of text runs SearchCommand with the whole current query.
            searchView.QueryTextChange += (e, a) =>
            {
                ViewModel.SearchCommand.Execute(a.NewText);
            };
            // Expanding the search hides the up indicator.
            searchView.SetOnSearchClickListener(new ViewClickActionWrapper(() =>
            {
                if (Activity as MainActivity is var activity && activity != null)
                {
                    activity.SupportActionBar?.SetDisplayHomeAsUpEnabled(false);
                }
            }));
            // Closing runs an empty search to restore the full list, collapses the field, and
            // brings back the up indicator only on phones before resetting the drawer toggle.
            searchView.Close += (e, a) =>
            {
                ViewModel.SearchCommand.Execute(string.Empty);
                searchView.OnActionViewCollapsed();
                if (Activity as MainActivity is var activity && activity != null)
                {
                    activity.SupportActionBar?.SetDisplayHomeAsUpEnabled(!Activity.IsRunningOnTabletDevice());
                }

                (Activity as MainActivity)?.SetActionbarDrawerToggle();
            };
        }
    }
}
