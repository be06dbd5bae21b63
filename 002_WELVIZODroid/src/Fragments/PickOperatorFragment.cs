/*
 * Operator picker used in several host screens. The presentation attributes place this fragment
 * into the given container of each listed host view model and add it to the back stack.
 * TicketDetails and TicketInfoStub share one container id, and CallLogDetails, AddNewTicket and
 * AddNewCallLog share another. All selection and stacking logic comes from the base operator
 * fragment. This class only provides the concrete list fragment.
 */
using System;
using WELVIZO.Droid.ViewModels;
using WELVIZO.ViewModels;
using WELVIZO.ViewModels.Chat;
using WELVIZO.ViewModels.Tickets;
using WELVIZO.ViewModels.Operators;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using WELVIZO.ViewModels.CallLogs;

namespace WELVIZO.Droid.Fragments
{
    [MvxFragmentPresentation(typeof(TicketDetailsViewModel), 2131296299, true)]
    [MvxFragmentPresentation(typeof(MainViewModel), 2131296285, true)]
    [MvxFragmentPresentation(typeof(ChatViewModel), 2131296269, true)]
    [MvxFragmentPresentation(typeof(CallLogDetailsViewModel), 2131296266, true)]
    [MvxFragmentPresentation(typeof(TicketInfoStubViewModel), 2131296299, true)]
    [MvxFragmentPresentation(typeof(AddNewTicketViewModel), 2131296266, true)]
    [MvxFragmentPresentation(typeof(AddNewCallLogViewModel), 2131296266, true)]
    [Register("com.welvizo.droid.fragments.PickOperatorFragment")]
    public class PickOperatorFragment : BaseOperatorFragment<PickOperatorViewModel, DepartmentPickOperatorListViewModel>
    {
        /// <summary>
        /// Chains to the base constructor, which inflates agents_management_view.
        /// </summary>
        public PickOperatorFragment()
        {
        }

        public PickOperatorFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override Android.Support.V4.App.Fragment GetOperatorListFragment()
        {
            // The pushed list gets the parent's OperatorListViewModel instance itself, so the list
            // and the picker work on the same object.
            return new PickOperatorListFragment()
            {
                ViewModel = ViewModel.OperatorListViewModel
            };
        }
    }
}
