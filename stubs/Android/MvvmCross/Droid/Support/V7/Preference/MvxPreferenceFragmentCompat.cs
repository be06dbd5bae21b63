// Stand-in for MvvmCross's Android layer (MvvmCross.Droid.Support.V7.Preference): only the members WELVIZO calls.
using System;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Preferences;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.ViewModels;

namespace MvvmCross.Droid.Support.V7.Preference
{
    public abstract class MvxPreferenceFragmentCompat : PreferenceFragmentCompat, IMvxFragmentView
    {
        protected MvxPreferenceFragmentCompat()
        {
            BindingContext = new MvxAndroidBindingContext(() => Activity);
        }

        /// <summary>
        /// The Java handle and ownership arguments are ignored in this stub, which only runs the
        /// parameterless constructor. MvvmCross passes them on to the base fragment constructor.
        /// </summary>
        protected MvxPreferenceFragmentCompat(IntPtr javaReference, JniHandleOwnership transfer)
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

    public abstract class MvxPreferenceFragmentCompat<TViewModel> : MvxPreferenceFragmentCompat where TViewModel : class, IMvxViewModel
    {
        protected MvxPreferenceFragmentCompat()
        {
        }

        protected MvxPreferenceFragmentCompat(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public new TViewModel ViewModel
        {
            get => (TViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }
    }

    // The preference widgets need no bindings beyond the Android defaults here.
    public static class MvxPreferenceSetupHelper
    {
        /// <summary>
        /// This stub registers nothing, unlike MvvmCross, whose helper adds target bindings for the
        /// preference widget types.
        /// </summary>
        public static void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
        }
    }
}
