/*
 * Closes canned-response view models by tearing down the screens that show them, and it declines
 * every show request. When a CannedResponseSetContentViewModel or CannedResponseSetsListViewModel
 * is closed, it looks at the current top activity. It finishes that activity if it is a
 * CannedResponseActivity. If it is MainActivity, it pops canned-response fragments from the top of
 * the back stack.
 */
using WELVIZO.Droid.Activities;
using WELVIZO.Droid.Common.Configuration.Presenter;
using WELVIZO.ViewModels.Base;
using WELVIZO.ViewModels.Chat;
using MvvmCross;
using MvvmCross.Platforms.Android;
using MvvmCross.ViewModels;
using System.Linq;
using Android.App;
using WELVIZO.Droid.Fragments;
using SupportFragment = Android.Support.V4.App.Fragment;

namespace WELVIZO.Droid
{
    public class CannedResponseMvxSubPresenter : MvxSubpresenter
    {
        public override void HandleCloseRequest(IMvxViewModel viewModel)
        {
            base.HandleCloseRequest(viewModel);
            
            var currentActivity = MvvmCross.Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

            if (currentActivity is CannedResponseActivity)
            {
                currentActivity.Finish();
            }
            else if (currentActivity is MainActivity mainActivity)
            {
                SupportFragment currentFragment = null;

                // Example: for a back stack of [Chat, SetList, ItemList], ItemList and then
                // SetList are popped, then the top fragment is Chat, so the loop stops. The loop
                // also stops early if the back stack becomes empty.
                do
                {
                    if (mainActivity.SupportFragmentManager.BackStackEntryCount < 1)
                    {
                        break;
                    }

                    // The last fragment in the manager's list is treated as the fragment on top of
                    // the back stack.
                    currentFragment = mainActivity.SupportFragmentManager.Fragments.LastOrDefault();

                    if (currentFragment is CannedResponseItemListFragment
                        || currentFragment is CannedResponseSetListFragment)
                    {
                        mainActivity.SupportFragmentManager.PopBackStackImmediate();
                    }

                } while (currentFragment is CannedResponseItemListFragment
                    || currentFragment is CannedResponseSetListFragment);
            }
        }

        public override bool ShouldHandleCloseRequest(IMvxViewModel viewModel)
        {
            // Only these two view model types reach HandleCloseRequest; every other close request
            // is left to other presenters.
            return viewModel is CannedResponseSetContentViewModel || viewModel is CannedResponseSetsListViewModel;
        }

        public override bool ShouldHandleShowActivityRequest(MvxViewModelRequest request)
        {
            return false;
        }

        public override bool ShouldHandleShowFragmentRequest(MvxViewModelRequest request)
        {
            return false;
        }
    }
}
