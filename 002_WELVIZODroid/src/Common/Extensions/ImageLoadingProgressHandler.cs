using Android.Views;
using Com.Nostra13.Universalimageloader.Core.Listener;

namespace WELVIZO.Droid.Common.Extensions
{
    /// <summary>
    /// Follows an image download; the avatar shows no progress, so updates are ignored.
    /// </summary>
    public class ImageLoadingProgressHandler : Java.Lang.Object, IImageLoadingProgressListener
    {
        public void OnProgressUpdate(string imageUri, View view, int current, int total)
        {
        }
    }
}
