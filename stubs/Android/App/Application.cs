// Stand-in for Mono.Android (Android.App.Application): only the members WELVIZO calls.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;

namespace Android.App
{
    // An Application becomes the current one (Application.Context) as soon as it is constructed,
    // attached to the device's context (ContextImpl.Default), as Android does when it starts the process.
    public partial class Application : ContextWrapper
    {
        private static Application current;
        private readonly List<IActivityLifecycleCallbacks> lifecycleCallbacks = new List<IActivityLifecycleCallbacks>();

        public Application()
        {
            MakeCurrent();
        }

        protected Application(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            MakeCurrent();
        }

        // The application context of the running app (the current Application).
        public static Context Context => (Context)current ?? ContextImpl.Default;

        // The main thread's context (set by the host that plays Android's main thread).
        public static System.Threading.SynchronizationContext SynchronizationContext { get; set; }

        public override Context ApplicationContext => this;

        public virtual void OnCreate()
        {
        }

        public virtual void OnTerminate()
        {
        }

        public virtual void OnLowMemory()
        {
        }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
        {
            lock (lifecycleCallbacks)
            {
                lifecycleCallbacks.Add(callback);
            }
        }

        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
        {
            lock (lifecycleCallbacks)
            {
                lifecycleCallbacks.Remove(callback);
            }
        }

        internal void Dispatch(Action<IActivityLifecycleCallbacks> call)
        {
            IActivityLifecycleCallbacks[] callbacks;
            lock (lifecycleCallbacks)
            {
                callbacks = lifecycleCallbacks.ToArray();
            }
            foreach (var callback in callbacks)
            {
                call(callback);
            }
        }

        private void MakeCurrent()
        {
            current = this;
            var device = ContextImpl.Default;
            device.Application = this;
            Attach(device);
        }

        public interface IActivityLifecycleCallbacks : Android.Runtime.IJavaObject
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);

            void OnActivityStarted(Activity activity);

            void OnActivityResumed(Activity activity);

            void OnActivityPaused(Activity activity);

            void OnActivityStopped(Activity activity);

            void OnActivitySaveInstanceState(Activity activity, Bundle outState);

            void OnActivityDestroyed(Activity activity);
        }
    }

    public partial class Service : ContextWrapper
    {
        public Service()
        {
            Attach(Application.Context);
        }

        protected Service(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Attach(Application.Context);
        }

        public Application Application => Application.Context as Application;

        public virtual void OnCreate()
        {
        }

        public virtual void OnDestroy()
        {
        }

        public virtual IBinder OnBind(Intent intent) => null;

        /// <summary>
        /// The empty body means nothing stops here and OnDestroy is never called, unlike Android,
        /// where StopSelf ends the service and the system calls OnDestroy.
        /// </summary>
        public void StopSelf()
        {
        }
    }

    public partial class IntentService : Service
    {
        public IntentService()
        {
        }

        protected IntentService(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected virtual void OnHandleIntent(Intent intent)
        {
        }

        // Stand-in only: delivers an intent to the service as Android's worker thread would.
        public void HandleIntent(Intent intent) => OnHandleIntent(intent);
    }
}
