/*
 * Shows the settings screen from the preferences XML and keeps its three preferences in step with
 * SettingsViewModel in both directions. Values from the view model reach the widgets through
 * MvvmCross bindings onto this fragment's properties, whose setters update the preference
 * controls. User edits return through PreferenceChange handlers that write to the view model. The
 * preference fields are found in OnCreatePreferences, so the property setters depend on that
 * method having run. Pending changes are saved when the fragment pauses.
 */
using System;
using System.Linq;
using Android.OS;
using Android.Support.V14.Preferences;
using Android.Support.V7.Preferences;
using Android.Widget;
using WELVIZO.Model;
using WELVIZO.ViewModels;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V7.Preference;
using SwitchPreference = Android.Support.V14.Preferences.SwitchPreference;

namespace WELVIZO.Droid
{
	[Android.Runtime.Register("com.welvizo.droid.fragments.SettingsFragment")]
	public class SettingsFragment : MvxPreferenceFragmentCompat<SettingsViewModel>
	{
		private ListPreference intervalRefreshKey;
		private SwitchPreference notificationCallbackSwitch;
		private bool _isCallbackNotificationEnabled;
		private SwitchPreference repeatedNotificationsSwitch;
		private bool _isRepeatedNotificationsEnabled;
		private string _intervalRefresh;

		public SettingsFragment() { }

		public SettingsFragment(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public bool IsCallbackNotificationEnabled
		{
			get { return _isCallbackNotificationEnabled; }
			// The setter writes straight to the switch, so it throws if OnCreatePreferences has
			// not yet filled the field.
			set
			{
				_isCallbackNotificationEnabled = value;
				notificationCallbackSwitch.Checked = value;
			}
		}

		public bool IsRepeatedChatNotificationsEnabled
		{
			get { return _isRepeatedNotificationsEnabled; }
			set
			{
				_isRepeatedNotificationsEnabled = value;
				repeatedNotificationsSwitch.Checked = value;
			}
		}

		public string IntervalRefresh
		{
			get { return _intervalRefresh; }
			set
			{
				if (_intervalRefresh != value)
				{
					int parsedValue = 0;
					// A value that is not an integer is ignored, leaving the list selection
					// unchanged.
					if (!int.TryParse(value, out parsedValue))
					{
						return;
					}
					
					// For the value "300", the entry whose IntervalInSeconds is 300 is found. Its
					// position in Entries selects the same list row, and the summary shows that
					// entry's readable text. If no entry matches, neither the selection nor the
					// summary changes.
					var intervalEntry = ViewModel.Entries.FirstOrDefault(x => x.IntervalInSeconds == parsedValue);
					if (intervalEntry != null)
					{
						var index = ViewModel.Entries.IndexOf(intervalEntry);
						intervalRefreshKey.SetValueIndex(index);
						intervalRefreshKey.Summary = $"Visitors tab reloads every {intervalEntry.IntervalHumanReadableText}.";
					}
				}
			}
		}

		private void IntervalRefreshKey_PreferenceChange(object sender, Android.Support.V7.Preferences.Preference.PreferenceChangeEventArgs e)
		{
				// The list's new value goes to the view model as a string and comes back through
				// the IntervalRefresh binding.
				ViewModel.IntervalRefreshValue = e.NewValue.ToString();
		}


		/// <summary>
		/// Loading starts once the view model is attached; the loaded values then reach the
		/// preferences through the bindings.
		/// </summary>
		public override async void OnViewModelSet()
		{
			base.OnViewModelSet();
			await ViewModel.Load();
		}

		public override void OnCreatePreferences(Bundle savedInstanceState, string rootKey)
		{
			AddPreferencesFromResource(Resource.Xml.preferences);

			// These keys must match the preferences XML, and each cast fails if the preference
			// there has a different type.
			intervalRefreshKey = (ListPreference)FindPreference("interval_refresh");
			notificationCallbackSwitch = (SwitchPreference)FindPreference("callback_notifications");
			repeatedNotificationsSwitch = (SwitchPreference)FindPreference("repeated_chat_notifications");
			intervalRefreshKey.PreferenceChange += IntervalRefreshKey_PreferenceChange;
			notificationCallbackSwitch.PreferenceChange += NotificationCallbackSwitch_PreferenceChange;
			repeatedNotificationsSwitch.PreferenceChange += RepeatedNotificationsSwitch_PreferenceChange;

			var bindingSet = this.CreateBindingSet<SettingsFragment, SettingsViewModel>();
			bindingSet.Bind(this).For(x => x.IntervalRefresh).To(x => x.IntervalRefreshValue);
			bindingSet.Bind(this).For(x => x.IsCallbackNotificationEnabled).To(x => x.IsCallbackNotificationEnabled);
			bindingSet.Bind(this).For(x => x.IsRepeatedChatNotificationsEnabled).To(x => x.IsRepeatChatNotificationsEnabled);
			bindingSet.Apply();
		}

		public override void OnPause()
		{
			base.OnPause();
			// A missing view model or CanSaveChanges being false skips the save.
			if (ViewModel?.CanSaveChanges ?? false)
			{
				ViewModel.SaveChanges.Execute();
			}
		}

		private void NotificationCallbackSwitch_PreferenceChange(object sender, Android.Support.V7.Preferences.Preference.PreferenceChangeEventArgs e)
		{
			// The switch reports a boxed Java Boolean; any other value, or null, is stored as
			// false.
			var value = e.NewValue as Java.Lang.Boolean;
			ViewModel.IsCallbackNotificationEnabled = value?.BooleanValue() ?? false;
		}

		private void RepeatedNotificationsSwitch_PreferenceChange(object sender, Android.Support.V7.Preferences.Preference.PreferenceChangeEventArgs e)
		{
			var value = e.NewValue as Java.Lang.Boolean;
			ViewModel.IsRepeatChatNotificationsEnabled = value?.BooleanValue() ?? false;
		}
	}
}
