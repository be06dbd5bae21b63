// Stand-in for MvvmCross's Android layer (MvvmCross.Platforms.Android.Views): only the members WELVIZO calls.
using System;
using Android.App;
using Android.Runtime;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android.Views
{
    public abstract class MvxAndroidApplication : Application
    {
        protected MvxAndroidApplication()
        {
        }

        protected MvxAndroidApplication(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
    }

    // Registers TMvxAndroidSetup as the setup type that MvxAndroidSetupSingleton creates.
    public abstract class MvxAndroidApplication<TMvxAndroidSetup, TApplication> : MvxAndroidApplication
        where TMvxAndroidSetup : MvxAndroidSetup, new()
        where TApplication : class, IMvxApplication, new()
    {
        protected MvxAndroidApplication()
        {
            MvxAndroidSetupSingleton.RegisterSetupType<TMvxAndroidSetup>();
        }

        protected MvxAndroidApplication(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            MvxAndroidSetupSingleton.RegisterSetupType<TMvxAndroidSetup>();
        }
    }
}
