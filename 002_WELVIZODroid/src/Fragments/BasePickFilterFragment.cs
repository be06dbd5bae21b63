/*
 * Abstract base for pick-filter fragments: it restricts the view model to PickFilterViewModel, and
 * its parameterless constructor inflates the FragmentPickFilter layout. The IntPtr constructor
 * serves the Android runtime when it rebuilds the managed wrapper.
 */
using System;

using Android.OS;
using Android.Views;

using WELVIZO.ViewModels.Tickets;
using WELVIZO.ViewModels.Tickets.Filter;

namespace WELVIZO.Droid.Fragments
{
    [global::Android.Runtime.Register("com.welvizo.droid.fragments.BasePickFilterFragment")]
    public abstract class BasePickFilterFragment<TViewModel> : BaseMvxFragment<TViewModel, string>
         where TViewModel : PickFilterViewModel
    {
        public BasePickFilterFragment() : base(Resource.Layout.FragmentPickFilter) { }

        public BasePickFilterFragment(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected override void OnCreateViewInflated(View inflatedView, Bundle savedInstanceState)
        {
            base.OnCreateViewInflated(inflatedView, savedInstanceState);
        }
    }
}
