/*
 * Binds a boolean view model value to a ViewGroup, cross-fading between its loading progress view
 * and its list holder. When the value is true, the progress view fades out and the list fades in;
 * when false, the reverse happens.
 */
using System;
using Android.Views;
using WELVIZO.ViewModels.Chat;
using MvvmCross.Platforms.Android.Binding.Target;
using MvvmCross.Binding;
using static Android.Resource;
using WELVIZO.Droid.Extensions;
using WELVIZO.Droid.Activities;

namespace WELVIZO.Droid
{
    public class MvxItemLoadingBinding : MvxAndroidTargetBinding
    {
        public MvxItemLoadingBinding (View view)
            : base (view)
        {
        }

        public override MvxBindingMode DefaultMode {
            get { return MvxBindingMode.OneWay;}
        }

        public override Type TargetType {
            get { return typeof (bool); }
        }

        protected override void SetValueImpl (object target, object value)
        {
            var parent = target as ViewGroup;
            // A null value or a target that is not a ViewGroup changes nothing, so the views keep
            // their current state.
            if (value == null || parent == null)
                return;

            var isOnline = (bool)value;
            // Either child view may be missing; the null-conditional calls skip a missing view.
            var progressBar = parent.FindViewById<View>(Resource.Id.item_loading_progress);
            var listHolder = parent.FindViewById<View>(Resource.Id.item_recyclerview_holder);

            if (isOnline)
            {
                // Views fade out to Invisible rather than Gone, so the view that fades keeps its
                // place in the layout.
                progressBar?.FadeOut(ViewStates.Invisible, 350);
                listHolder?.FadeIn(350);
            }
            else
            {
                progressBar?.FadeIn(350);
                listHolder?.FadeOut(ViewStates.Invisible, 350);
            }
        }
    }
}
