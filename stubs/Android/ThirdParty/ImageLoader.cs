// Stand-in for Universal Image Loader (Com.Nostra13.Universalimageloader.*): requests are recorded on the target view and reported complete; no network.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Com.Nostra13.Universalimageloader.Core.Assist;
using Com.Nostra13.Universalimageloader.Core.Listener;

namespace Com.Nostra13.Universalimageloader.Core
{
    public partial class ImageLoaderConfiguration : Java.Lang.Object
    {
        private ImageLoaderConfiguration(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public static ImageLoaderConfiguration CreateDefault(Context context) => new ImageLoaderConfiguration(context);
    }

    public partial class DisplayImageOptions : Java.Lang.Object
    {
        public bool CacheInMemory { get; private set; }

        public bool CacheOnDisk { get; private set; }

        public bool ConsiderExifParams { get; private set; }

        public bool ResetViewBeforeLoading { get; private set; }

        public ImageScaleType ImageScaleType { get; private set; }

        public partial class Builder : Java.Lang.Object
        {
            private bool cacheInMemory;
            private bool cacheOnDisk;
            private bool considerExifParams;
            private bool resetViewBeforeLoading;
            private Assist.ImageScaleType imageScaleType = Assist.ImageScaleType.InSampleByPowerOf2;

            public Builder CacheInMemory(bool value)
            {
                cacheInMemory = value;
                return this;
            }

            public Builder CacheOnDisk(bool value)
            {
                cacheOnDisk = value;
                return this;
            }

            public Builder ConsiderExifParams(bool value)
            {
                considerExifParams = value;
                return this;
            }

            public Builder ResetViewBeforeLoading()
            {
                resetViewBeforeLoading = true;
                return this;
            }

            public Builder ImageScaleType(Assist.ImageScaleType value)
            {
                imageScaleType = value;
                return this;
            }

            public DisplayImageOptions Build() => new DisplayImageOptions
            {
                CacheInMemory = cacheInMemory,
                CacheOnDisk = cacheOnDisk,
                ConsiderExifParams = considerExifParams,
                ResetViewBeforeLoading = resetViewBeforeLoading,
                ImageScaleType = imageScaleType
            };
        }
    }

    // Loads "complete" at once with a 1x1 bitmap; while paused, requests wait until Resume.
    public partial class ImageLoader : Java.Lang.Object
    {
        private readonly List<Request> paused = new List<Request>();
        private ImageLoaderConfiguration configuration;
        private bool isPaused;

        public static ImageLoader Instance { get; } = new ImageLoader();

        public bool IsInited => configuration != null;

        public void Init(ImageLoaderConfiguration config)
        {
            configuration = configuration ?? config ?? throw new Java.Lang.IllegalArgumentException("ImageLoader configuration can not be initialized with null");
        }

        public void DisplayImage(string uri, ImageView imageView) => DisplayImage(uri, imageView, null, null, null);

        public void DisplayImage(string uri, ImageView imageView, DisplayImageOptions options) => DisplayImage(uri, imageView, options, null, null);

        public void DisplayImage(string uri, ImageView imageView, DisplayImageOptions options, IImageLoadingListener listener) => DisplayImage(uri, imageView, options, listener, null);

        public void DisplayImage(string uri, ImageView imageView, DisplayImageOptions options, IImageLoadingListener listener, IImageLoadingProgressListener progressListener)
        {
            if (configuration == null)
            {
                throw new Java.Lang.IllegalStateException("ImageLoader must be init with configuration before using");
            }
            // Options are stored, but nothing here reads them apart from ResetViewBeforeLoading,
            // so no caching, EXIF handling or scaling takes place.
            var request = new Request { Uri = uri, View = imageView, Options = options, Listener = listener, Progress = progressListener };
            CancelDisplayTask(imageView);
            if (options?.ResetViewBeforeLoading == true)
            {
                imageView.SetImageDrawable(null);
            }
            // An empty or null uri is reported here as a failure, and the image is cleared only
            // when ResetViewBeforeLoading is set; Universal Image Loader instead clears the view
            // (or shows the empty-uri image) and calls OnLoadingComplete with a null bitmap.
            if (string.IsNullOrEmpty(uri))
            {
                listener?.OnLoadingStarted(uri, imageView);
                listener?.OnLoadingFailed(uri, imageView, new FailReason(FailReason.FailType.Unknown));
                return;
            }
            lock (paused)
            {
                if (isPaused)
                {
                    paused.Add(request);
                    return;
                }
            }
            Run(request);
        }

