// Stand-ins for App Center, HockeyApp and Plugin.CurrentActivity: they accept calls and keep what they were told.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;

namespace Microsoft.AppCenter
{
    public partial class AppCenter
    {
        public static string AppSecret { get; private set; }

        public static IReadOnlyList<Type> StartedServices { get; private set; } = new Type[0];

        public static bool Configured => AppSecret != null;

        /// <summary>
        /// Start only keeps the secret and the service types; unlike App Center, it starts no
        /// service and sends nothing.
        /// </summary>
        public static void Start(string appSecret, params Type[] services)
        {
            AppSecret = appSecret;
            StartedServices = services;
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public partial class Analytics
    {
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public partial class Crashes
    {
    }
}

namespace HockeyApp.Android
{
    public static partial class FeedbackManager
    {
        // Stand-in only: how often the feedback screen was asked for.
        public static int ShowFeedbackActivityCount { get; private set; }

        public static void ShowFeedbackActivity(Context context)
        {
            // Only the count goes up; HockeyApp would open its feedback screen here.
            ShowFeedbackActivityCount++;
        }
    }
}

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }

        Context AppContext { get; }
    }

    public static partial class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();
    }

    public partial class CurrentActivityImplementation : ICurrentActivity
    {
        private WeakReference<Activity> activity;

        public Activity Activity
        {
            get => activity != null && activity.TryGetTarget(out var value) ? value : null;
            set => activity = value == null ? null : new WeakReference<Activity>(value);
        }

        public Context AppContext => Application.Context;
    }
}
