using System;
using Android.Runtime;
using Android.Support.V7.Widget;

namespace WELVIZO.Droid.Extensions.ActionWrappers
{
	/// <summary>
	/// Runs the action when a scroll brings the list's last row on screen.
	/// </summary>
	internal class ScrolledToEndActionWrapper : RecyclerView.OnScrollListener
	{
		private readonly Action _action;

		public ScrolledToEndActionWrapper(IntPtr handle, JniHandleOwnership transfer)
			: base(handle, transfer)
		{
		}

		public ScrolledToEndActionWrapper(Action action)
		{
			_action = action;
		}

		public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
		{
			var layoutManager = recyclerView.GetLayoutManager() as LinearLayoutManager;
			if (dy >= 0 && layoutManager != null && layoutManager.FindLastVisibleItemPosition() == layoutManager.ItemCount - 1)
			{
				_action?.Invoke();
			}
		}
	}
}
