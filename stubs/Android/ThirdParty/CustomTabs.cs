// Stand-in for the Android support library custom tabs (Android.Support.CustomTabs): a launched URL becomes an ACTION_VIEW intent handed to the host.
using System;
using Android.App;
using Android.Content;

namespace Android.Support.CustomTabs
{
    public delegate void CustomTabsServiceConnectedDelegate(ComponentName name, CustomTabsClient client);

    public partial class CustomTabsClient : Java.Lang.Object
    {
    }

    public partial class CustomTabsIntent : Java.Lang.Object
    {
        private CustomTabsIntent(Intent intent)
        {
            Intent = intent;
        }

        public Intent Intent { get; }

        // Opens the URL as a browser would: an ACTION_VIEW intent started from the context.
        public void LaunchUrl(Context context, Android.Net.Uri url)
        {
            var intent = new Intent(Intent).SetData(url);
            context.StartActivity(intent);
        }

        public partial class Builder : Java.Lang.Object
        {
            private readonly Intent intent = new Intent(Intent.ActionView);

            public Builder SetToolbarColor(int color)
            {
                intent.PutExtra("android.support.customtabs.extra.TOOLBAR_COLOR", color);
                return this;
            }

            public Builder SetShowTitle(bool showTitle)
            {
                intent.PutExtra("android.support.customtabs.extra.TITLE_VISIBILITY", showTitle ? 1 : 0);
                return this;
            }

            public Builder SetStartAnimations(Context context, int enterResId, int exitResId)
            {
                intent.PutExtra("android.support.customtabs.extra.START_ANIMATIONS", enterResId + "," + exitResId);
                return this;
            }

            public Builder SetExitAnimations(Context context, int enterResId, int exitResId)
            {
                intent.PutExtra("android.support.customtabs.extra.EXIT_ANIMATIONS", enterResId + "," + exitResId);
                return this;
            }

            public CustomTabsIntent Build() => new CustomTabsIntent(intent);
        }
    }

    // The stand-in device has no custom tabs service: BindService answers false, so callers fall back to a plain ACTION_VIEW.
    public partial class CustomTabsActivityManager : Java.Lang.Object
    {
        private readonly Activity activity;

        public CustomTabsActivityManager(Activity activity)
        {
            this.activity = activity;
        }

        public event CustomTabsServiceConnectedDelegate CustomTabsServiceConnected;

        public bool BindService() => false;

        public void LaunchUrl(string url, CustomTabsIntent customTabsIntent) => customTabsIntent.LaunchUrl(activity, Android.Net.Uri.Parse(url));
    }
}
