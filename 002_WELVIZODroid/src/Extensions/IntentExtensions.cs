/*
 * Takes push notification data held as a JSON string in an intent's extras and removes it from the
 * intent. It then passes that data as a OneSignal notification to the presenter resolved through
 * MvvmCross.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Com.OneSignal.Abstractions;
using WELVIZO.Services.Notifications.Presenter;
using MvvmCross;
using Newtonsoft.Json;

namespace WELVIZO.Droid.Extensions
{
	public static class IntentExtensions
	{
		/// <summary>
		/// Handles and clears push notification data in intent extras
		/// </summary>
		/// <param name="intent">The intent</param>
		public static void TryHandleAndClearPushIntentData(this Intent intent)
		{
			if (intent?.Extras?.ContainsKey("PushCustomDataJson") == true)
			{
				var customDataString = intent.Extras.GetString("PushCustomDataJson");
				// Removing the extra first means a repeat call on the same intent finds no key and
				// dispatches nothing.
				intent.RemoveExtra("PushCustomDataJson");

				var customData = JsonConvert.DeserializeObject<Dictionary<string, string>>(customDataString);

				// The notification is marked as received while the app is out of focus, with an
				// empty title and body; null values in the JSON become empty strings.
				var notification = new OSNotification
				{
					isAppInFocus = false,
					payload = new OSNotificationPayload
					{
						title = string.Empty,
						body = string.Empty,
						additionalData = customData.ToDictionary(x => x.Key ?? string.Empty,
							x => (object)(x.Value ?? string.Empty))
					},
				};

				Mvx.Resolve<IRemoteNotificationsPresenter>().Handle(notification);
			}
		}
	}
}
