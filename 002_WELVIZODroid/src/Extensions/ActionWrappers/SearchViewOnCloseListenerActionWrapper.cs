/*
 * Runs an optional Action when a support-library SearchView closes.
 */
using System;
using Android.Support.V7.Widget;

namespace WELVIZO.Droid.Extensions.ActionWrappers
{
	internal class SearchViewOnCloseListenerActionWrapper : Java.Lang.Object, SearchView.IOnCloseListener
	{
		private readonly Action _action;

		public SearchViewOnCloseListenerActionWrapper(Action action)
		{
			_action = action;
		}

		public bool OnClose()
		{
			_action?.Invoke();
			// True tells SearchView the close is handled, skipping its default clearing and
			// collapsing.
			return true;
		}
	}
}
