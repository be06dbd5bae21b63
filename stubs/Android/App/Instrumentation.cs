// Stand-in for Mono.Android (Android.App.Instrumentation): the host program drives applications and activities through it.
using System;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.OS;

namespace Android.App
{
    public partial class Instrumentation : Java.Lang.Object
    {
        // Creates the application as Android does: through its (IntPtr, JniHandleOwnership) constructor
        // when it has one, else its parameterless one. It becomes Application.Context at once.
        public static Application NewApplication(Type applicationType, Context context)
        {
            var ctor = applicationType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                new[] { typeof(IntPtr), typeof(Android.Runtime.JniHandleOwnership) }, null);
            var application = ctor != null
                ? (Application)ctor.Invoke(new object[] { IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer })
                : (Application)Activator.CreateInstance(applicationType);
            if (context is ContextImpl device && device != ContextImpl.Default)
            {
                device.Application = application;
            }
            return application;
        }

        public Activity NewActivity(Type activityType, Context applicationContext, Intent intent)
        {
            var activity = (Activity)Activator.CreateInstance(activityType);
            var application = applicationContext as Application ?? Application.Context as Application;
            activity.Attach(application != null ? application.BaseContext : applicationContext);
            activity.Application = application;
            activity.Intent = intent;
            return activity;
        }

        public void CallApplicationOnCreate(Application app)
        {
            app.OnCreate();
        }

        public void CallActivityOnCreate(Activity activity, Bundle icicle)
        {
            activity.PerformCreate(icicle);
            activity.State = ActivityState.Created;
            activity.Application?.Dispatch(c => c.OnActivityCreated(activity, icicle));
            activity.DispatchFragments(ActivityState.Created);
            // Android's Instrumentation runs OnPostCreate through a separate
            // CallActivityOnPostCreate step. This stub runs it here instead, at the end of
            // CallActivityOnCreate, once fragments have reached Created.
            activity.PerformPostCreate(icicle);
        }

        public void CallActivityOnStart(Activity activity)
        {
            activity.PerformStart();
            activity.State = ActivityState.Started;
            activity.Application?.Dispatch(c => c.OnActivityStarted(activity));
            activity.DispatchFragments(ActivityState.Started);
        }

        public void CallActivityOnRestart(Activity activity)
        {
            activity.PerformRestart();
        }

        public void CallActivityOnResume(Activity activity)
        {
            activity.PerformResume();
            activity.State = ActivityState.Resumed;
            activity.Application?.Dispatch(c => c.OnActivityResumed(activity));
            activity.DispatchFragments(ActivityState.Resumed);
            // Android does not build the options menu inside CallActivityOnResume. This stub does,
            // on the first resume only, while OptionsMenu is still null.
            if (activity.OptionsMenu == null)
            {
                activity.CreateOptionsMenu();
            }
        }

        public void CallActivityOnPause(Activity activity)
        {
            activity.PerformPause();
            activity.State = ActivityState.Paused;
            activity.Application?.Dispatch(c => c.OnActivityPaused(activity));
            activity.DispatchFragments(ActivityState.Paused);
        }

        public void CallActivityOnStop(Activity activity)
        {
            activity.PerformStop();
            activity.State = ActivityState.Stopped;
            activity.Application?.Dispatch(c => c.OnActivityStopped(activity));
            activity.DispatchFragments(ActivityState.Stopped);
        }

        public void CallActivityOnDestroy(Activity activity)
        {
            activity.PerformDestroy();
            activity.State = ActivityState.Destroyed;
            activity.Application?.Dispatch(c => c.OnActivityDestroyed(activity));
            activity.DispatchFragments(ActivityState.Destroyed);
        }

        public void CallActivityOnSaveInstanceState(Activity activity, Bundle outState)
        {
            activity.PerformSaveInstanceState(outState);
            activity.Application?.Dispatch(c => c.OnActivitySaveInstanceState(activity, outState));
        }

        public void CallActivityOnNewIntent(Activity activity, Intent intent)
        {
            // Android keeps the original intent in Activity.Intent until the activity calls
            // SetIntent itself. This stub replaces it before PerformNewIntent runs, so OnNewIntent
            // already sees the new intent here.
            activity.Intent = intent;
            activity.PerformNewIntent(intent);
        }

        // Stand-in only: Android's back key reaching the activity.
        public void CallActivityOnBackPressed(Activity activity)
        {
            activity.OnBackPressed();
        }

        // Stand-in only: hands a result back to the activity that asked for it.
        public void CallActivityOnActivityResult(Activity activity, int requestCode, Result resultCode, Intent data)
        {
            activity.PerformActivityResult(requestCode, resultCode, data);
        }

        // Stand-in only: a broadcast sent with Context.SendBroadcast reaches the receivers registered here.
        public static event Action<Context, Intent> BroadcastSent;

        internal static void Broadcast(Context context, Intent intent)
        {
            BroadcastSent?.Invoke(context, intent);
        }
    }
}
