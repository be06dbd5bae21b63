// Stand-in for MvvmCross's Android layer (MvvmCross.Droid.Support.V7.AppCompat): only the members WELVIZO calls.
using System;
using Android.Runtime;
using MvvmCross.Binding.Binders;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;

namespace MvvmCross.Droid.Support.V7.AppCompat
{
    public abstract class MvxAppCompatSetup : MvxAndroidSetup
    {
        protected override IMvxAndroidViewPresenter CreateViewPresenter() => new MvxAppCompatViewPresenter(AndroidViewAssemblies);

        protected override void FillBindingNames(IMvxBindingNameRegistry registry)
        {
            base.FillBindingNames(registry);
            registry.AddOrOverwrite(typeof(MvxRecyclerView), "ItemsSource");
        }
    }

    public class MvxAppCompatSetup<TApplication> : MvxAppCompatSetup where TApplication : class, IMvxApplication, new()
    {
        protected override IMvxApplication CreateApp() => new TApplication();
    }

    public class MvxAppCompatApplication<TMvxAndroidSetup, TApplication> : MvxAndroidApplication<TMvxAndroidSetup, TApplication>
        where TMvxAndroidSetup : MvxAndroidSetup, new()
        where TApplication : class, IMvxApplication, new()
    {
        public MvxAppCompatApplication()
        {
        }

        public MvxAppCompatApplication(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
    }

    // The AppCompat widgets need no bindings beyond the Android defaults here.
    public static class MvxAppCompatSetupHelper
    {
        /// <summary>
        /// This registers nothing; MvvmCross's helper adds target bindings for AppCompat widgets
        /// such as the toolbar and the search view.
        /// </summary>
        public static void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
        }
    }
}
