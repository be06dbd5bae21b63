/*
 * Shows a user's avatar as either a remote image or a text fallback of initials, inflating both
 * into one frame and cross-fading between them. Setting ImagePath cancels any pending load and
 * shows the initials. For a non-empty path it then starts a Universal Image Loader request. The
 * nested handler listens to that request, swapping in the image on completion and keeping the
 * initials on start, failure or cancel. That handler reaches straight into the two child views, so
 * they must have been found by Initialize before setters or loader callbacks touch them.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Com.Nostra13.Universalimageloader.Core;
using Com.Nostra13.Universalimageloader.Core.Assist;
using Com.Nostra13.Universalimageloader.Core.Listener;
using WELVIZO.Droid.Common.Extensions;
using WELVIZO.Droid.Extensions;

namespace WELVIZO.Droid.Common.Imaging
{
	[Register("com.melnetra.welvizo.AvatarView")]
	public class AvatarView : FrameLayout
	{
		private ImageView _avatarImageView;
		private TextView _avatarInitialsTextView;
		private AvatarLoadingHandler _avatarLoadingHandler;
		private int avatarInitialsBackgroundId;
		private string avatarInitialsBackgroundPath;
		private Color imageViewTint;
		private string _imagePath;

		/// <summary>
		/// Used when the runtime wraps an existing Java instance; it skips Initialize, so the child
		/// view fields stay null on this path.
		/// </summary>
		public AvatarView(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		public AvatarView(Context context)
			: base(context)
		{
			Initialize();
		}

		public AvatarView(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
			Initialize();
		}

		public AvatarView(Context context, IAttributeSet attrs, int defStyleAttr)
			: base(context, attrs, defStyleAttr)
		{
			Initialize();
		}

		public AvatarView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
			: base(context, attrs, defStyleAttr, defStyleRes)
		{
			Initialize();
		}

		public Color InitialsTextColor
		{
			set => _avatarInitialsTextView.SetTextColor(value);
		}

		public Drawable AvatarInitialsBackground
		{
			get => _avatarImageView.Background;
			set => _avatarImageView.SdkSafeSetBackground(value);
		}

		public string AvatarInitialsBackgroundPath
		{
			get => avatarInitialsBackgroundPath;
			set
			{
				// Assigning the path already held does nothing, so the background is not
				// reapplied.
				if (avatarInitialsBackgroundPath == value)
				{
					return;
				}

				avatarInitialsBackgroundPath = value;
				this.SetBackground(value);
			}
		}

		public int AvatarInitialsBackgroundId
		{
			get => avatarInitialsBackgroundId;
			set
			{
				// The field starts at 0, so assigning 0 to a fresh view changes nothing and leaves
				// the image view's background untouched.
				if (avatarInitialsBackgroundId != value)
				{
					avatarInitialsBackgroundId = value;
					_avatarImageView.SetBackgroundResource(value);
				}
			}
		}

		public string Initials
		{
			get => _avatarInitialsTextView.Text;
			set => _avatarInitialsTextView.Text = value;
		}

		public string ImagePath
		{
			get => _imagePath;
			set
			{
				// Null is stored as empty, which RequestImageLoad treats as no image; there is no
				// equality check, so every assignment, even of the current path, restarts the
				// load.
				_imagePath = value ?? string.Empty;
				RequestImageLoad();
			}
		}

		private void Initialize()
		{
			Inflate(Context, Resource.Layout.AvatarImageView, this);
			_avatarInitialsTextView = FindViewById<TextView>(Resource.Id.initialsTextView);
			_avatarImageView = FindViewById<ImageView>(Resource.Id.avatarImageVIew);
			_avatarLoadingHandler = new AvatarLoadingHandler(this);

			// A background given to this frame itself is moved onto the initials text view and
			// removed from the frame, so it sits behind the initials only and goes away with them
			// when they fade to Gone.
			if (Background != null)
			{
				_avatarInitialsTextView.SdkSafeSetBackground(Background);
				this.SdkSafeSetBackground(null);
			}
		}

		public Color ImageViewTint
		{
			get => imageViewTint;
			set
			{
				imageViewTint = value;
				// The image view is null when the JNI-handle constructor was used; the tint is
				// still stored in that case.
				if (_avatarImageView != null)
				{
					// Multiply mode multiplies each pixel by the tint color, so a white tint
					// leaves the image unchanged and darker tints darken it.
					var filter = new PorterDuffColorFilter(value, PorterDuff.Mode.Multiply);
					_avatarImageView.SetColorFilter(filter);
				}
			}
		}

		/// <summary>
		/// One builder is kept for the view's lifetime: settings a caller adds here persist across
		/// loads, while RequestImageLoad overwrites the caching, scale and reset options before
		/// each Build.
		/// </summary>
		public DisplayImageOptions.Builder ImageLoaderConfigurationBuilder { get; } = new DisplayImageOptions.Builder();

		private void RequestImageLoad()
		{
			// Cancelling first stops a load for an earlier path from finishing into this view
			// after the path has changed.
			ImageLoader.Instance.CancelDisplayTask(_avatarImageView);
			_avatarImageView.DisposeImageBitmap();

			// Initials are shown before every load, so they remain when the path is empty and
			// until a new image completes.
			_avatarLoadingHandler.FadeInInitials();

			if (string.IsNullOrEmpty(ImagePath))
			{
				return;
			}

			// Caching is off both on disk and in memory, so each load goes back to the source;
			// ExactlyStretched scales the image to fill the view's exact size.
			var displayOptions = ImageLoaderConfigurationBuilder
				.CacheOnDisk(false)
				.CacheInMemory(false)
				.ImageScaleType(ImageScaleType.ExactlyStretched)
				.ResetViewBeforeLoading()
				.Build();

			ImageLoader.Instance.DisplayImage(
				ImagePath,
				_avatarImageView,
				displayOptions,
				_avatarLoadingHandler,
				new ImageLoadingProgressHandler()
			);
		}

		/// <summary>
		/// Maps loader events onto the two children: start, failure and cancellation show the
		/// initials, and completion shows the image.
		/// </summary>
		private class AvatarLoadingHandler : SimpleImageLoadingListener
		{
			private readonly AvatarView _avatarView;

			protected AvatarLoadingHandler(IntPtr javaReference, JniHandleOwnership transfer)
				: base(javaReference, transfer)
			{
			}

			public AvatarLoadingHandler(AvatarView avatarView)
			{
				_avatarView = avatarView;
			}

			public override void OnLoadingCancelled(string p0, View p1)
			{
				base.OnLoadingCancelled(p0, p1);

				FadeInInitials();
			}

			public override void OnLoadingComplete(string p0, View p1, Bitmap p2)
			{
				base.OnLoadingComplete(p0, p1, p2);

				FadeAvatarImageView();
			}

			public override void OnLoadingFailed(string p0, View p1, FailReason p2)
			{
				base.OnLoadingFailed(p0, p1, p2);

				FadeInInitials();
			}

			public override void OnLoadingStarted(string p0, View p1)
			{
				base.OnLoadingStarted(p0, p1);

				FadeInInitials();
			}

			public void FadeInInitials()
			{
				// Returning early when the initials are already visible keeps the call from
				// RequestImageLoad, followed by OnLoadingStarted, from replaying the fade.
				if (_avatarView._avatarInitialsTextView.Visibility == ViewStates.Visible)
				{
					return;
				}

				_avatarView._avatarInitialsTextView.FadeIn(350);
				_avatarView._avatarImageView.FadeOut(ViewStates.Gone, 350);
			}

			public void FadeAvatarImageView()
			{
				if (_avatarView._avatarImageView.Visibility == ViewStates.Visible)
				{
					return;
				}

				// The initials go to Gone rather than Invisible, so they take no layout space
				// while the image shows.
				_avatarView._avatarInitialsTextView.FadeOut(ViewStates.Gone, 350);
				_avatarView._avatarImageView.FadeIn(350);
			}
		}
	}
}
