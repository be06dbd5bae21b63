/*
 * Concrete pick-filter fragment that adds a search box feeding the view model's SearchQuery. After
 * base inflation it wires the search view. Text changes are written to the view model, taps on the
 * view or its inner text field expand it, the close and magnifier icons are tinted black, and the
 * text field gets padding and a custom background. OnDestroy forces a collection after base
 * teardown.
 */
using System;

using Android.Content.Res;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;

using WELVIZO.ViewModels;
using WELVIZO.ViewModels.Tickets;

using MvvmCross.Platforms.Android.Presenters.Attributes;
using WELVIZO.ViewModels.Tickets.Filter;

namespace WELVIZO.Droid.Fragments
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true)]
    [global::Android.Runtime.Register("com.welvizo.droid.fragments.PickFilterFragment")]
    public class PickFilterFragment : BasePickFilterFragment<PickFilterViewModel>
    {
        public PickFilterFragment() : base() { }

        public PickFilterFragment(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected override void OnCreateViewInflated(View inflatedView, Bundle savedInstanceState)
        {
            base.OnCreateViewInflated(inflatedView, savedInstanceState);

            var searchView = inflatedView.FindViewById<Android.Support.V7.Widget.SearchView>(Resource.Id.searchView);

            searchView.QueryTextChange += (e, a) =>
            {
                // Null text is stored as an empty string; changes that arrive before a ViewModel
                // exists are dropped.
                if (ViewModel != null) { ViewModel.SearchQuery = a.NewText ?? string.Empty; }
            };

            searchView.Click += (e, a) =>
            {
                // Expands only while iconified, so tapping an already open box does not expand it
                // again.
                if (searchView.Iconified)
                {
                    searchView.OnActionViewExpanded();
                }
            };

            ImageView closeButton = searchView.FindViewById<ImageView>(Resource.Id.search_close_btn);
            ImageView searchHints = searchView.FindViewById<ImageView>(Resource.Id.search_mag_icon);
            closeButton.SetColorFilter(Android.Graphics.Color.Black);
            searchHints.SetColorFilter(Android.Graphics.Color.Black);
            Android.Views.View editText = searchView.FindViewById(Resource.Id.search_src_text);

            editText.Click += (e, a) =>
            {
                // Handles the same expansion for taps that land on the inner text field.
                if (searchView.Iconified)
                {
                    searchView.OnActionViewExpanded();
                }
            };

            editText.SetPadding(0,8,0,8);

            //Setting up the search filter line:
            editText.SetBackgroundResource(Resource.Drawable.searchFilter);
            // Called last so that the search view does not keep focus once setup is done.
            searchView.ClearFocus();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            GarbageCollectorHelper.Instance.ForceCollect();
        }
    }
}
