/*
 * Drives the tablet call-log details pane, which shows one of three fragments in the
 * filter_content container: general, notes or history. OnViewInflated shows the first one, and
 * each later change of SelectedIndex replaces the container's fragment with a freshly built one.
 * Every fragment gets its own view model wrapping the same CallLogDetailsViewModel from the stub
 * view model, so the tabs share one details object.
 */
using System;
using Android.Support.V4.App;
using WELVIZO.Droid.Activities.Tablet.Details;
using WELVIZO.Droid.ViewModels;
using WELVIZO.ViewModels.Tablet.CallLog;
using WELVIZO.ViewModels.Tabs;

namespace WELVIZO.Droid.ViewControllers.CallbackNavigation
{
    public class TabletCallbackDetailsNavigationViewController
    {
        private readonly FragmentManager _fragmentManager;
        private readonly CallLogDetailsStubViewModel _callLogDetailsStubViewModel;
        private int _selectedIndex;

        public TabletCallbackDetailsNavigationViewController(FragmentManager fragmentManager, CallLogDetailsStubViewModel callLogDetailsStubViewModel)
        {
            _fragmentManager = fragmentManager;
            _callLogDetailsStubViewModel = callLogDetailsStubViewModel;
        }

        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                // Setting the same index again does nothing, so a repeated selection doesn't
                // rebuild the fragment. Because the field starts at 0, setting 0 before any other
                // index is a no-op, so OnViewInflated shows index 0 directly.
                if (_selectedIndex != value)
                {
                    _selectedIndex = value;
                    ReplaceFragment(_selectedIndex);
                }
            }
        }

        public void OnViewInflated()
        {
            ReplaceFragment(0);
        }

        private void ReplaceFragment(int forIndex)
        {
            _fragmentManager.BeginTransaction().Replace(Resource.Id.filter_content, GetFragment(forIndex)).Commit();
        }

        private Android.Support.V4.App.Fragment GetFragment(int forIndex)
        {
            // Index 0 gives general and 1 gives notes; any other index below 3, negatives
            // included, falls through to history.
            if (forIndex >= 3)
            {
                throw new InvalidOperationException();
            }
            
            if (forIndex == 0)
            {
                return new CallbackDetailsGeneralFragment
                {
                    ViewModel = new CallLogDetailsGeneralViewModel(_callLogDetailsStubViewModel.CallLogDetailsViewModel)
                };
            }

            if (forIndex == 1)
            {
                return new CallbackDetailsNotesFragment
                {
                    ViewModel = new CallLogDetailsNotesViewModel(_callLogDetailsStubViewModel.CallLogDetailsViewModel)
                };
            }

            return new CallbackDetailsHistoryFragment
            {
                ViewModel = new CallLogDetailsHistoryViewModel(_callLogDetailsStubViewModel.CallLogDetailsViewModel)
            };
        }
    }
}
