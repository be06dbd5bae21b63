/*
 * Shows a department list first and stacks an operator list over it each time the department
 * selection flag changes. When the view is inflated, the fragment binds its
 * IsAnyDepartmentSelected property to the view model's property of the same name. It then adds the
 * department list, unless the container already holds a fragment. After that, each change of the
 * flag either pops the operator list off the back stack or pushes a new one built by the subclass
 * in GetOperatorListFragment.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using WELVIZO.Model.Utilities;
using WELVIZO.ViewModels.Base.Operators;
using MvvmCross.Binding.BindingContext;

namespace WELVIZO.Droid.Fragments
{
    public abstract class BaseOperatorFragment<TViewModel, TListViewModel> : BaseMvxFragment<TViewModel, WrappedValueType<bool>>
        where TViewModel : BaseOperatorViewModel<TListViewModel> 
        where TListViewModel : BaseOperatorListViewModel
    {
        /// <summary>
        /// Backing value for the bound property; the fragment acts only when this changes.
        /// </summary>
        private bool isAnyDepartmentSelected;

        public BaseOperatorFragment() : base(Resource.Layout.agents_management_view)
        {
        }

        public BaseOperatorFragment(IntPtr javaReference, JniHandleOwnership transfer) 
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Subclasses build the operator list fragment here; it is called each time the list is
        /// pushed.
        /// </summary>
        protected abstract Fragment GetOperatorListFragment();
        
        protected override void OnCreateViewInflated(View inflatedView, Bundle savedInstanceState)
        {
            base.OnCreateViewInflated(inflatedView, savedInstanceState);

            this.CreateBindingSet<BaseOperatorFragment<TViewModel, TListViewModel>, TViewModel>()
                .Bind(this)
                .For(x => x.IsAnyDepartmentSelected)
                .To(x => x.IsAnyDepartmentSelected)
                .Apply();

            // Skips the add when the container already holds a fragment, so a view rebuilt with
            // restored children does not get a second department list under the first.
            if (ChildFragmentManager.FindFragmentById(Resource.Id.frameLayoutFragmentContainer) == null)
            {
                ShowDepartmentFragment();
            }
        }

        public bool IsAnyDepartmentSelected
        {
            get { return isAnyDepartmentSelected; }
            set
            {
                // Equal values do nothing, so a binding that re-sends the same value neither
                // pushes nor pops.
                if (isAnyDepartmentSelected != value)
                {
                    isAnyDepartmentSelected = value;

                    // The branch depends only on how many child fragments exist, not on whether
                    // the flag became true or false. Two or more means the operator list sits over
                    // the department list and is popped; fewer means only the department list is
                    // present and the operator list is pushed.
                    if (ChildFragmentManager.Fragments.Count >= 2)
                    {
                        ChildFragmentManager.PopBackStack();
                    }
                    else
                    {
                        ShowOperatorListFragment();
                    }
                }
            }
        }

        private void ShowDepartmentFragment()
        {
            var transaction = ChildFragmentManager.BeginTransaction();
            transaction.Add(Resource.Id.frameLayoutFragmentContainer,
                new DepartmentListFragment
                {
                    ViewModel = ViewModel.DepartmentListViewModel
                });

            // The department list is not added to the back stack, so the pop in the setter can
            // remove only the operator list and leaves the department list as the base.
            transaction.CommitAllowingStateLoss();
        }

        private void ShowOperatorListFragment()
        {
            // The "OperatorListFragment" back-stack entry is the one that PopBackStack in the
            // setter reverses.
            ChildFragmentManager.BeginTransaction()
                .Add(Resource.Id.frameLayoutFragmentContainer, GetOperatorListFragment())
                .AddToBackStack("OperatorListFragment")
                .SetCustomAnimations(Resource.Animation.grow_from_bottom_left_to_top_right_expand,
                    Resource.Animation.grow_from_top_right_to_bottom_left_contract,
                    Resource.Animation.grow_from_bottom_left_to_top_right_expand,
                    Resource.Animation.grow_from_top_right_to_bottom_left_contract)
                .Commit();
        }

    }
}
