// Stand-in for MvvmCross's Android layer (MvvmCross.Droid.Support.V7.AppCompat): only the members WELVIZO calls.
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V7.AppCompat.EventSource;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Droid.Support.V7.AppCompat.EventSource
{
    public class MvxEventSourceAppCompatActivity : AppCompatActivity
    {
        public MvxEventSourceAppCompatActivity()
        {
        }

        protected MvxEventSourceAppCompatActivity(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
    }
}

namespace MvvmCross.Droid.Support.V7.AppCompat
{
    // The view model comes from the intent (child-cache key) or is loaded for the view's view
    // model type; its lifecycle follows the activity's and the lifetime listener hears of every
    // step. SetContentView(layoutId) inflates with bindings.
    public class MvxAppCompatActivity : MvxEventSourceAppCompatActivity, IMvxAndroidView
    {
        public MvxAppCompatActivity()
        {
            BindingContext = new MvxAndroidBindingContext(() => this);
        }

        protected MvxAppCompatActivity(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            BindingContext = new MvxAndroidBindingContext(() => this);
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

        protected virtual void OnViewModelSet()
        {
        }

        public override void SetContentView(int layoutResId) => SetContentView(this.BindingInflate(layoutResId, null));

        protected override void OnCreate(Bundle bundle)
        {
            MvxAndroidSetupSingleton.EnsureSingletonAvailable(ApplicationContext).EnsureInitialized();
            base.OnCreate(bundle);
            if (ViewModel == null)
            {
                // The second argument, the saved state, is always null in this stub, so a
                // recreated activity's view model gets no restored state; MvvmCross passes it the
                // state saved in the bundle.
                ViewModel = Mvx.IoCProvider.Resolve<IMvxAndroidViewsContainer>().Load(Intent, null, MvxViewsContainer.FindViewModelType(GetType()));
            }

            Listener.OnCreate(this, bundle);
            ViewModel?.ViewCreated();
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            Listener.OnViewNewIntent(this);
        }

        protected override void OnStart()
        {
            base.OnStart();
            Listener.OnStart(this);
            ViewModel?.ViewAppearing();
        }

        protected override void OnResume()
        {
            base.OnResume();
            Listener.OnResume(this);
            ViewModel?.ViewAppeared();
        }

        protected override void OnPause()
        {
            base.OnPause();
            Listener.OnPause(this);
            ViewModel?.ViewDisappearing();
        }

        protected override void OnStop()
        {
            base.OnStop();
            Listener.OnStop(this);
            ViewModel?.ViewDisappeared();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Listener.OnDestroy(this);
            ViewModel?.ViewDestroy(IsFinishing);
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            Listener.OnSaveInstanceState(this, outState);
        }

        private static IMvxAndroidActivityLifetimeListener Listener => Mvx.IoCProvider.Resolve<IMvxAndroidActivityLifetimeListener>();
    }

    public class MvxAppCompatActivity<TViewModel> : MvxAppCompatActivity where TViewModel : class, IMvxViewModel
    {
        // The activity's own drawer toggle, where it has one.
        public void SetActionbarDrawerToggle()
        {
        }

        public MvxAppCompatActivity()
        {
        }

        protected MvxAppCompatActivity(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public new TViewModel ViewModel
        {
            get => (TViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }
    }

    // The launcher's base: ensures the setup has run when created, and starts the app (the
    // registered IMvxAppStart) once when resumed.
    public class MvxSplashScreenAppCompatActivity<TViewModel> : MvxAppCompatActivity<TViewModel> where TViewModel : class, IMvxViewModel
    {
        protected const int NoContent = 0;
        private readonly int _resourceId;

        protected MvxSplashScreenAppCompatActivity(int resourceId = NoContent)
        {
            _resourceId = resourceId;
        }

        protected override void OnCreate(Bundle bundle)
        {
            // Setup runs synchronously here, before the activity is created; the library's splash
            // screen starts initialization in the background and starts the app once it completes.
            MvxAndroidSetupSingleton.EnsureSingletonAvailable(ApplicationContext).EnsureInitialized();
            base.OnCreate(bundle);
            if (_resourceId != NoContent)
            {
                SetContentView(_resourceId);
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            var appStart = Mvx.IoCProvider.Resolve<IMvxAppStart>();
            if (!appStart.IsStarted)
            {
                appStart.Start(GetAppStartHint());
            }
        }

        protected virtual object GetAppStartHint(object hint = null) => hint;
    }

    public class MvxSplashScreenAppCompatActivity : MvxSplashScreenAppCompatActivity<MvxNullViewModel>
    {
        protected MvxSplashScreenAppCompatActivity(int resourceId = NoContent)
            : base(resourceId)
        {
        }
    }
}
