using System;
using Android.Support.V7.Widget;

namespace WELVIZO.Droid
{
    /// <summary>
    /// Asks for the next page once scrolling stops at the end of the list.
    /// </summary>
    public class LoadMoreOnScrollListener : RecyclerView.OnScrollListener
    {
        private readonly Action _loadMore;

        public LoadMoreOnScrollListener(Action loadMore)
        {
            _loadMore = loadMore;
        }

        public override void OnScrollStateChanged(RecyclerView recyclerView, int newState)
        {
            base.OnScrollStateChanged(recyclerView, newState);
            if (newState == RecyclerView.ScrollStateIdle && !recyclerView.CanScrollVertically(1))
            {
                _loadMore();
            }
        }
    }
}
