/*
 * Hosts the settings screen inside MainActivity's content frame for the main view model. It
 * inflates the preferences layout and embeds a SettingsFragment in it as a child fragment. When
 * its view is created, it turns on the action bar's up and home buttons, sets up the drawer toggle
 * and sets the toolbar title.
 */
using System;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using WELVIZO.Droid.Activities;
using WELVIZO.Droid.Fragments;
using WELVIZO.Resources;
using WELVIZO.ViewModels;
using MvvmCross;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Color = Android.Graphics.Color;

namespace WELVIZO.Droid
{
	[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, false,
		EnterAnimation = 2130771968, ExitAnimation = 2130771969)]
	public class SettingsStubFragment : BaseMvxFragment<SettingsViewModelStub, object>
	{
		private View _activityContentView;

		public SettingsStubFragment()
			: base(Resource.Layout.fragment_preferences)
		{
		}

		public SettingsStubFragment(IntPtr ptr, Android.Runtime.JniHandleOwnership handleOwnership)
			: base(ptr, handleOwnership)
		{
		}
		
		protected override void OnCreateViewInflated(View inflatedView, Bundle savedInstanceState)
		{
			base.OnCreateViewInflated(inflatedView, savedInstanceState);
			
			// The preferences live in a child fragment. Its view model comes from the IoC
			// container and is set before the commit, so OnViewModelSet already has it. A
			// child is added only when the container does not already hold one.
			if (ChildFragmentManager.FindFragmentById(Resource.Id.preference_container) == null)
			{
				var transaction = ChildFragmentManager.BeginTransaction();
				transaction.Add(Resource.Id.preference_container, new SettingsFragment() { ViewModel = Mvx.IoCProvider.Resolve<SettingsViewModel>() });
				transaction.Commit();
			}
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);

			// The result is null when the host is not a MainActivity, and each call that follows
			// is guarded for that case.
			var mainActivity = (Activity as MainActivity);
			
			(mainActivity as AppCompatActivity)?.SupportActionBar?.SetDisplayHomeAsUpEnabled(true);
			(mainActivity as AppCompatActivity)?.SupportActionBar?.SetHomeButtonEnabled(true);
			(mainActivity as AppCompatActivity)?.SupportActionBar?.SetDisplayShowTitleEnabled(true);
			
			mainActivity?.SetActionbarDrawerToggle();

			if (mainActivity != null)
			{
				// The activity's content view is looked up once and then reused on later view
				// creations.
				if (_activityContentView == null)
				{
					_activityContentView = mainActivity.FindViewById(Android.Resource.Id.Content);
				}

				// Posting delays the title change until the UI thread has finished the current
				// work, after the drawer toggle has been set up. A null resource string becomes an
				// empty title.
				_activityContentView.Post(() => { mainActivity.ToolbarTitle = UserInterface.Settings ?? string.Empty; });
			}
		}

		public override void OnPause()
		{
			base.OnPause();
		}
	}
}
