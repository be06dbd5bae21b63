using Android.Content;
using Android.Graphics;
using Android.Support.Design.Widget;
using Android.Support.V4.Content;
using WELVIZO.Messenging.Messages;

namespace WELVIZO.Droid.Extensions
{
    public static class SnackbarExtensions
    {
        /// <summary>
        /// Colours the snackbar for the toast's style: red for errors, the primary colour otherwise.
        /// </summary>
        public static void ConfigSnackbar(this Snackbar snackbar, Context context, ToastMvxMessage.ToastStyle style)
        {
            snackbar.View.SetBackgroundColor(style == ToastMvxMessage.ToastStyle.Error
                ? Color.Red
                : new Color(ContextCompat.GetColor(context, Resource.Color.primaryColor)));
        }
    }
}
