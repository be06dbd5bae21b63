/*
 * Concrete operator list used by the picker. It adds nothing to the base list behaviour and
 * inflates agents_management_list_view through the base constructor.
 */
using System;
using Android.Runtime;
using WELVIZO.ViewModels.Operators;

namespace WELVIZO.Droid.Fragments
{
    public class PickOperatorListFragment : BaseOperatorListFragment<DepartmentPickOperatorListViewModel>
    {
        public PickOperatorListFragment()
        {
        }

        public PickOperatorListFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
