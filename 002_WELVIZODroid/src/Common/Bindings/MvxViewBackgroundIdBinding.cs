/*
 * One-way target binding that turns an int colour resource id into the view's solid background
 * colour.
 */
using System;
using Android.Graphics;
using Android.Support.V4.Content;
using Android.Views;
using MvvmCross.Binding;
using MvvmCross.Platforms.Android.Binding.Target;

namespace WELVIZO.Droid.Common.Bindings
{
    /// <summary>
    /// "BackgroundId": sets the view's background to the colour with the bound resource id.
    /// </summary>
    public class MvxViewBackgroundIdBinding : MvxAndroidTargetBinding
    {
        public MvxViewBackgroundIdBinding(View view) : base(view)
        {
        }

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        public override Type TargetType => typeof(int);

        protected override void SetValueImpl(object target, object value)
        {
            if (target is View view && value is int colorId)
            {
                // The id is resolved against the view's own context, so that context's resources
                // decide the colour. An id with no colour resource makes ContextCompat.GetColor
                // throw.
                view.SetBackgroundColor(new Color(ContextCompat.GetColor(view.Context, colorId)));
            }
        }
    }
}