        public void CancelDisplayTask(ImageView imageView)
        {
            Request cancelled;
            lock (paused)
            {
                cancelled = paused.Find(r => r.View == imageView);
                if (cancelled != null)
                {
                    paused.Remove(cancelled);
                }
            }
            cancelled?.Listener?.OnLoadingCancelled(cancelled.Uri, cancelled.View);
        }

        public void Pause()
        {
            lock (paused)
            {
                isPaused = true;
            }
        }

        public void Resume()
        {
            Request[] waiting;
            lock (paused)
            {
                isPaused = false;
                waiting = paused.ToArray();
                paused.Clear();
            }
            foreach (var request in waiting)
            {
                Run(request);
            }
        }

        /// <summary>
        /// Runs synchronously on the calling thread, so every listener callback has fired before
        /// DisplayImage or Resume returns; the library loads on worker threads and reports later.
        /// </summary>
        private static void Run(Request request)
        {
            request.Listener?.OnLoadingStarted(request.Uri, request.View);
            var bitmap = Bitmap.CreateBitmap(1, 1, Bitmap.Config.Argb8888);
            // Progress is reported once as 1 of 1 for every uri; the library reports byte counts
            // as the image downloads.
            request.Progress?.OnProgressUpdate(request.Uri, request.View, 1, 1);
            request.View.ImageSource = request.Uri;
            request.View.SetImageBitmap(bitmap);
            request.Listener?.OnLoadingComplete(request.Uri, request.View, bitmap);
        }

        private sealed class Request
        {
            public string Uri;
            public ImageView View;
            public DisplayImageOptions Options;
            public IImageLoadingListener Listener;
            public IImageLoadingProgressListener Progress;
        }
    }
}

namespace Com.Nostra13.Universalimageloader.Core.Assist
{
    public sealed partial class ImageScaleType : Java.Lang.Object
    {
        private ImageScaleType(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public static ImageScaleType None { get; } = new ImageScaleType("NONE");

        public static ImageScaleType InSampleByPowerOf2 { get; } = new ImageScaleType("IN_SAMPLE_POWER_OF_2");

        public static ImageScaleType Exactly { get; } = new ImageScaleType("EXACTLY");

        public static ImageScaleType ExactlyStretched { get; } = new ImageScaleType("EXACTLY_STRETCHED");

        public override string ToString() => Name;
    }

    public partial class FailReason : Java.Lang.Object
    {
        public FailReason(FailType type)
        {
            Type = type;
        }

        public FailType Type { get; }

        public enum FailType
        {
            IoError,
            DecodingError,
            NetworkDenied,
            OutOfMemory,
            Unknown
        }
    }
}

namespace Com.Nostra13.Universalimageloader.Core.Listener
{
    public interface IImageLoadingListener : Android.Runtime.IJavaObject
    {
        void OnLoadingStarted(string imageUri, View view);

        void OnLoadingFailed(string imageUri, View view, FailReason failReason);

        void OnLoadingComplete(string imageUri, View view, Bitmap loadedImage);

        void OnLoadingCancelled(string imageUri, View view);
    }

    public interface IImageLoadingProgressListener : Android.Runtime.IJavaObject
    {
        void OnProgressUpdate(string imageUri, View view, int current, int total);
    }

    public partial class SimpleImageLoadingListener : Java.Lang.Object, IImageLoadingListener
    {
        public SimpleImageLoadingListener()
        {
        }

        protected SimpleImageLoadingListener(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual void OnLoadingStarted(string imageUri, View view)
        {
        }

        public virtual void OnLoadingFailed(string imageUri, View view, FailReason failReason)
        {
        }

        public virtual void OnLoadingComplete(string imageUri, View view, Bitmap loadedImage)
        {
        }

        public virtual void OnLoadingCancelled(string imageUri, View view)
        {
        }
    }
}
