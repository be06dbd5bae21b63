/*
 * Provides the shared operator-list screen. After inflation, the recycler view pauses image
 * loading while scrolling. Each time the expandable adapter binds a child item, the handler
 * colours the avatar initials to suit the night mode and wires a tap that passes the item's data
 * context to the view model's ItemTapped command. On destroy, after the base teardown, it asks
 * GarbageCollectorHelper to force a collection.
 */
using System;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using WELVIZO.Droid.Common.Imaging;
using WELVIZO.Droid.Extensions;
using WELVIZO.Droid.Extensions.ActionWrappers;
using WELVIZO.Model.ServiceObjects.People;
using WELVIZO.ViewModels.Base;
using WELVIZO.ViewModels.Base.Operators;
using MvvmCross.AdvancedRecyclerView;
using MvvmCross.AdvancedRecyclerView.Data.EventArguments;
using MvvmCross.Platforms.Android;
using MvvmCross.ViewModels;

namespace WELVIZO.Droid.Fragments
{
    [Register("com.welvizo.droid.fragments.BaseOperatorListFragment")]
    public abstract class BaseOperatorListFragment<TViewModel> : BaseMvxFragment<TViewModel, string>
        where TViewModel : BaseOperatorListViewModel
    {
        public BaseOperatorListFragment() : base(Resource.Layout.agents_management_list_view)
        {
        }

        public BaseOperatorListFragment(IntPtr javaReference, JniHandleOwnership transfer) 
            : base(javaReference, transfer)
        {
        }

        protected override void OnCreateViewInflated(View inflatedView, Bundle savedInstanceState)
        {
            base.OnCreateViewInflated(inflatedView, savedInstanceState);

            var recyclerView = inflatedView.FindViewById<MvxAdvancedRecyclerView>(Resource.Id.advancedRecyclerView);
            recyclerView.AddOnScrollListener(new PauseImageLoadingScrollListener());
     
            (recyclerView.AdvancedRecyclerViewAdapter
                as MvvmCross.AdvancedRecyclerView.Adapters.Expandable.MvxExpandableItemAdapter).ChildItemBound
                +=  (e) =>
                {
                    Android.Content.Res.UiMode modes;
                    bool nightmode = false;
                    // Below SDK level 8 the night-mode check is skipped, so nightmode stays false
                    // and the initials are black.
                    if ((int)Build.VERSION.SdkInt >= 8)
                    {
                        modes = Context.Resources.Configuration.UiMode;
                        // Masking keeps only the night bits of UiMode, so the other mode flags
                        // cannot affect the comparison with NightYes.
                        modes &= Android.Content.Res.UiMode.NightMask;
                        if (modes == Android.Content.Res.UiMode.NightYes)
                            nightmode = true;
                    }
                    var view = e.ViewHolder.ItemView;
                    // White initials on a night background, black otherwise.
                    view.FindViewById<AvatarView>(Resource.Id.avatarView).InitialsTextColor = nightmode ? Color.White : Color.Black;

                    // The listener is set again on every bind and replaces the previous one, so a
                    // recycled row sends the data context of the item it now shows.
                    view.SetOnClickListener(new ViewClickActionWrapper(() => ViewModel.ItemTapped.Execute(e.DataContext)));
                };

        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            GarbageCollectorHelper.Instance.ForceCollect();
        }
    }
}
