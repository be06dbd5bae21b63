/*
 * Android's Animator.IAnimatorListener is adapted to four delegates, and each callback passes the
 * animator on to its action. Deriving from Java.Lang.Object lets the listener be handed to the
 * Java animator.
 */
using System;
using Android.Animation;

namespace WELVIZO.Droid.ViewControllers.SlidingPanel
{
    /// <summary>
    /// An animator listener made of four actions: start, end, cancel, repeat.
    /// </summary>
    public class AnimatorActionListenerWrapper : Java.Lang.Object, Animator.IAnimatorListener
    {
        private readonly Action<Animator> _onStart;
        private readonly Action<Animator> _onEnd;
        private readonly Action<Animator> _onCancel;
        private readonly Action<Animator> _onRepeat;

        /// <summary>
        /// Any action may be null, and that event then does nothing. For example, passing only
        /// onEnd reacts just to the end.
        /// </summary>
        public AnimatorActionListenerWrapper(Action<Animator> onStart, Action<Animator> onEnd, Action<Animator> onCancel, Action<Animator> onRepeat)
        {
            _onStart = onStart;
            _onEnd = onEnd;
            _onCancel = onCancel;
            _onRepeat = onRepeat;
        }

        public void OnAnimationStart(Animator animation) => _onStart?.Invoke(animation);

        public void OnAnimationEnd(Animator animation) => _onEnd?.Invoke(animation);

        public void OnAnimationCancel(Animator animation) => _onCancel?.Invoke(animation);

        public void OnAnimationRepeat(Animator animation) => _onRepeat?.Invoke(animation);
    }
}
