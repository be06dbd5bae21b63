// Stand-in for Mono.Android (Android.Views.ViewGroup): keeps its children; nothing is laid out.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;

namespace Android.Views
{
    public partial class ViewGroup : View, IViewParent
    {
        private readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected ViewGroup(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int ChildCount => children.Count;

        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;

        public int IndexOfChild(View child) => children.IndexOf(child);

        public virtual void AddView(View child) => AddView(child, -1);

        public virtual void AddView(View child, int index) => AddView(child, index, child.LayoutParameters ?? GenerateDefaultLayoutParams());

        public virtual void AddView(View child, LayoutParams @params) => AddView(child, -1, @params);

        public virtual void AddView(View child, int width, int height) => AddView(child, -1, new LayoutParams(width, height));

        public virtual void AddView(View child, int index, LayoutParams @params)
        {
            if (child.Parent != null)
            {
                throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            }
            child.LayoutParameters = @params;
            child.Parent = this;
            // An index past the end appends the child in this stub, unlike Android, which throws
            // IndexOutOfBoundsException when the index is greater than the child count. A negative
            // index appends in both.
            if (index < 0 || index > children.Count)
            {
                children.Add(child);
            }
            else
            {
                children.Insert(index, child);
            }
            OnViewAdded(child);
        }

        public virtual void RemoveView(View view)
        {
            var index = children.IndexOf(view);
            if (index >= 0)
            {
                RemoveViewAt(index);
            }
        }

        public virtual void RemoveViewAt(int index)
        {
            var child = children[index];
            if (child.IsFocused)
            {
                child.ClearFocus();
            }
            children.RemoveAt(index);
            child.Parent = null;
            OnViewRemoved(child);
        }

        public virtual void RemoveViews(int start, int count)
        {
            for (var i = start + count - 1; i >= start; i--)
            {
                RemoveViewAt(i);
            }
        }

        public virtual void RemoveAllViews() => RemoveViews(0, children.Count);

        public virtual void OnViewAdded(View child)
        {
        }

        public virtual void OnViewRemoved(View child)
        {
        }

        protected virtual LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);

        public override bool HasFocus => IsFocused || children.Exists(c => c.HasFocus);

        internal override View FindViewTraversal(int id)
        {
            if (Id == id)
            {
                return this;
            }
            foreach (var child in children.ToArray())
            {
                var found = child.FindViewTraversal(id);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        internal override View FindViewWithTagTraversal(Java.Lang.Object tag)
        {
            var self = base.FindViewWithTagTraversal(tag);
            if (self != null)
            {
                return self;
            }
            foreach (var child in children.ToArray())
            {
                var found = child.FindViewWithTagTraversal(tag);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        // Stand-in only: the children, in order.
        public IReadOnlyList<View> Children => children;

        public partial class LayoutParams : Java.Lang.Object
        {
            public const int FillParent = -1;
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public LayoutParams(LayoutParams source) : this(source.Width, source.Height)
            {
            }

            /// <summary>
            /// The attribute set is ignored in this stub, so both sizes are always WrapContent.
            /// Android reads layout_width and layout_height from the attributes and throws when
            /// either is missing.
            /// </summary>
            public LayoutParams(Context c, IAttributeSet attrs) : this(WrapContent, WrapContent)
            {
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }

        public partial class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }

            public MarginLayoutParams(LayoutParams source) : base(source)
            {
                if (source is MarginLayoutParams margins)
                {
                    SetMargins(margins.LeftMargin, margins.TopMargin, margins.RightMargin, margins.BottomMargin);
                }
            }

            public int LeftMargin { get; set; }

            public int TopMargin { get; set; }

            public int RightMargin { get; set; }

            public int BottomMargin { get; set; }

            public void SetMargins(int left, int top, int right, int bottom)
            {
                LeftMargin = left;
                TopMargin = top;
                RightMargin = right;
                BottomMargin = bottom;
            }
        }
    }
}
