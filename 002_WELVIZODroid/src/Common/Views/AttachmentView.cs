/*
 * Shows a set of attachments as images. Setting Attachments clears this layout and adds one
 * wrap-content ImageView for each attachment that has a download URL. Universal Image Loader then
 * fills each image asynchronously, caching in memory and on disk and honouring EXIF orientation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Com.Nostra13.Universalimageloader.Core;
using WELVIZO.Model.ServiceObjects.Tickets;

namespace WELVIZO.Droid.Common.Views
{
    /// <summary>
    /// The Register name lets Android layout XML refer to this view.
    /// </summary>
    [Register("com.melnetra.welvizo.AttachmentView")]
    public class AttachmentView : LinearLayout
    {
        IEnumerable<Attachment> _attachments;

        /// <summary>
        /// The Android runtime calls this when it wraps an existing Java instance.
        /// </summary>
        public AttachmentView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public AttachmentView(Context context) : base(context)
        {
        }

        public AttachmentView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public AttachmentView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public AttachmentView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        public IEnumerable<Attachment> Attachments
        {
            get => _attachments;
            set
            {
                // Null becomes an empty sequence, so the loop below never enumerates null. The
                // getter still returns null until the first assignment.
                _attachments = value ?? Enumerable.Empty<Attachment>();
                InitializeAttachments();
            }
        }

        void InitializeAttachments()
        {
            // Clearing first stops images from piling up when Attachments is set again.
            RemoveAllViews();
            var loader = ImageLoader.Instance;
            var options = new DisplayImageOptions.Builder()
                                                 .CacheOnDisk(true)
                                                 .CacheInMemory(true)
                                                 .ConsiderExifParams(true)
                                                 .Build();

            // Attachments without a URL are skipped. Three attachments with one null URL give two
            // images.
            foreach(var attachment in Attachments.Where(x=>x.DownloadUrl != null))
            {
                var imageView = new ImageView(Context);
                // -2 is WrapContent for both width and height.
                imageView.LayoutParameters = new ViewGroup.LayoutParams(-2,-2);
                AddView(imageView);
                loader.DisplayImage(attachment.DownloadUrl.AbsoluteUri, imageView, options);
            }
        }
    }
}
