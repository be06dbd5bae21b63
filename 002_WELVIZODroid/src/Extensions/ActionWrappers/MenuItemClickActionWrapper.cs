/*
 * Implements Android's menu-item click listener, holding an Action given at construction.
 */
using System;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;

namespace WELVIZO.Droid.Extensions.ActionWrappers
{
	internal class MenuItemClickActionWrapper : Java.Lang.Object, IMenuItemOnMenuItemClickListener
	{
		private readonly Action _action;

		public MenuItemClickActionWrapper(IntPtr handle, JniHandleOwnership transfer)
			: base(handle, transfer)
		{
		}

		public MenuItemClickActionWrapper(Action action)
		{
			_action = action;
		}

		public bool OnMenuItemClick(IMenuItem item)
		{
			// Returning true tells the menu the click was handled, so it is not dispatched any
			// further.
			return true;
		}
	}
}
