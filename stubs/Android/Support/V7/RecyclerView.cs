// Stand-in for the Android support library v7 RecyclerView: every item is realized (created and bound) as a child; nothing scrolls.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Support.V7.Widget
{
    using View = Android.Views.View;

    public partial class RecyclerView : ViewGroup
    {
        public const int ScrollStateIdle = 0;
        public const int ScrollStateDragging = 1;
        public const int ScrollStateSettling = 2;
        public const int NoPosition = -1;
        public const long NoId = -1;

        private readonly List<ViewHolder> holders = new List<ViewHolder>();
        private readonly List<OnScrollListener> scrollListeners = new List<OnScrollListener>();
        private Adapter adapter;
        private LayoutManager layoutManager;

        public RecyclerView(Context context) : base(context)
        {
        }

        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public RecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected RecyclerView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public bool HasFixedSize { get; set; }

        public int ScrollState { get; private set; }

        public Adapter GetAdapter() => adapter;

        public virtual void SetAdapter(Adapter value)
        {
            if (adapter == value)
            {
                return;
            }
            adapter?.Detach(this);
            adapter = value;
            adapter?.Attach(this);
            Rebuild();
        }

        public LayoutManager GetLayoutManager() => layoutManager;

        public virtual void SetLayoutManager(LayoutManager layout)
        {
            // Android throws when the layout manager is already attached to another RecyclerView;
            // this stub takes it anyway, and a replaced manager keeps pointing back at this view.
            layoutManager = layout;
            if (layout != null)
            {
                layout.RecyclerView = this;
            }
        }

        public void AddOnScrollListener(OnScrollListener listener) => scrollListeners.Add(listener);

        public void RemoveOnScrollListener(OnScrollListener listener) => scrollListeners.Remove(listener);

        public void ClearOnScrollListeners() => scrollListeners.Clear();

        // Scrolling only moves the first visible position; listeners hear the state change.
        public virtual void ScrollToPosition(int position)
        {
            // Only FirstVisiblePosition moves here; LayoutManager.ScrollToPosition, which Android
            // calls, is bypassed, so an override of it never runs.
            if (layoutManager != null)
            {
                layoutManager.FirstVisiblePosition = position;
            }
        }

        public virtual void SmoothScrollToPosition(int position)
        {
            SetScrollState(ScrollStateSettling);
            ScrollToPosition(position);
            foreach (var listener in scrollListeners.ToArray())
            {
                // Listeners always hear dx = dy = 0, where Android reports the distance scrolled.
                listener.OnScrolled(this, 0, 0);
            }
            SetScrollState(ScrollStateIdle);
        }

        // Stand-in only: the list scrolls by whole items, down until its last item is the first one showing.
        public bool CanScrollVertically(int direction)
        {
            var first = layoutManager?.FirstVisiblePosition ?? 0;
            return direction < 0 ? first > 0 : first < (adapter?.ItemCount ?? 0) - 1;
        }

        // Stand-in only: the user starts or stops dragging the list.
        public void SetScrollState(int state)
        {
            if (ScrollState == state)
            {
                return;
            }
            ScrollState = state;
            foreach (var listener in scrollListeners.ToArray())
            {
                listener.OnScrollStateChanged(this, state);
            }
        }

        public ViewHolder FindViewHolderForAdapterPosition(int position) => holders.FirstOrDefault(h => h.AdapterPosition == position);

        public ViewHolder FindViewHolderForLayoutPosition(int position) => FindViewHolderForAdapterPosition(position);

        public ViewHolder GetChildViewHolder(View child) => holders.FirstOrDefault(h => h.ItemView == child);

        public int GetChildAdapterPosition(View child) => GetChildViewHolder(child)?.AdapterPosition ?? NoPosition;

        /// <summary>
        /// Decorations are dropped: the body is empty, so nothing is offset or drawn as Android
        /// does.
        /// </summary>
        public void AddItemDecoration(ItemDecoration decor)
        {
        }

        /// <summary>
        /// Always null in this stub, where Android gives a DefaultItemAnimator until another is
        /// set; the setter below ignores its argument.
        /// </summary>
        public ItemAnimator GetItemAnimator() => null;

        public void SetItemAnimator(ItemAnimator animator)
        {
        }

        // Stand-in only: the holders of all items, in adapter order.
        public IReadOnlyList<ViewHolder> ViewHolders => holders;

        // Android changes a list only on its main thread; the stand-in has none, so one change
        // at a time.
        internal void Rebuild()
        {
            lock (holders)
            {
                RebuildItems();
            }
        }

        private void RebuildItems()
        {
            foreach (var holder in holders)
            {
                adapter?.OnViewRecycled(holder);
                holder.AdapterPosition = NoPosition;
            }
            holders.Clear();
            RemoveAllViews();
            if (adapter == null)
            {
                return;
            }
            for (var position = 0; position < adapter.ItemCount; position++)
            {
                var holder = adapter.CreateViewHolder(this, adapter.GetItemViewType(position));
                holders.Add(holder);
                adapter.BindViewHolder(holder, position);
                if (holder.ItemView.Parent is ViewGroup parent)
                {
                    parent.RemoveView(holder.ItemView);
                }
                AddView(holder.ItemView);
            }
        }

        internal void Rebind(int positionStart, int itemCount, Java.Lang.Object payload)
        {
            lock (holders)
            {
                RebindItems(positionStart, itemCount, payload);
            }
        }

        private void RebindItems(int positionStart, int itemCount, Java.Lang.Object payload)
        {
            for (var position = positionStart; position < positionStart + itemCount && position < holders.Count; position++)
            {
                var holder = holders[position];
                if (holder.ItemViewType != adapter.GetItemViewType(position))
                {
                    RebuildItems();
                    return;
                }
                adapter.BindViewHolder(holder, position, payload == null ? new List<Java.Lang.Object>() : new List<Java.Lang.Object> { payload });
            }
        }

        public abstract partial class Adapter : Java.Lang.Object
        {
            private readonly List<RecyclerView> recyclerViews = new List<RecyclerView>();

            protected Adapter()
            {
            }

            protected Adapter(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public abstract int ItemCount { get; }

            public bool HasStableIds { get; set; }

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            public virtual void OnBindViewHolder(ViewHolder holder, int position, IList<Java.Lang.Object> payloads) => OnBindViewHolder(holder, position);

            public virtual int GetItemViewType(int position) => 0;

            public virtual long GetItemId(int position) => NoId;

            public virtual void OnViewRecycled(Java.Lang.Object holder)
            {
            }

            public virtual void OnViewAttachedToWindow(Java.Lang.Object holder)
            {
            }

            public virtual void OnViewDetachedFromWindow(Java.Lang.Object holder)
            {
            }

            public virtual void OnAttachedToRecyclerView(RecyclerView recyclerView)
            {
            }

            public virtual void OnDetachedFromRecyclerView(RecyclerView recyclerView)
            {
            }

            public ViewHolder CreateViewHolder(ViewGroup parent, int viewType)
            {
                var holder = OnCreateViewHolder(parent, viewType);
                holder.ItemViewType = viewType;
                return holder;
            }

            public void BindViewHolder(ViewHolder holder, int position) => BindViewHolder(holder, position, new List<Java.Lang.Object>());

            internal void BindViewHolder(ViewHolder holder, int position, IList<Java.Lang.Object> payloads)
            {
                holder.AdapterPosition = position;
                holder.ItemId = HasStableIds ? GetItemId(position) : NoId;
                OnBindViewHolder(holder, position, payloads);
            }

            public void NotifyDataSetChanged() => Each(r => r.Rebuild());

            public void NotifyItemChanged(int position) => Each(r => r.Rebind(position, 1, null));

            public void NotifyItemChanged(int position, Java.Lang.Object payload) => Each(r => r.Rebind(position, 1, payload));

            public void NotifyItemRangeChanged(int positionStart, int itemCount) => Each(r => r.Rebind(positionStart, itemCount, null));

            public void NotifyItemRangeChanged(int positionStart, int itemCount, Java.Lang.Object payload) => Each(r => r.Rebind(positionStart, itemCount, payload));

            /// <summary>
            /// Insertions, removals and moves all rebuild every holder with no animation, so a
            /// holder kept from before ends with AdapterPosition NoPosition; Android updates the
            /// positions of the holders it keeps.
            /// </summary>
            public void NotifyItemInserted(int position) => Each(r => r.Rebuild());

            public void NotifyItemRangeInserted(int positionStart, int itemCount) => Each(r => r.Rebuild());

            public void NotifyItemRemoved(int position) => Each(r => r.Rebuild());

            public void NotifyItemRangeRemoved(int positionStart, int itemCount) => Each(r => r.Rebuild());

            public void NotifyItemMoved(int fromPosition, int toPosition) => Each(r => r.Rebuild());

            internal void Attach(RecyclerView recyclerView)
            {
                recyclerViews.Add(recyclerView);
                OnAttachedToRecyclerView(recyclerView);
            }

            internal void Detach(RecyclerView recyclerView)
            {
                recyclerViews.Remove(recyclerView);
                OnDetachedFromRecyclerView(recyclerView);
            }

            private void Each(Action<RecyclerView> action)
            {
                foreach (var recyclerView in recyclerViews.ToArray())
                {
                    action(recyclerView);
                }
            }
        }

        public abstract partial class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView)
            {
                ItemView = itemView ?? throw new Java.Lang.IllegalArgumentException("itemView may not be null");
            }

            protected ViewHolder(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public View ItemView { get; }

            public int AdapterPosition { get; internal set; } = NoPosition;

            public int LayoutPosition => AdapterPosition;

            public int Position => AdapterPosition;

            /// <summary>
            /// Always NoPosition in this stub, since items never move; Android gives the previous
            /// position while a move is laid out.
            /// </summary>
            public int OldPosition => NoPosition;

            public int ItemViewType { get; internal set; }

            public long ItemId { get; internal set; } = NoId;

            public bool IsRecyclable { get; private set; } = true;

            public void SetIsRecyclable(bool recyclable) => IsRecyclable = recyclable;
        }

        public abstract partial class LayoutManager : Java.Lang.Object
        {
            protected LayoutManager()
            {
            }

            protected LayoutManager(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            internal RecyclerView RecyclerView { get; set; }

            internal int FirstVisiblePosition { get; set; }

            public int ItemCount => RecyclerView?.GetAdapter()?.ItemCount ?? 0;

            public int ChildCount => RecyclerView?.ChildCount ?? 0;

            public View GetChildAt(int index) => RecyclerView?.GetChildAt(index);

            public View FindViewByPosition(int position) => RecyclerView?.FindViewHolderForAdapterPosition(position)?.ItemView;

            public virtual void ScrollToPosition(int position) => FirstVisiblePosition = position;

            public virtual bool CanScrollVertically() => false;

            public virtual bool CanScrollHorizontally() => false;
        }

        public abstract partial class OnScrollListener : Java.Lang.Object
        {
            protected OnScrollListener()
            {
            }

            protected OnScrollListener(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public virtual void OnScrollStateChanged(RecyclerView recyclerView, int newState)
            {
            }

            public virtual void OnScrolled(RecyclerView recyclerView, int dx, int dy)
            {
            }
        }

        public abstract partial class ItemDecoration : Java.Lang.Object
        {
        }

        public abstract partial class ItemAnimator : Java.Lang.Object
        {
        }
    }

    public partial class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;

        public LinearLayoutManager(Context context) : this(context, Vertical, false)
        {
        }

        public LinearLayoutManager(Context context, int orientation, bool reverseLayout)
        {
            Orientation = orientation;
            ReverseLayout = reverseLayout;
        }

        protected LinearLayoutManager(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int Orientation { get; set; }

        public bool ReverseLayout { get; set; }

        public bool StackFromEnd { get; set; }

        public override bool CanScrollVertically() => Orientation == Vertical;

        public override bool CanScrollHorizontally() => Orientation == Horizontal;

        // Nothing is measured: every item counts as on screen from the scrolled-to position on.
        public int FindFirstVisibleItemPosition() => ItemCount == 0 ? RecyclerView.NoPosition : Math.Min(FirstVisiblePosition, ItemCount - 1);

        public int FindFirstCompletelyVisibleItemPosition() => FindFirstVisibleItemPosition();

        public int FindLastVisibleItemPosition() => ItemCount - 1;

        public int FindLastCompletelyVisibleItemPosition() => ItemCount - 1;

        /// <summary>
        /// The offset is ignored; Android places the item that many pixels from the start edge.
        /// </summary>
        public void ScrollToPositionWithOffset(int position, int offset) => ScrollToPosition(position);
    }
}
