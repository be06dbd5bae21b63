// Stand-in for Mono.Android (Android.App.Activity): only the members WELVIZO calls, plus the lifecycle Instrumentation drives.
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1
    }

    // Stand-in only: where an activity is in its lifecycle.
    public enum ActivityState
    {
        Initialized,
        Created,
        Started,
        Resumed,
        Paused,
        Stopped,
        Destroyed
    }

    public partial class Activity : ContextThemeWrapper
    {
        private Application application;
        private Window window;
        private LayoutInflater layoutInflater;
        private MenuInflater menuInflater;
        private string title;

        public Activity()
        {
        }

        protected Activity(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Application Application
        {
            get => application ?? Application.Context as Application;
            internal set => application = value;
        }

        public override Context ApplicationContext => (Context)Application ?? base.ApplicationContext;

        public Intent Intent { get; set; }

        // Stand-in only: the lifecycle state Instrumentation has moved the activity to.
        public ActivityState State { get; internal set; }

        public bool IsFinishing { get; private set; }

        public bool IsDestroyed => State == ActivityState.Destroyed;

        public Window Window => window ?? (window = new Window(this));

        public IWindowManager WindowManager => (IWindowManager)GetSystemService(WindowService);

        public LayoutInflater LayoutInflater => layoutInflater ?? (layoutInflater = LayoutInflater.From(this));

        public virtual MenuInflater MenuInflater => menuInflater ?? (menuInflater = new MenuInflater(this));

        public string Title
        {
            get => title ?? string.Empty;
            set
            {
                title = value;
                OnTitleChanged(value);
            }
        }

        public Java.Lang.ICharSequence TitleFormatted
        {
            get => title == null ? null : new Java.Lang.String(title);
            set => Title = value?.ToString();
        }

        public View CurrentFocus => Window.CurrentFocus;

        // Stand-in only: the options menu once it has been created (after the first resume).
        public IMenu OptionsMenu { get; private set; }

        // Stand-in only: the last pair handed to OverridePendingTransition.
        public Tuple<int, int> PendingTransition { get; private set; }

        // Stand-in only: the last result set with SetResult.
        public Result ResultCode { get; private set; }

        public Intent ResultData { get; private set; }

        public virtual void SetContentView(int layoutResId) => Window.SetContentView(layoutResId);

        public virtual void SetContentView(View view) => Window.SetContentView(view);

        public virtual void SetContentView(View view, ViewGroup.LayoutParams @params) => Window.SetContentView(view, @params);

        public View FindViewById(int id) => Window.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => View.CastView<T>(FindViewById(id));

        public override void StartActivity(Intent intent) => AndroidSystem.Require().StartActivity(this, intent);

        /// <summary>
        /// requestCode is dropped in this stub, unlike Android, which hands it back to
        /// OnActivityResult with the started activity's result.
        /// </summary>
        public virtual void StartActivityForResult(Intent intent, int requestCode) => AndroidSystem.Require().StartActivity(this, intent);

        public virtual void Finish()
        {
            if (IsFinishing)
            {
                return;
            }
            IsFinishing = true;
            AndroidSystem.Require().FinishActivity(this);
        }

        public void SetResult(Result resultCode)
        {
            ResultCode = resultCode;
        }

        public void SetResult(Result resultCode, Intent data)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        /// <summary>
        /// The action always runs at once on the calling thread in this stub. Android posts it to
        /// the UI thread when it is called from another thread.
        /// </summary>
        public void RunOnUiThread(Action action) => action();

        public void OverridePendingTransition(int enterAnim, int exitAnim)
        {
            PendingTransition = Tuple.Create(enterAnim, exitAnim);
        }

        public virtual void InvalidateOptionsMenu()
        {
            if (OptionsMenu != null)
            {
                CreateOptionsMenu();
            }
        }

        public virtual bool DispatchTouchEvent(MotionEvent ev) => Window.DecorView.DispatchTouchEvent(ev);

        public virtual void OnBackPressed()
        {
            Finish();
        }

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;

        public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        // Android's route for a tapped menu item: the activity first, then (FragmentActivity) its fragments.
        public virtual bool OnMenuItemSelected(int featureId, IMenuItem item) => OnOptionsItemSelected(item);

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Permission[] grantResults)
        {
        }

        public virtual void OnWindowFocusChanged(bool hasFocus)
        {
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnPostCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnRestart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPostResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        protected virtual void OnSaveInstanceState(Bundle outState)
        {
        }

        protected virtual void OnRestoreInstanceState(Bundle savedInstanceState)
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        protected virtual void OnTitleChanged(string title)
        {
        }

        // Hooks for FragmentActivity: move the fragments with the activity.
        internal virtual void DispatchFragments(ActivityState state)
        {
        }

        internal virtual void DispatchFragmentsCreateOptionsMenu(IMenu menu)
        {
        }

        internal void CreateOptionsMenu()
        {
            var menu = new MenuBuilder(this) { ItemSelected = item => OnMenuItemSelected(0, item) };
            // The bool results of OnCreateOptionsMenu and OnPrepareOptionsMenu are ignored here,
            // so the menu is always kept. On Android, a false result leaves the menu unshown.
            OnCreateOptionsMenu(menu);
            DispatchFragmentsCreateOptionsMenu(menu);
            OnPrepareOptionsMenu(menu);
            OptionsMenu = menu;
        }

        internal void PerformCreate(Bundle bundle) => OnCreate(bundle);

        internal void PerformPostCreate(Bundle bundle) => OnPostCreate(bundle);

        internal void PerformStart() => OnStart();

        internal void PerformRestart() => OnRestart();

        internal void PerformResume()
        {
            OnResume();
            OnPostResume();
        }

        internal void PerformPause() => OnPause();

        internal void PerformStop() => OnStop();

        internal void PerformDestroy() => OnDestroy();

        internal void PerformNewIntent(Intent intent) => OnNewIntent(intent);

        internal void PerformSaveInstanceState(Bundle outState) => OnSaveInstanceState(outState);

        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }

        public string Label { get; set; }

        public string Icon { get; set; }

        public string Name { get; set; }

        public string Theme { get; set; }

        public bool NoHistory { get; set; }

        public bool Exported { get; set; }

        public bool ClearTaskOnLaunch { get; set; }

        public bool HardwareAccelerated { get; set; }

        public LaunchMode LaunchMode { get; set; }

        public ScreenOrientation ScreenOrientation { get; set; }

        public ConfigChanges ConfigurationChanges { get; set; }

        public SoftInput WindowSoftInputMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class ApplicationAttribute : Attribute
    {
        public string Label { get; set; }

        public string Icon { get; set; }

        public string Theme { get; set; }

        public bool Debuggable { get; set; }

        public bool AllowBackup { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class ServiceAttribute : Attribute
    {
        public string Name { get; set; }

        public bool Exported { get; set; }

        public bool Enabled { get; set; } = true;

        public string Permission { get; set; }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
        KeyboardHidden = 32,
        ScreenSize = 1024
    }
}
