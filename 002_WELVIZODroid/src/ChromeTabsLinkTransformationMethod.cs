/*
 * Rewrites web links in a TextView so that tapping them opens the page in a Chrome Custom Tab.
 * GetTransformationFormatted replaces each URLSpan whose whole URL matches urlMatchPattern with a
 * ChromeTabsUrlSpan over the same range. On click, that span builds a custom tab intent and binds
 * the custom tabs service. It launches the URL once the service connects, or falls back to the
 * normal URLSpan click if binding fails.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Support.CustomTabs;
using Android.Support.V4.Content;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Java.Util.Regex;
using Plugin.CurrentActivity;
using ICharSequence = Java.Lang.ICharSequence;

namespace WELVIZO.Droid
{
	public class ChromeTabsLinkTransformationMethod : Java.Lang.Object, ITransformationMethod
    {
		Pattern urlMatchPattern = Pattern.Compile ("(?:^|[\\W])((ht|f)tp(s?):\\/\\/|www\\.)(([\\w\\-]+\\.){1,}?([\\w\\-.~]+\\/?)*[\\p{Alnum}.,%_=?&#\\-+()\\[\\]\\*$~@!:/{};']*)", RegexOptions.Caseinsensitive | RegexOptions.Multiline | RegexOptions.Dotall);

		public ChromeTabsLinkTransformationMethod(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
		{
        }

		public ChromeTabsLinkTransformationMethod()
		{
        }

		public ICharSequence GetTransformationFormatted (ICharSequence source, 
                                               View view)
		{
			// Only a TextView whose formatted text is spannable is rewritten; any other view or
			// plain text returns source unchanged.
			if (view is TextView)
			{
				var textView = (TextView)view;

				if (!(textView.TextFormatted is ISpannable))
					return source;

				var spannable = textView.TextFormatted as ISpannable;
			    
			    // Spans are collected over the TextView's full length, not over source, and the
			    // same spannable object is changed in place and returned.
			    var spans = spannable.GetSpans(0, textView.Length(), Class.FromType(typeof(URLSpan)));

			    // Each span's start and end are read before it is removed, so the replacement span
			    // covers exactly the original range.
			    for (var i = spans.Length - 1; i >= 0; i--)
			    {
			        var urlSpan = spans[i] as URLSpan;
			        var start = spannable.GetSpanStart(urlSpan);
			        var end = spannable.GetSpanEnd(urlSpan);
			        var url = urlSpan.URL;

			        // Matches() has to match the whole URL string, not just a part of it.
			        if (urlMatchPattern.Matcher(url).Matches())
			        {
			            spannable?.RemoveSpan(urlSpan);
			            spannable?.SetSpan(new ChromeTabsUrlSpan(url), start, end, SpanTypes.ExclusiveExclusive);
			        }
			    }

		        return spannable;
			}

			return source;
		}

		public void OnFocusChanged (View view, 
            ICharSequence sourceText, bool focused, Android.Views.FocusSearchDirection direction, 
            Rect previouslyFocusedRect)
		{
		}
	}

	/// <summary>
	/// Keeps the URL of the URLSpan it replaces and overrides only what happens when the link is
	/// clicked.
	/// </summary>
	class ChromeTabsUrlSpan : URLSpan
    {
		public ChromeTabsUrlSpan(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

 		public ChromeTabsUrlSpan(Parcel src) : base(src)
		{
		}

		public ChromeTabsUrlSpan(string url) : base(url)
        {
        }

		public override void OnClick (View widget)
		{
			var crossCurrentActivity = Plugin.CurrentActivity.CrossCurrentActivity.Current;
		    
		    // Colours and animations are resolved against the current activity from
		    // CrossCurrentActivity, so a tap needs a live activity.
		    var toolbarColor = ContextCompat.GetColor(crossCurrentActivity.Activity, Resource.Color.charcoal);
 
		    var customTabIntent = new CustomTabsIntent.Builder()
				.SetToolbarColor(toolbarColor)
				.SetShowTitle(false)
				.SetStartAnimations(crossCurrentActivity.Activity, Resource.Animation.slide_in_right, Resource.Animation.slide_out_left)
				.SetExitAnimations(crossCurrentActivity.Activity, Resource.Animation.slide_in_right, Resource.Animation.slide_out_left)
				.Build();

		    var customTabsManager = new CustomTabsActivityManager(crossCurrentActivity.Activity);
 
		    // LaunchUrl runs only in the service-connected callback, so the page opens after
		    // BindService succeeds and the connection is reported.
		    customTabsManager.CustomTabsServiceConnected +=
		        delegate(ComponentName name, CustomTabsClient client)
		        {
		            customTabsManager.LaunchUrl(URL, customTabIntent);
		        };

		    if (!customTabsManager.BindService())
		        // if binding to the custom tabs service fails, open the url the default way
		        base.OnClick(widget);
		}
	}
}
