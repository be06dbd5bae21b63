/*
 * One-way target binding whose target type is object, so one bound property can deliver either a
 * drawable resource id or a drawable name.
 */
using System;
using Android.Views;
using WELVIZO.Droid.Extensions;
using MvvmCross.Binding;
using MvvmCross.Platforms.Android.Binding.Target;

namespace WELVIZO.Droid.Common.Bindings
{
    /// <summary>
    /// "BackgroundDrawableId": sets the view's background drawable, given by resource id or by name.
    /// </summary>
    public class MvxViewBackgroundDrawableIdBinding : MvxAndroidTargetBinding
    {
        public MvxViewBackgroundDrawableIdBinding(View view) : base(view)
        {
        }

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        public override Type TargetType => typeof(object);

        protected override void SetValueImpl(object target, object value)
        {
            var view = target as View;
            // An int is used directly as a resource id. Anything else goes to the name-based
            // SetBackground, so "ribbon_open", for example, is looked up by name.
            if (value is int drawableId)
            {
                view?.SetBackgroundResource(drawableId);
            }
            else
            {
                // A value that is neither an int nor a string becomes null here, and SetBackground
                // then clears the background.
                view?.SetBackground(value as string);
            }
        }
    }
}
