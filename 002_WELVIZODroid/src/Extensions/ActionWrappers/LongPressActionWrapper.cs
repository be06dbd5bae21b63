/*
 * Adapts an Action to Android's long-click listener.
 */
using System;
using Android.Runtime;
using Android.Views;

namespace WELVIZO.Droid.Extensions.ActionWrappers
{
	internal class LongPressActionWrapper : Java.Lang.Object, View.IOnLongClickListener
	{
		private readonly Action action;

		public LongPressActionWrapper(Action action)
		{
			this.action = action;
		}
		public LongPressActionWrapper(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		public bool OnLongClick(View v)
		{
			action();
			// Returning true marks the long click as consumed, so the view does no further
			// long-click handling such as a context menu.
			return true;
		}
	}
}
