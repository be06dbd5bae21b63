// Stand-in for MvvmCross's Android layer (MvvmCross.Droid.Support.Design): only the members WELVIZO calls.
using System;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.ViewModels;

namespace MvvmCross.Droid.Support.Design
{
    public class MvxBottomSheetDialogFragment : BottomSheetDialogFragment, IMvxFragmentView
    {
        public MvxBottomSheetDialogFragment()
        {
            BindingContext = new MvxAndroidBindingContext(() => Activity);
        }

        /// <summary>
        /// This constructor chains to the parameterless one, so the JNI handle and ownership are
        /// dropped, unlike the library's constructor, which passes both to its base.
        /// </summary>
        protected MvxBottomSheetDialogFragment(IntPtr javaReference, JniHandleOwnership transfer)
            : this()
        {
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }

        public IMvxViewModel ViewModel
        {
            get => DataContext as IMvxViewModel;
            set
            {
                DataContext = value;
                OnViewModelSet();
            }
        }

        public virtual string UniqueImmutableCacheTag => Tag;

        public virtual void OnViewModelSet()
        {
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            MvxFragmentViewLifecycle.OnCreate(this, this);
        }

        public override void OnStart()
        {
            base.OnStart();
            MvxFragmentViewLifecycle.OnStart(this);
        }

        public override void OnResume()
        {
            base.OnResume();
            MvxFragmentViewLifecycle.OnResume(this);
        }

        public override void OnPause()
        {
            base.OnPause();
            MvxFragmentViewLifecycle.OnPause(this);
        }

        public override void OnStop()
        {
            base.OnStop();
            MvxFragmentViewLifecycle.OnStop(this);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            MvxFragmentViewLifecycle.OnDestroy(this, this);
        }
    }

    public class MvxBottomSheetDialogFragment<TViewModel> : MvxBottomSheetDialogFragment where TViewModel : class, IMvxViewModel
    {
        public MvxBottomSheetDialogFragment()
        {
        }

        protected MvxBottomSheetDialogFragment(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public new TViewModel ViewModel
        {
            get => (TViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }
    }

    // Layout-only behaviours: nothing is drawn or scrolled here, so they keep no state.
    public class Behaviors
    {
        /// <summary>
        /// Both behaviours are empty Java objects here, so nothing reacts to scrolling; in
        /// MvvmCross they are CoordinatorLayout behaviours that grow or shrink the button and hide
        /// the bottom bar on nested scrolls.
        /// </summary>
        public class MvxScrollAwareGrowShrinkFABBehavior : global::Java.Lang.Object
        {
        }

        public class MvxScrollAwareTranslationHideBottomBarBehavior : global::Java.Lang.Object
        {
        }
    }
}
