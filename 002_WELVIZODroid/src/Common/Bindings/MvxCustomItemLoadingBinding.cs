/*
 * One-way target binding that takes a bool and, from it, sets the row's progress view and the
 * row's opacity.
 */
using System;
using Android.Views;
using MvvmCross.Binding;
using MvvmCross.Platforms.Android.Binding.Target;

namespace WELVIZO.Droid.Common.Bindings
{
    /// <summary>
    /// "Loading": while true the row's progress view shows and its content is dimmed.
    /// </summary>
    public class MvxCustomItemLoadingBinding : MvxAndroidTargetBinding
    {
        public MvxCustomItemLoadingBinding(View view) : base(view)
        {
        }

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        public override Type TargetType => typeof(bool);

        protected override void SetValueImpl(object target, object value)
        {
            // If the target is not a View, or the value is not a bool (null included), the view is
            // left untouched.
            if (!(target is View view) || !(value is bool isLoading))
            {
                return;
            }

            var progress = view.FindViewById(Resource.Id.item_loading_progress);
            // A row with no item_loading_progress child is still dimmed.
            if (progress != null)
            {
                progress.Visibility = isLoading ? ViewStates.Visible : ViewStates.Gone;
            }

            view.Alpha = isLoading ? 0.5f : 1f;
        }
    }
}
