// Stand-in only (no Android counterpart): the seam through which the host program plays the Android system.
using System;
using Android.Content;

namespace Android.App
{
    public interface IAndroidSystem
    {
        void StartActivity(Context from, Intent intent);

        void FinishActivity(Activity activity);
    }

    public static partial class AndroidSystem
    {
        public static IAndroidSystem Current { get; set; }

        internal static IAndroidSystem Require()
        {
            return Current ?? throw new InvalidOperationException("No Android host is set: assign Android.App.AndroidSystem.Current first.");
        }
    }
}
