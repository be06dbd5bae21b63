// Stand-in for MvvmCross's Android layer (MvvmCross.Droid.Support.V4): only the members WELVIZO calls.
using System;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V4.EventSource;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.ViewModels;

namespace MvvmCross.Droid.Support.V4.EventSource
{
    /// <summary>
    /// In this stub the fragment raises no lifecycle events; MvvmCross's event-source fragment
    /// overrides each lifecycle step to raise events for listeners. This stub's MvxFragment calls
    /// MvxFragmentViewLifecycle from its own overrides instead.
    /// </summary>
    public class MvxEventSourceFragment : Fragment
    {
        public MvxEventSourceFragment()
        {
        }

        protected MvxEventSourceFragment(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
    }
}

namespace MvvmCross.Droid.Support.V4
{
    public class MvxFragment : MvxEventSourceFragment, IMvxFragmentView
    {
        public MvxFragment()
        {
            BindingContext = new MvxAndroidBindingContext(() => Activity);
        }

        protected MvxFragment(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            BindingContext = new MvxAndroidBindingContext(() => Activity);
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

    public class MvxFragment<TViewModel> : MvxFragment where TViewModel : class, IMvxViewModel
    {
        public MvxFragment()
        {
        }

        protected MvxFragment(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public new TViewModel ViewModel
        {
            get => (TViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }

        public MvxFluentBindingDescriptionSet<MvxFragment<TViewModel>, TViewModel> CreateBindingSet()
            => this.CreateBindingSet<MvxFragment<TViewModel>, TViewModel>();
    }
}
