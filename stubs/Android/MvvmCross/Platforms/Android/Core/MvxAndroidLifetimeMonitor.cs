// Stand-in for MvvmCross's Android layer (MvvmCross.Platforms.Android.Core): only the members WELVIZO calls.
using System;
using Android.App;
using Android.OS;

namespace MvvmCross.Platforms.Android.Core
{
    public enum MvxActivityEvent
    {
        Created,
        Started,
        Resumed,
        Paused,
        Stopped,
        Destroyed,
        NewIntent,
        SaveInstanceState
    }

    public class MvxActivityEventArgs : EventArgs
    {
        public MvxActivityEventArgs(Activity activity, MvxActivityEvent activityEvent)
        {
            Activity = activity;
            ActivityEvent = activityEvent;
        }

        public Activity Activity { get; }

        public MvxActivityEvent ActivityEvent { get; }
    }

    public interface IMvxAndroidActivityLifetimeListener
    {
        void OnCreate(Activity activity, Bundle bundle);

        void OnStart(Activity activity);

        void OnResume(Activity activity);

        void OnPause(Activity activity);

        void OnStop(Activity activity);

        void OnDestroy(Activity activity);

        void OnViewNewIntent(Activity activity);

        void OnSaveInstanceState(Activity activity, Bundle outState);

        event EventHandler<MvxActivityEventArgs> ActivityChanged;
    }

    // Fed by the Mvx activities; reports every lifecycle step as ActivityChanged.
    public class MvxAndroidLifetimeMonitor : IMvxAndroidActivityLifetimeListener
    {
        public event EventHandler<MvxActivityEventArgs> ActivityChanged;

        public void OnCreate(Activity activity, Bundle bundle) => Raise(activity, MvxActivityEvent.Created);

        public void OnStart(Activity activity) => Raise(activity, MvxActivityEvent.Started);

        public void OnResume(Activity activity) => Raise(activity, MvxActivityEvent.Resumed);

        public void OnPause(Activity activity) => Raise(activity, MvxActivityEvent.Paused);

        public void OnStop(Activity activity) => Raise(activity, MvxActivityEvent.Stopped);

        public void OnDestroy(Activity activity) => Raise(activity, MvxActivityEvent.Destroyed);

        public void OnViewNewIntent(Activity activity) => Raise(activity, MvxActivityEvent.NewIntent);

        public void OnSaveInstanceState(Activity activity, Bundle outState) => Raise(activity, MvxActivityEvent.SaveInstanceState);

        /// <summary>
        /// The stub only reports each step as ActivityChanged. Unlike MvvmCross's monitor, it keeps
        /// no count of created activities and no current top activity, and raises no app lifetime
        /// events such as Launched.
        /// </summary>
        private void Raise(Activity activity, MvxActivityEvent activityEvent)
            => ActivityChanged?.Invoke(this, new MvxActivityEventArgs(activity, activityEvent));
    }
}
