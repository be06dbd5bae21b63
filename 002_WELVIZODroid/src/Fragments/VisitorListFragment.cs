/*
 * Shows a list of visitor pages as one page of a pager, using an advanced recycler view with
 * header, item and footer holders. On inflation the empty-view button starts a proactive invite,
 * each item row opens its page, the header button invites only when the list has items, and the
 * footer is hidden. Rows use a TicketsTemplateSelector, and the cache tag combines the type name
 * with the pager position.
 */
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using WELVIZO.Droid.Activities;
using WELVIZO.Droid.Common.Views;
using WELVIZO.Droid.Extensions;
using WELVIZO.Droid.Extensions.ActionWrappers;
using WELVIZO.Extensions;
using WELVIZO.Model.ServiceObjects.People;
using WELVIZO.ViewModels;
using WELVIZO.ViewModels.Base;
using MvvmCross.Platforms.Android.Presenters.Attributes;

using MvvmCross.Droid.Support.V7.RecyclerView.ItemTemplates;
using MvvmCross.Droid.Support.V7.RecyclerView;
using WELVIZO.ViewModels.Visitors;
using MvvmCross.AdvancedRecyclerView;

using Android.Runtime;
using WELVIZO.Resources;
using WELVIZO.Droid.Common.Pager;

namespace WELVIZO.Droid.Fragments
{
    /// <summary>
    /// Keeps every member from being removed by the linker.
    /// </summary>
    [Preserve(AllMembers = true)]
    [Register("com.welvizo.droid.fragments.VisitorListFragment")]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.tabLayout, AddToBackStack = false,
        EnterAnimation = Resource.Animation.in_from_left, ExitAnimation = Resource.Animation.out_to_right,
        IsCacheableFragment = false)]
    public class VisitorListFragment : BaseListFragment<VisitorListViewModel, string, PageVisitor, PageVisitor>, ICacheablePagerFragment
    {
        /// <summary>
        /// Button inside the empty view, set up when the view is inflated.
        /// </summary>
        private Button emptyViewButton;

        /// <summary>
        /// This layout must hold the base list IDs plus emptyViewButton, and its BaseRecyclerView
        /// must be an MvxAdvancedNonExpandableRecyclerView.
        /// </summary>
        public VisitorListFragment() : base(Resource.Layout.fragment_visitor_list)
        { }

        public VisitorListFragment(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        { }

        protected override void OnCreateViewInflated(View inflatedView, Bundle savedInstanceState)
        {
            base.OnCreateViewInflated(inflatedView, savedInstanceState);

            this.emptyViewButton = inflatedView.FindViewById<Button>(Resource.Id.emptyViewButton);

            emptyViewButton.Enabled = true;
            // Each click runs ProactiveInviteCommand.
            emptyViewButton.SetOnClickListener(new ActionBasedOnClickListener(() => ViewModel.ProactiveInviteCommand.Execute()));
            emptyViewButton.Text = UserInterface.Chat_Proactive_Invite;

            inflatedView.FindViewById(Resource.Id.emptyViewImage);

            // The handlers below attach only through this advanced recycler type.
            var advancedRecyclerView = this.RecyclerView as MvxAdvancedNonExpandableRecyclerView;
            advancedRecyclerView.NonExpandableAdapter.MvxViewHolderBound += e =>
            {
                // Each bind sets a new click listener that replaces the old one, so a recycled row
                // opens the page of the item it now shows.
                e.Holder.ItemView.FindViewById(Resource.Id.ItemLinearLayout).SetOnClickListener(new ViewClickActionWrapper(() => ViewModel.DisplayCurrentPage.Execute(e.DataContext)));
            };

            advancedRecyclerView.MvxHeaderViewHolderBound += e =>
            {
                var inviteCustomerButton = e.Holder.ItemView.FindViewById<Button>(Resource.Id.headerViewButton);
                inviteCustomerButton.Text = UserInterface.Chat_Proactive_Invite;
                inviteCustomerButton.Enabled = true;

                inviteCustomerButton.SetOnClickListener(new ActionBasedOnClickListener(() =>
                {
                    // The header button does nothing while the list is empty; the empty view's
                    // button covers that case.
                    if (ViewModel.HasAnyItems)
                    {
                        ViewModel.ProactiveInviteCommand.Execute();
                    }
                }));
            };

            advancedRecyclerView.MvxFooterViewHolderBound += e =>
            {
                // The footer holder is hidden every time it is bound.
                e.Holder.ItemView.Visibility = ViewStates.Gone;
            };
        }

        protected override IMvxTemplateSelector ItemTemplateSelector
        {
            // Builds a new selector on every read; the base class reads it while the view is
            // inflated.
            get => new Common.TemplateSelectors.TicketsTemplateSelector();
        }

        /// <summary>
        /// Full type name plus pager position, for example
        /// "WELVIZO.Droid.Fragments.VisitorListFragment2" at position 2. Each page gets a distinct
        /// tag.
        /// </summary>
        public override string UniqueImmutableCacheTag => $"{this.GetType()}{this.PagerPosition}";

        /// <summary>
        /// Read each time the cache tag is built, so it should be set before the tag is used; until
        /// then it is 0, giving a tag ending in "0".
        /// </summary>
        public int PagerPosition { get; set; }
    }
}
