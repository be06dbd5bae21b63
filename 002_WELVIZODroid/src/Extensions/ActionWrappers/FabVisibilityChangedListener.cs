/*
 * Forwards a floating action button's shown and hidden callbacks to two settable Actions, after
 * the base handling runs.
 */
using System;
using Android.Runtime;
using Android.Support.Design.Widget;

namespace WELVIZO.Droid.Extensions.ActionWrappers
{
	internal class FabVisibilityChangedListener : FloatingActionButton.OnVisibilityChangedListener
	{
		/// <summary>
		/// Both actions start as no-op delegates, so a listener with only one of them set still
		/// handles the other callback.
		/// </summary>
		public Action ShowAction { get; set; } = () => { };

		public Action HiddenAction { get; set; } = () => { };

		public FabVisibilityChangedListener(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		public FabVisibilityChangedListener()
		{
		}

		public override void OnHidden(FloatingActionButton fab)
		{
			base.OnHidden(fab);

			HiddenAction();
		}

		public override void OnShown(FloatingActionButton fab)
		{
			base.OnShown(fab);

			ShowAction();
		}
	}
}
