/*
 * Adapts an Action to Android's view click listener, so a delegate can go where a Java listener
 * object is required.
 */
using System;
using Android.Runtime;
using Android.Views;

namespace WELVIZO.Droid.Extensions.ActionWrappers
{
	internal class ViewClickActionWrapper : Java.Lang.Object, View.IOnClickListener
	{
		private readonly Action _action;

		public ViewClickActionWrapper(IntPtr handle, JniHandleOwnership transfer)
			: base(handle, transfer)
		{
		}

		public ViewClickActionWrapper(Action action)
		{
			_action = action;
		}

		public void OnClick(View v)
		{
			// A null action, as on the JNI-handle path, makes the click a no-op.
			_action?.Invoke();
		}
	}
}
