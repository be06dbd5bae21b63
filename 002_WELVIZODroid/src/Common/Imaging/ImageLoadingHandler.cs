/*
 * Toggles a progress view and an image view while an image loads. When loading starts, the
 * progress view fades in and the image fades out; completion, failure or cancellation reverses
 * this.
 */
using System;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Com.Nostra13.Universalimageloader.Core.Assist;
using Com.Nostra13.Universalimageloader.Core.Listener;
using WELVIZO.Droid.Extensions;

namespace WELVIZO.Droid.Common.Imaging
{
	[Register("welvizo.droid.common.imaging.ImageLoadingHandler")]
	internal class ImageLoadingHandler : SimpleImageLoadingListener
	{
		private readonly View _imageView;
		/// <summary>
		/// May be null, and then both of its fades are skipped; the image view, by contrast, is
		/// required.
		/// </summary>
		private readonly View _progressView;

		public ImageLoadingHandler(IntPtr handle, JniHandleOwnership transfer)
			: base(handle, transfer)
		{
		}

		public ImageLoadingHandler(View progressView, View imageView)
		{
			_progressView = progressView;
			_imageView = imageView;
		}

		public override void OnLoadingCancelled(string p0, View p1)
		{
			base.OnLoadingCancelled(p0, p1);

			HideProgressBar();
		}

		public override void OnLoadingComplete(string p0, View p1, Bitmap p2)
		{
			base.OnLoadingComplete(p0, p1, p2);

			HideProgressBar();
		}

		public override void OnLoadingFailed(string p0, View p1, FailReason p2)
		{
			base.OnLoadingFailed(p0, p1, p2);

			HideProgressBar();
		}

		public override void OnLoadingStarted(string p0, View p1)
		{
			base.OnLoadingStarted(p0, p1);

			ShowProgressBar();
		}

		private void ShowProgressBar()
		{
			(_progressView)?.FadeIn(350);
			// Invisible rather than Gone keeps the image's layout space, so neighbouring views do
			// not shift while the progress view shows.
			_imageView.FadeOut(ViewStates.Invisible, 350);
		}

		private void HideProgressBar()
		{
			(_progressView)?.FadeOut(ViewStates.Invisible, 350);
			_imageView.FadeIn(350);
		}
	}
}
