/*
 * Opens a URL in an Android Custom Tab over the activity MvvmCross reports as currently on top.
 * The tab uses the app's toolbar colour, shows the page title and slides in and out.
 */
using WELVIZO.Services;
using System;

using MvvmCross;
using MvvmCross.Platforms.Android;

using Android.Support.CustomTabs;
using Android.Content;
using Android.Support.V4.Content;
using Android.Net;
using Android.Provider;
using Android.Database;
using WELVIZO.Resources;
using WELVIZO.Model.Utilities;
using WELVIZO.Services.Photos;
using WELVIZO.Services.Storage;
using Plugin.Permissions;

namespace WELVIZO.Droid.Services
{
	public class UrlDisplayService : IUrlDisplayService
	{
		public UrlDisplayService()
		{
		}

		public void Display(string url)
		{
			var activity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

			var builder = new CustomTabsIntent.Builder();
			builder.SetToolbarColor(ContextCompat.GetColor(activity, Resource.Color.primary_material_light));
			builder.SetShowTitle(true);
			// The same two animation resources are used, in swapped order, for entering and for
			// leaving the tab.
			builder.SetStartAnimations(activity, Resource.Animation.right_in, Resource.Animation.left_out);
			builder.SetExitAnimations(activity, Resource.Animation.left_out, Resource.Animation.right_in);

			var customTabsIntent = builder.Build();
			customTabsIntent.LaunchUrl(activity, Android.Net.Uri.Parse(url));
		}
	}
}
