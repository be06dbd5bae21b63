/*
 * Both methods scale by the screen's horizontal density (Xdpi) divided by 160, round the result,
 * and throw ArgumentNullException for a null context.
 */
using Android.Content;
using System;

namespace WELVIZO.Droid.Services.ScreenManipulation
{
    /// <summary>
    /// This class allows to convert DP to PX and vice versa.
    /// </summary>
    public static class UnitConverter
    {
        public static int DpToPx(int dp, Context context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            var displayMetrics = context.Resources.DisplayMetrics;
            // With Xdpi 320 the factor is 2, so 10 dp becomes 20 px.
            return (int)Math.Round(dp * (displayMetrics.Xdpi / 160f));
        }

        public static int PxToDp(int px, Context context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            var displayMetrics = context.Resources.DisplayMetrics;
            // Math.Round rounds midpoints to even: at factor 2, 25 px gives 12.5 and so 12 dp.
            return (int)Math.Round(px / (displayMetrics.Xdpi / 160f));
        }
    }
}
