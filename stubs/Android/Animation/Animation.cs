// Stand-in for Mono.Android (Android.Animation, Android.Views.Animations): animations complete at once (repeats tick on a timer).
using System;
using System.Reflection;
using System.Threading.Tasks;
using Android.Views;

namespace Android.Animation
{
    public interface ITimeInterpolator : Android.Runtime.IJavaObject
    {
        float GetInterpolation(float input);
    }

    public abstract partial class Animator : Java.Lang.Object
    {
        public interface IAnimatorListener : Android.Runtime.IJavaObject
        {
            void OnAnimationStart(Animator animation);

            void OnAnimationEnd(Animator animation);

            void OnAnimationCancel(Animator animation);

            void OnAnimationRepeat(Animator animation);
        }
    }

    public partial class AnimatorEventArgs : EventArgs
    {
        public AnimatorEventArgs(Animator animation)
        {
            Animation = animation;
        }

        public Animator Animation { get; }
    }

    public partial class ValueAnimator : Animator
    {
        public const int Infinite = -1;
        private int generation;

        public long Duration { get; private set; } = 300;

        public int RepeatCount { get; set; }

        public ITimeInterpolator Interpolator { get; private set; }

        public bool IsRunning { get; private set; }

        public event EventHandler<AnimatorEventArgs> AnimationStart;

        public event EventHandler<AnimatorEventArgs> AnimationEnd;

        public event EventHandler<AnimatorEventArgs> AnimationCancel;

        public event EventHandler<AnimatorEventArgs> AnimationRepeat;

        public virtual ValueAnimator SetDuration(long duration)
        {
            Duration = duration;
            return this;
        }

        /// <summary>
        /// A null interpolator is stored as given in this stub, unlike Android, which falls back to
        /// a linear interpolator.
        /// </summary>
        public void SetInterpolator(ITimeInterpolator value)
        {
            Interpolator = value;
        }

        // Applies the end value at once; a repeating animation reports a repeat every Duration until cancelled.
        public virtual void Start()
        {
            var run = ++generation;
            IsRunning = true;
            AnimationStart?.Invoke(this, new AnimatorEventArgs(this));
            ApplyEnd();
            if (RepeatCount == 0)
            {
                Finish(run);
                return;
            }
            RepeatLoop(run);
        }

        public virtual void Cancel()
        {
            if (!IsRunning)
            {
                return;
            }
            var run = generation;
            AnimationCancel?.Invoke(this, new AnimatorEventArgs(this));
            Finish(run);
        }

        /// <summary>
        /// End on an animator that is not running does nothing in this stub. On Android, it starts
        /// the animator and runs it to its end, with start and end events.
        /// </summary>
        public virtual void End()
        {
            if (IsRunning)
            {
                Finish(generation);
            }
        }

        protected virtual void ApplyEnd()
        {
        }

        private async void RepeatLoop(int run)
        {
            var left = RepeatCount;
            while (IsRunning && run == generation && (left == Infinite || left > 0))
            {
                await Task.Delay(TimeSpan.FromMilliseconds(Math.Max(1, Duration)));
                if (!IsRunning || run != generation)
                {
                    return;
                }
                if (left > 0)
                {
                    left--;
                }
                AnimationRepeat?.Invoke(this, new AnimatorEventArgs(this));
                ApplyEnd();
            }
            if (IsRunning && run == generation)
            {
                Finish(run);
            }
        }

        private void Finish(int run)
        {
            if (run != generation || !IsRunning)
            {
                return;
            }
            IsRunning = false;
            AnimationEnd?.Invoke(this, new AnimatorEventArgs(this));
        }
    }

    public sealed partial class ObjectAnimator : ValueAnimator
    {
        private object target;
        private string propertyName;
        private float[] values;

        public static ObjectAnimator OfFloat(Java.Lang.Object target, string propertyName, params float[] values)
        {
            return new ObjectAnimator { target = target, propertyName = propertyName, values = values };
        }

        public new ObjectAnimator SetDuration(long duration)
        {
            base.SetDuration(duration);
            return this;
        }

        protected override void ApplyEnd()
        {
            if (values == null || values.Length == 0)
            {
                return;
            }
            var name = char.ToUpperInvariant(propertyName[0]) + propertyName.Substring(1);
            var property = target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            if (property != null && property.PropertyType == typeof(float))
            {
                property.SetValue(target, values[values.Length - 1]);
            }
        }
    }
}

namespace Android.Views.Animations
{
    public interface IInterpolator : Android.Animation.ITimeInterpolator
    {
    }

    public abstract partial class BaseInterpolator : Java.Lang.Object, IInterpolator
    {
        public abstract float GetInterpolation(float input);
    }

    public partial class LinearInterpolator : BaseInterpolator
    {
        public override float GetInterpolation(float input) => input;
    }

    public partial class AccelerateDecelerateInterpolator : BaseInterpolator
    {
        public override float GetInterpolation(float input) => (float)(Math.Cos((input + 1) * Math.PI) / 2.0) + 0.5f;
    }

    public partial class DecelerateInterpolator : BaseInterpolator
    {
        private readonly float factor;

        public DecelerateInterpolator() : this(1f)
        {
        }

        public DecelerateInterpolator(float factor)
        {
            this.factor = factor;
        }

        public override float GetInterpolation(float input) => factor == 1f ? 1f - (1f - input) * (1f - input) : (float)(1.0 - Math.Pow(1.0 - input, 2 * factor));
    }

    public partial class Transformation : Java.Lang.Object
    {
        public float Alpha { get; set; } = 1f;
    }

    // Runs to its end at once when started on a view: ApplyTransformation(1) then the end event.
    public partial class Animation : Java.Lang.Object
    {
        public Animation()
        {
        }

        protected Animation(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public long Duration { get; set; }

        public bool FillAfter { get; set; }

        public IInterpolator Interpolator { get; set; }

        public event EventHandler<AnimationStartEventArgs> AnimationStart;

        public event EventHandler<AnimationEndEventArgs> AnimationEnd;

        public bool HasStarted { get; private set; }

        public bool HasEnded { get; private set; }

        protected virtual void ApplyTransformation(float interpolatedTime, Transformation t)
        {
        }

        public virtual bool WillChangeBounds() => true;

        public virtual void Initialize(int width, int height, int parentWidth, int parentHeight)
        {
        }

        internal void RunToEnd(View view)
        {
            HasStarted = true;
            AnimationStart?.Invoke(this, new AnimationStartEventArgs(this));
            // The transformation gets 1 directly, skipping the Interpolator. Android passes the
            // interpolator's value at the end time, which differs for interpolators that do not
            // end at 1.
            ApplyTransformation(1f, new Transformation());
            HasEnded = true;
            AnimationEnd?.Invoke(this, new AnimationEndEventArgs(this));
        }

        public partial class AnimationStartEventArgs : EventArgs
        {
            public AnimationStartEventArgs(Animation animation)
            {
                Animation = animation;
            }

            public Animation Animation { get; }
        }

        public partial class AnimationEndEventArgs : EventArgs
        {
            public AnimationEndEventArgs(Animation animation)
            {
                Animation = animation;
            }

            public Animation Animation { get; }
        }
    }
}
