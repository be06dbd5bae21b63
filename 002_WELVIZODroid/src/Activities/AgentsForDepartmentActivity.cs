/*
 * Android screen listing one department's agents, bound to AgentsForDepartmentViewModel and opened
 * with DepartmentDetailsNavigationData. The page layout and the single row layout come from
 * LayoutId and ItemTemplateSelector. Once the base has built the view, the toolbar takes the
 * department's name. Every change in the search view's text goes to the view model's search
 * command, and closing the search view clears the query before it collapses.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Views;
using WELVIZO.Droid.Extensions;
using WELVIZO.Model;
using WELVIZO.Model.ServiceObjects.People;
using WELVIZO.ViewModels.Operators;
using MvvmCross.Droid.Support.V7.RecyclerView.ItemTemplates;

namespace WELVIZO.Droid.Activities
{
    /// <summary>
    /// The agents of one department: tap one to chat with them, hold one to log them out; the
    /// toolbar's search narrows the list by name.
    /// </summary>
    [Activity(Theme = "@style/mainActivityTheme", WindowSoftInputMode = SoftInput.AdjustResize, ScreenOrientation = ScreenOrientation.Portrait)]
    public class AgentsForDepartmentActivity : BaseListActivity<AgentsForDepartmentViewModel, DepartmentDetailsNavigationData, Agent, Agent>
    {
        public AgentsForDepartmentActivity()
        {
        }

        /// <summary>
        /// Constructor the Android runtime uses to wrap an existing Java-side instance.
        /// </summary>
        public AgentsForDepartmentActivity(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership)
        {
        }

        public override int LayoutId => Resource.Layout.activity_agents_for_department;

        /// <summary>
        /// Every row uses the same item layout, whatever the agent.
        /// </summary>
        protected override IMvxTemplateSelector ItemTemplateSelector => new MvxDefaultTemplateSelector(Resource.Layout.agents_for_department_item);

        protected override void OnCreateView(Bundle bundle)
        {
            base.OnCreateView(bundle);
            // This runs after base.OnCreateView, and the toolbar title is read from the view
            // model's DepartmentName.
            this.SetupToolbar(ViewModel.DepartmentName, Resource.Id.toolbar);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.main_actions, menu);
            var searchView = MenuItemCompat.GetActionView(menu.FindItem(Resource.Id.search)) as Android.Support.V7.Widget.SearchView;
            // Each change sends the full current text, not only the typed characters, so the view
            // model always receives the whole query.
            searchView.QueryTextChange += (s, e) => ViewModel.SearchCommand.Execute(e.NewText);
            searchView.Close += (s, e) =>
            {
                // The empty query is sent before collapsing, so the search command does not keep
                // the last typed text once the search view is gone.
                ViewModel.SearchCommand.Execute(string.Empty);
                searchView.OnActionViewCollapsed();
            };

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The toolbar's up arrow reports the platform Home id. It is handled as a back press
            // and consumed by returning true, so the base never sees it.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                OnBackPressed();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
