/*
 * Bootstraps the Android process: after the MvvmCross base setup it starts App Center analytics
 * and crash reporting, registers itself for activity lifecycle callbacks and initialises OneSignal
 * push. The lifecycle callbacks keep CrossCurrentActivity pointing at the newest created, started
 * or resumed activity. A counter of started activities detects when the whole app enters or leaves
 * the foreground. On each such transition the current activity's view model is told, if it is an
 * MvxAppCompatActivity whose view model implements IBaseApplicationViewModel.
 */
using System;
using System.Runtime;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Autofac;
using WELVIZO.Droid.Common.Configuration;
using WELVIZO.ViewModels.Base;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.ViewModels;
using Plugin.CurrentActivity;
using Com.OneSignal;
using Com.OneSignal.Abstractions;

namespace WELVIZO.Droid
{
	[Register("com.melnetra.welvizo.MainApplication")]
	[Application(Theme = "@style/splashTheme", Debuggable = false)]
	[Preserve(AllMembers = true)]
	public class MainApplication : MvxAppCompatApplication<Setup, DroidApplicationSetup>, Application.IActivityLifecycleCallbacks
	{
		/// <summary>
		/// Counts activities that are started but not yet stopped, despite its name; zero means
		/// nothing is visible. Moving from activity A to B starts B before A stops, so the count
		/// goes 1, 2, 1 and no background transition fires.
		/// </summary>
		private int activityResumedCount;

		//============
		// OVERRIDES
		//============
		public MainApplication(IntPtr handle, JniHandleOwnership transer) : base(handle, transer)
		{
		}

		public override void OnCreate()
		{
			base.OnCreate();

			AppCenter.Start("<APPCENTER_APP_SECRET>", typeof(Analytics), typeof(Crashes));

			// Without this registration none of the callbacks below run; OnTerminate removes it
			// again.
			RegisterActivityLifecycleCallbacks(this);

			// With InFocusDisplaying None, notifications arriving while the app is in focus are
			// not shown by OneSignal.
			OneSignal.Current.StartInit("<ONESIGNAL_APP_ID>")
				.InFocusDisplaying(OSInFocusDisplayOption.None)
				.EndInit();
		}

		public override void OnTerminate()
		{
			base.OnTerminate();

			UnregisterActivityLifecycleCallbacks(this);
		}


		//============
		// Application.IActivityLifecycleCallbacks
		//============
		public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
		{
			CrossCurrentActivity.Current.Activity = activity;
		}

		public void OnActivityDestroyed(Activity activity) { }
		public void OnActivityPaused(Activity activity) { }
		public void OnActivityResumed(Activity activity)
		{
			CrossCurrentActivity.Current.Activity = activity;
		}
		public void OnActivitySaveInstanceState(Activity activity, Bundle outState) { }
		public void OnActivityStarted(Activity activity)
		{
			// The activity is stored before the foreground check, so GoesForeground inspects the
			// activity that is starting.
			CrossCurrentActivity.Current.Activity = activity;

			if (activityResumedCount == 0)
			{
				GoesForeground();
			}

			activityResumedCount++;
		}

		public void OnActivityStopped(Activity activity)
		{
			activityResumedCount--;
			// When the last activity stops, CrossCurrentActivity still points at the most recently
			// set activity, and its view model receives the background call.
			if (activityResumedCount == 0)
			{
				GoesBackground();
			}
		}

		private void GoesForeground()
		{
			// Any activity that is not an MvxAppCompatActivity, or whose view model lacks the
			// interface, gives null, and the transition passes silently.
			var viewModel = ((CrossCurrentActivity.Current.Activity as MvxAppCompatActivity)?.ViewModel) as IBaseApplicationViewModel;
			if (viewModel != null)
			{
				// Checking IsAppInBackground keeps a repeated transition from notifying the view
				// model twice.
				if (viewModel.IsAppInBackground)
				{
					viewModel.OnAppGoesForeground();
				}
			}
		}

		private void GoesBackground()
		{
			var viewModel = ((CrossCurrentActivity.Current.Activity as MvxAppCompatActivity)?.ViewModel) as IBaseApplicationViewModel;
			if (viewModel != null)
			{
				if (!viewModel.IsAppInBackground)
				{
					viewModel.OnAppGoesBackground();
				}
			}
		}
	}
}
