/*
 * One-way target binding that applies an Android Color to an ImageView as its colour filter.
 */
using System;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Platforms.Android.Binding.Target;

namespace WELVIZO.Droid.Common.Bindings
{
    /// <summary>
    /// "Tint": tints the image with the bound colour.
    /// </summary>
    public class MvxImageViewTintColorBinding : MvxAndroidTargetBinding
    {
        public MvxImageViewTintColorBinding(ImageView view) : base(view)
        {
        }

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        public override Type TargetType => typeof(Android.Graphics.Color);

        protected override void SetValueImpl(object target, object value)
        {
            // Values of any other type, and null, are ignored, so the previous tint stays.
            if (target is ImageView imageView && value is Android.Graphics.Color color)
            {
                // The new filter replaces any earlier one instead of combining with it.
                imageView.SetColorFilter(color);
            }
        }
    }
}
