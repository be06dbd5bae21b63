/*
 * Extension methods for Android views: fading in and out with the view's property animator, and
 * setting a background from a drawable or from a drawable's name.
 */
using Android.Graphics.Drawables;
using Android.Views;

namespace WELVIZO.Droid.Extensions
{
    public static class ViewExtensions
    {
        public static void FadeIn(this View view, int durationInMilliseconds)
        {
            // The view is made visible before animating, so a gone view can fade in. Alpha is not
            // reset to 0 first, so a view that is already fully opaque shows no fade.
            view.Visibility = ViewStates.Visible;
            view.Animate().Alpha(1f).SetDuration(durationInMilliseconds).Start();
        }

        public static void FadeOut(this View view, ViewStates endState, int durationInMilliseconds)
        {
            // The given end state, such as Gone or Invisible, is applied only when the animation
            // finishes.
            view.Animate().Alpha(0f).SetDuration(durationInMilliseconds).WithEndAction(() => view.Visibility = endState).Start();
        }

        public static void SdkSafeSetBackground(this View view, Drawable drawable)
        {
            view.Background = drawable;
        }

        /// <summary>
        /// Sets the background to the drawable with the given name; an unknown name clears it.
        /// </summary>
        public static void SetBackground(this View view, string drawableName)
        {
            // Names are looked up only among drawables of the app's own package, and a null or
            // empty name skips the lookup.
            var id = string.IsNullOrEmpty(drawableName) ? 0 : view.Context.Resources.GetIdentifier(drawableName, "drawable", view.Context.PackageName);
            if (id == 0)
            {
                view.Background = null;
            }
            else
            {
                view.SetBackgroundResource(id);
            }
        }
    }
}
