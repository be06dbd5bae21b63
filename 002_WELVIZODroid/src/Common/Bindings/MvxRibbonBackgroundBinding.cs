using System;
using Android.Views;
using WELVIZO.Droid.Extensions;
using MvvmCross.Binding;
using MvvmCross.Platforms.Android.Binding.Target;

namespace WELVIZO.Droid.Common.Bindings
{
    /// <summary>
    /// "Ribbon": sets the view's background to the drawable with the bound name.
    /// </summary>
    public class MvxRibbonBackgroundBinding : MvxAndroidTargetBinding
    {
        public MvxRibbonBackgroundBinding(View view) : base(view)
        {
        }

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        public override Type TargetType => typeof(string);

        protected override void SetValueImpl(object target, object value)
        {
            (target as View)?.SetBackground(value as string);
        }
    }
}
