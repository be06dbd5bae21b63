/*
 * Base for message observers that act on an activity held only through a weak reference, so the
 * observer does not keep a finished activity alive; subclasses call GetActivity before touching
 * it.
 */
using System;
using Android.Support.V7.App;
using WELVIZO.Messenging.Observers.Base;
using WELVIZO.Model.Utilities;
using MvvmCross.Plugin.Messenger;
using Object = Java.Lang.Object;

namespace WELVIZO.Droid.Messenging.Observers
{
    internal abstract class ActivityMessageObserver<TMessage> : MvxMessageObserver<TMessage> where TMessage : MvxMessage
    {
        readonly WeakReference<AppCompatActivity> _activityReference;

        protected ActivityMessageObserver(WeakReference<AppCompatActivity> activityReference)
            : base(false)
        {
            _activityReference = activityReference;
        }

        protected Response<AppCompatActivity> GetActivity()
        {
            AppCompatActivity activity;
            _activityReference.TryGetTarget(out activity);
            // Reports failure both when the activity was collected and when its Java peer is gone,
            // which shows as a zero Handle.
            return activity != null && activity.Handle != IntPtr.Zero
                ? new Response<AppCompatActivity>(activity)
                : new Response<AppCompatActivity>().AddErrorMessage("Activity is not available now.");
        }
    }
}
