/*
 * One-way target binding that writes an int, in pixels, into the right margin of a view's layout
 * parameters.
 */
using System;
using Android.Views;
using MvvmCross.Binding;
using MvvmCross.Platforms.Android.Binding.Target;

namespace WELVIZO.Droid.Common.Bindings
{
    /// <summary>
    /// "RightMargin": the view's right margin in pixels.
    /// </summary>
    public class MvxRightMarginBinding : MvxAndroidTargetBinding
    {
        public MvxRightMarginBinding(View view) : base(view)
        {
        }

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        public override Type TargetType => typeof(int);

        protected override void SetValueImpl(object target, object value)
        {
            // Nothing changes unless the view's layout parameters support margins.
            if (target is View view && value is int margin && view.LayoutParameters is ViewGroup.MarginLayoutParams layoutParams)
            {
                layoutParams.RightMargin = margin;
                // Assigning LayoutParameters back makes the view lay out again with the new
                // margin; changing the field alone would not do that.
                view.LayoutParameters = layoutParams;
            }
        }
    }
}
