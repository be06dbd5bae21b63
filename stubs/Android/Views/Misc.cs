// Stand-in for Mono.Android (Android.Views: MotionEvent, ViewTreeObserver, ViewPropertyAnimator): only the members WELVIZO calls.
using System;
using System.Collections.Generic;
using Android.Animation;

namespace Android.Views
{
    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
        Outside = 4
    }

    public enum FocusSearchDirection
    {
        Backward = 1,
        Forward = 2,
        Left = 17,
        Up = 33,
        Right = 66,
        Down = 130
    }

    public sealed partial class MotionEvent : Java.Lang.Object
    {
        private MotionEvent(MotionEventActions action, float x, float y)
        {
            Action = action;
            RawX = x;
            RawY = y;
        }

        /// <summary>
        /// The down and event times and the meta state are dropped in this stub, so the event keeps
        /// only its action and one point; an Android MotionEvent records them all.
        /// </summary>
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState)
        {
            return new MotionEvent(action, x, y);
        }

        public MotionEventActions Action { get; }

        /// <summary>
        /// In this stub this returns the same value as Action; Android masks off the pointer-index
        /// bits here.
        /// </summary>
        public MotionEventActions ActionMasked => Action;

        public float RawX { get; }

        public float RawY { get; }

        /// <summary>
        /// In this stub this returns the same value as RawX, and GetY the same as RawY; in Android,
        /// GetX and GetY are relative to the view while RawX and RawY are screen coordinates.
        /// </summary>
        public float GetX() => RawX;

        public float GetY() => RawY;

        /// <summary>
        /// The body is empty in this stub; Android returns the event to a shared pool here.
        /// </summary>
        public void Recycle()
        {
        }
    }

    public sealed partial class ViewTreeObserver : Java.Lang.Object
    {
        private readonly List<IOnGlobalLayoutListener> globalLayoutListeners = new List<IOnGlobalLayoutListener>();

        /// <summary>
        /// This is always true in this stub; an Android observer stops being alive once its window
        /// drops it.
        /// </summary>
        public bool IsAlive => true;

        public event EventHandler GlobalLayout;

        public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener listener)
        {
            globalLayoutListeners.Add(listener);
        }

        public void RemoveOnGlobalLayoutListener(IOnGlobalLayoutListener listener)
        {
            globalLayoutListeners.Remove(listener);
        }

        public void RemoveGlobalOnLayoutListener(IOnGlobalLayoutListener listener) => RemoveOnGlobalLayoutListener(listener);

        // Nothing lays views out in the stand-in: the host calls this when it wants the tree to report a layout pass.
        public void DispatchOnGlobalLayout()
        {
            foreach (var listener in globalLayoutListeners.ToArray())
            {
                listener.OnGlobalLayout();
            }
            GlobalLayout?.Invoke(this, EventArgs.Empty);
        }

        public interface IOnGlobalLayoutListener : Android.Runtime.IJavaObject
        {
            void OnGlobalLayout();
        }
    }

    // Animations complete at once: each target value is applied when it is set; Start() reports start and end.
    public sealed partial class ViewPropertyAnimator : Java.Lang.Object
    {
        private readonly View view;
        private Animator.IAnimatorListener listener;
        private Action startAction;
        private Action endAction;

        internal ViewPropertyAnimator(View view)
        {
            this.view = view;
        }

        public long Duration { get; private set; } = 300;

        public long StartDelay { get; private set; }

        public ITimeInterpolator Interpolator { get; private set; }

        public ViewPropertyAnimator Alpha(float value)
        {
            view.Alpha = value;
            return this;
        }

        public ViewPropertyAnimator AlphaBy(float value)
        {
            view.Alpha += value;
            return this;
        }

        public ViewPropertyAnimator TranslationX(float value)
        {
            view.TranslationX = value;
            return this;
        }

        public ViewPropertyAnimator TranslationY(float value)
        {
            view.TranslationY = value;
            return this;
        }

        public ViewPropertyAnimator TranslationYBy(float value)
        {
            view.TranslationY += value;
            return this;
        }

        public ViewPropertyAnimator Rotation(float value)
        {
            view.Rotation = value;
            return this;
        }

        public ViewPropertyAnimator ScaleX(float value)
        {
            view.ScaleX = value;
            return this;
        }

        public ViewPropertyAnimator ScaleY(float value)
        {
            view.ScaleY = value;
            return this;
        }

        public ViewPropertyAnimator SetDuration(long duration)
        {
            Duration = duration;
            return this;
        }

        public ViewPropertyAnimator SetStartDelay(long delay)
        {
            StartDelay = delay;
            return this;
        }

        public ViewPropertyAnimator SetInterpolator(ITimeInterpolator interpolator)
        {
            Interpolator = interpolator;
            return this;
        }

        public ViewPropertyAnimator SetListener(Animator.IAnimatorListener listener)
        {
            this.listener = listener;
            return this;
        }

        public ViewPropertyAnimator WithStartAction(Action action)
        {
            startAction = action;
            return this;
        }

        public ViewPropertyAnimator WithEndAction(Action action)
        {
            endAction = action;
            return this;
        }

        public void Start()
        {
            var animator = new ValueAnimator();
            var start = startAction;
            var end = endAction;
            startAction = null;
            endAction = null;
            start?.Invoke();
            listener?.OnAnimationStart(animator);
            listener?.OnAnimationEnd(animator);
            end?.Invoke();
        }

        public void Cancel()
        {
            listener?.OnAnimationCancel(new ValueAnimator());
        }
    }
}

namespace Android
{
    public sealed partial class Resource
    {
        public static partial class Id
        {
            public const int Content = 16908290;
            public const int Home = 16908332;
            public const int Text1 = 16908308;
            public const int List = 16908298;
            public const int Message = 16908299;
            public const int Custom = 16908331;
            public const int Button1 = 16908313;
            public const int Button2 = 16908314;
            public const int Button3 = 16908315;
        }
    }
}
