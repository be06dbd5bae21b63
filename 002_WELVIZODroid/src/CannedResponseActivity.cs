/*
 * Hosts the canned-response screens as a portrait activity whose content is the fragments placed
 * into it. It sets up a toolbar with a back arrow, and it exposes ToolbarTitle so a fragment can
 * change the toolbar text. Back presses close the whole activity once only one fragment is left on
 * the back stack.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using MvvmCross.Platforms.Android.Views;
using WELVIZO.Droid.Activities.Base;
using WELVIZO.Droid.Extensions;
using WELVIZO.Droid.Fragments;
using WELVIZO.ViewModels.Chat;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Net;

namespace WELVIZO.Droid
{
    [Register("com.melnetra.welvizo.activities.CannedResponseActivity")]
    [Activity (Theme="@style/mainActivityTheme", WindowSoftInputMode = SoftInput.AdjustPan, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class CannedResponseActivity : BaseApplicationMvxActivity<CannedResponseStubViewModel, object>
    {
        Android.Support.V7.Widget.Toolbar toolbar;
        TextView _toolbarTextView;
        string _title;

        public CannedResponseActivity () {
            
        }

        public CannedResponseActivity(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership)
        {
        }

        public override int LayoutId {
            get { return Resource.Layout.activity_chat_transfer_info; }
        }

        /// <summary>
        /// Runs after the base has inflated LayoutId, so the toolbar and text views can be looked
        /// up here; _title is passed to the toolbar but stays null unless ToolbarTitle was set
        /// earlier.
        /// </summary>
        protected override void OnCreateView (Bundle bundle)
        {
            base.OnCreateView (bundle);

            SetStatusBarMargins(Resource.Id.toolbar_status_margin);

            toolbar = this.SetupToolbar(_title, Resource.Id.idtoolbar, true);

            _toolbarTextView = FindViewById<TextView>(Resource.Id.main_toolbar_TextView);

            // Each action bar call uses null-conditional access, so a missing support action bar
            // leaves the toolbar without the up arrow instead of throwing.
            SupportActionBar?.SetDisplayShowHomeEnabled(true);
            SupportActionBar?.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar?.SetDisplayShowTitleEnabled(true);
            SupportActionBar?.SetHomeAsUpIndicator(Resource.Drawable.ic_arrow_back_24dp);
        }

        public string ToolbarTitle {
            get { return _title; }
            // The value is stored even before the toolbar exists, so OnCreateView can pass it to
            // SetupToolbar later; the visible text is updated only once the toolbar has been set
            // up.
            set {
                _title = value;

                if (toolbar != null)
                {
                    _toolbarTextView.Text = value;
                }
            }
        }

        public override void OnBackPressed()
        {
            // With a count of 1 the activity finishes instead of popping its only fragment; with a
            // count of 2 the base pops the top fragment and the activity stays open.
            if (SupportFragmentManager.BackStackEntryCount <= 1)
            {
                this.Finish();
            }
            else
            {
                base.OnBackPressed();
            }
        }
    }
}
