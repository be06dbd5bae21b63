/*
 * Releases the bitmap shown by an ImageView and reports its size to GarbageCollectorHelper as
 * pressure. Views that do not hold a BitmapDrawable are left untouched.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace WELVIZO.Droid
{
    public static class ImageViewExtensions
    {
        public static void DisposeImageBitmap(this ImageView imageView)
        {
            var bitmapDrawable = imageView.Drawable as BitmapDrawable;

            if (bitmapDrawable == null)
                return;

            // AllocationByteCount is read only on KitKat and later; older versions use ByteCount.
            // The size is read before the bitmap is recycled and disposed.
            var byteCount = Build.VERSION.SdkInt < BuildVersionCodes.Kitkat
                ? bitmapDrawable.Bitmap.ByteCount
                : bitmapDrawable.Bitmap.AllocationByteCount;

            GarbageCollectorHelper.Instance.AddPressure(byteCount);

            bitmapDrawable.Bitmap.Recycle();
            bitmapDrawable.Bitmap.Dispose();

            bitmapDrawable.Dispose();

            // Both calls clear the view, so it no longer refers to the disposed drawable.
            imageView.SetImageBitmap(null);
            imageView.SetImageDrawable(null);
        }

       
    }
}
