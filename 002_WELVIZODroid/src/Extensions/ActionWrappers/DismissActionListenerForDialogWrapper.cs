/*
 * Adapts a .NET Action to Android's dialog dismiss listener, so a delegate runs whenever a dialog
 * closes.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace WELVIZO.Droid.Extensions.ActionWrappers
{
	internal class DismissActionListenerForDialogWrapper : Java.Lang.Object, IDialogInterfaceOnDismissListener
	{
		private readonly Action _onDismiss;

		public DismissActionListenerForDialogWrapper(IntPtr handle, JniHandleOwnership transfer)
			: base(handle, transfer)
		{
		}

		public DismissActionListenerForDialogWrapper(Action onDismiss)
		{
			_onDismiss = onDismiss;
		}

		public void OnDismiss(IDialogInterface dialog)
		{
			// Requires a non-null action; the dialog helpers in ActivityExtensions pass a no-op
			// when the caller has none.
			_onDismiss();
		}
	}
}
