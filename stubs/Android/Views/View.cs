// Stand-in for Mono.Android (Android.Views.View): a view keeps its state and fires its listeners; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views.Animations;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    public interface IViewParent : Android.Runtime.IJavaObject
    {
        IViewParent Parent { get; }

        void RequestLayout();
    }

    public partial class View : Java.Lang.Object
    {
        private Dictionary<int, Java.Lang.Object> keyedTags;
        private ViewTreeObserver viewTreeObserver;
        private ViewPropertyAnimator animator;
        private readonly List<Action> pendingActions = new List<Action>();
        private IOnClickListener clickListener;
        private IOnLongClickListener longClickListener;
        private IOnTouchListener touchListener;
        private IOnFocusChangeListener focusChangeListener;
        private EventHandler click;
        private EventHandler<LongClickEventArgs> longClick;
        private EventHandler<TouchEventArgs> touch;
        private EventHandler<FocusChangeEventArgs> focusChange;
        private bool enabled = true;

        public View(Context context)
        {
            Context = context;
        }

        public View(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0)
        {
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
        {
            Context = context;
            InflatedAttributes = attrs;
            if (attrs != null)
            {
                ApplyXmlAttributes(attrs);
            }
        }

        protected View(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Context Context { get; private set; }

        // Stand-in only: the attributes the view was inflated with (null for views made in code).
        public IAttributeSet InflatedAttributes { get; private set; }

        public Resources Resources => Context?.Resources;

        public int Id { get; set; } = NoId;

        public const int NoId = -1;

        public Java.Lang.Object Tag { get; set; }

        public Java.Lang.Object GetTag(int key) => keyedTags != null && keyedTags.TryGetValue(key, out var value) ? value : null;

        public void SetTag(int key, Java.Lang.Object tag)
        {
            (keyedTags ?? (keyedTags = new Dictionary<int, Java.Lang.Object>()))[key] = tag;
        }

        public virtual ViewStates Visibility { get; set; }

        public virtual bool Enabled
        {
            get => enabled;
            set => enabled = value;
        }

        public bool Clickable { get; set; }

        public bool LongClickable { get; set; }

        public bool Focusable { get; set; } = true;

        public bool FocusableInTouchMode { get; set; }

        public bool Selected { get; set; }

        public bool Activated { get; set; }

        public bool Pressed { get; set; }

        public float Alpha { get; set; } = 1f;

        public float TranslationX { get; set; }

        public float TranslationY { get; set; }

        public float TranslationZ { get; set; }

        public float Elevation { get; set; }

        public float Rotation { get; set; }

        public float ScaleX { get; set; } = 1f;

        public float ScaleY { get; set; } = 1f;

        public float PivotX { get; set; }

        public float PivotY { get; set; }

        public float GetX() => Left + TranslationX;

        public float GetY() => Top + TranslationY;

        public void SetX(float x) => TranslationX = x - Left;

        public void SetY(float y) => TranslationY = y - Top;

        public string ContentDescription { get; set; }

        // Nothing is measured: sizes stay 0 unless the host lays a view out with Layout(...).
        public int Left { get; private set; }

        public int Top { get; private set; }

        public int Right { get; private set; }

        public int Bottom { get; private set; }

        public int Width => Right - Left;

        public int Height => Bottom - Top;

        public int MeasuredWidth => Width;

        public int MeasuredHeight => Height;

        public void Layout(int l, int t, int r, int b)
        {
            Left = l;
            Top = t;
            Right = r;
            Bottom = b;
        }

        public void Measure(int widthMeasureSpec, int heightMeasureSpec)
        {
        }

        public int PaddingLeft { get; private set; }

        public int PaddingTop { get; private set; }

        public int PaddingRight { get; private set; }

        public int PaddingBottom { get; private set; }

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        public virtual ViewGroup.LayoutParams LayoutParameters { get; set; }

        public IViewParent Parent { get; internal set; }

        public View RootView
        {
            get
            {
                var view = this;
                while (view.Parent is View parent)
                {
                    view = parent;
                }
                return view;
            }
        }

        internal Window AttachedWindow => (RootView as DecorView)?.Window;

        public bool IsAttachedToWindow => AttachedWindow != null;

        public Android.OS.IBinder WindowToken => AttachedWindow?.Token;

        public bool IsShown
        {
            get
            {
                View view = this;
                while (view != null)
                {
                    if (view.Visibility != ViewStates.Visible)
                    {
                        return false;
                    }
                    view = view.Parent as View;
                }
                return true;
            }
        }

        public Drawable Background { get; set; }

        public ColorStateList BackgroundTintList { get; set; }

        public void SetBackgroundColor(Color color)
        {
            Background = new ColorDrawable(color);
        }

        public void SetBackgroundResource(int resid)
        {
            Background = resid == 0 ? null : Context.Resources.GetDrawable(resid, null);
        }

        public void SetBackgroundDrawable(Drawable d)
        {
            Background = d;
        }

        public Android.Views.Animations.Animation Animation { get; private set; }

        public void StartAnimation(Android.Views.Animations.Animation animation)
        {
            Animation = animation;
            animation.RunToEnd(this);
        }

        public void ClearAnimation()
        {
            Animation = null;
        }

        public ViewPropertyAnimator Animate() => animator ?? (animator = new ViewPropertyAnimator(this));

        /// <summary>
        /// In this stub the observer belongs to whatever root the view has when it is read.
        /// Listeners added while the view is detached stay on that old root's observer and never
        /// hear layouts of a window the view joins later. Android merges such an observer into the
        /// window's observer when the view attaches.
        /// </summary>
        public ViewTreeObserver ViewTreeObserver
        {
            get
            {
                var root = RootView;
                return root.viewTreeObserver ?? (root.viewTreeObserver = new ViewTreeObserver());
            }
        }

        /// <summary>
        /// This stub gives the same point as GetLocationInWindow; Android also adds the window's
        /// own offset on the screen.
        /// </summary>
        public void GetLocationOnScreen(int[] location)
        {
            GetLocationInWindow(location);
        }

        public void GetLocationInWindow(int[] location)
        {
            float x = 0;
            float y = 0;
            View view = this;
            while (view != null)
            {
                x += view.Left + view.TranslationX;
                y += view.Top + view.TranslationY;
                view = view.Parent as View;
            }
            location[0] = (int)x;
            location[1] = (int)y;
        }

        public virtual void RequestLayout()
        {
            Parent?.RequestLayout();
        }

        public void Invalidate()
        {
        }

        public void ForceLayout()
        {
        }

        public bool IsFocused => AttachedWindow?.CurrentFocus == this;

        public virtual bool HasFocus => IsFocused;

        /// <summary>
        /// In this stub only the attached window, the view's own Focusable flag and its own
        /// Visibility are checked. Android also refuses a disabled view.
        /// </summary>
        public bool RequestFocus()
        {
            var window = AttachedWindow;
            if (window == null || !Focusable || Visibility != ViewStates.Visible)
            {
                return false;
            }
            var previous = window.CurrentFocus;
            if (previous != this)
            {
                window.CurrentFocus = this;
                previous?.OnFocusChanged(false);
                OnFocusChanged(true);
            }
            return true;
        }

        /// <summary>
        /// In this stub the window is left with no focused view; Android then gives focus to the
        /// first focusable view from the top.
        /// </summary>
        public void ClearFocus()
        {
            var window = AttachedWindow;
            if (window != null && window.CurrentFocus == this)
            {
                window.CurrentFocus = null;
                OnFocusChanged(false);
            }
        }

        private void OnFocusChanged(bool hasFocus)
        {
            focusChangeListener?.OnFocusChange(this, hasFocus);
            focusChange?.Invoke(this, new FocusChangeEventArgs(hasFocus));
        }

        public View FindViewById(int id) => id == NoId ? null : FindViewTraversal(id);

        public T FindViewById<T>(int id) where T : View => CastView<T>(FindViewById(id));

        public View FindViewWithTag(Java.Lang.Object tag) => FindViewWithTagTraversal(tag);

        internal virtual View FindViewTraversal(int id) => Id == id ? this : null;

        internal virtual View FindViewWithTagTraversal(Java.Lang.Object tag) => tag != null && tag.Equals(Tag) ? this : null;

        internal static T CastView<T>(View view) where T : View
        {
            if (view == null)
            {
                return null;
            }
            return view as T ?? throw new InvalidCastException("Unable to convert instance of type '" + view.GetType().FullName + "' to type '" + typeof(T).FullName + "'.");
        }

        public static View Inflate(Context context, int resource, ViewGroup root) => LayoutInflater.From(context).Inflate(resource, root);

        // Runs the action at once (no thread affinity in the stand-in).
        public bool Post(Action action)
        {
            action();
            return true;
        }

        // Runs the action after the delay on a pool thread, unless removed before.
        public bool PostDelayed(Action action, long delayMillis)
        {
            lock (pendingActions)
            {
                pendingActions.Add(action);
            }
            Task.Delay(TimeSpan.FromMilliseconds(Math.Max(0, delayMillis))).ContinueWith(_ =>
            {
                bool run;
                lock (pendingActions)
                {
                    run = pendingActions.Remove(action);
                }
                if (run)
                {
                    action();
                }
            });
            return true;
        }

        public bool RemoveCallbacks(Action action)
        {
            lock (pendingActions)
            {
                return pendingActions.RemoveAll(a => a == action) > 0;
            }
        }

        public event EventHandler Click
        {
            add
            {
                click += value;
                Clickable = true;
            }
            remove => click -= value;
        }

        public event EventHandler<LongClickEventArgs> LongClick
        {
            add
            {
                longClick += value;
                LongClickable = true;
            }
            remove => longClick -= value;
        }

        public event EventHandler<TouchEventArgs> Touch
        {
            add => touch += value;
            remove => touch -= value;
        }

        public event EventHandler<FocusChangeEventArgs> FocusChange
        {
            add => focusChange += value;
            remove => focusChange -= value;
        }

        public void SetOnClickListener(IOnClickListener l)
        {
            clickListener = l;
            if (l != null)
            {
                Clickable = true;
            }
        }

        public void SetOnLongClickListener(IOnLongClickListener l)
        {
            longClickListener = l;
            if (l != null)
            {
                LongClickable = true;
            }
        }

        public void SetOnTouchListener(IOnTouchListener l)
        {
            touchListener = l;
        }

        public void SetOnFocusChangeListener(IOnFocusChangeListener l)
        {
            focusChangeListener = l;
        }

        public bool HasOnClickListeners => clickListener != null || click != null;

        // As Android: runs the click listeners whatever the enabled state; true when one ran.
        public virtual bool PerformClick()
        {
            var handled = false;
            if (clickListener != null)
            {
                clickListener.OnClick(this);
                handled = true;
            }
            if (click != null)
            {
                click(this, EventArgs.Empty);
                handled = true;
            }
            return handled;
        }

        public virtual bool PerformLongClick()
        {
            var handled = false;
            if (longClickListener != null)
            {
                handled = longClickListener.OnLongClick(this);
            }
            if (longClick != null)
            {
                var args = new LongClickEventArgs(true);
                longClick(this, args);
                handled |= args.Handled;
            }
            return handled;
        }

        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (touchListener != null && Enabled && touchListener.OnTouch(this, e))
            {
                return true;
            }
            if (touch != null && Enabled)
            {
                var args = new TouchEventArgs(true, e);
                touch(this, args);
                if (args.Handled)
                {
                    return true;
                }
            }
            return OnTouchEvent(e);
        }

        /// <summary>
        /// In this stub a disabled view returns false. Android lets a disabled clickable view
        /// consume the touch without responding. Any Up fires a click here, without the
        /// down-inside-bounds and pressed-state tracking Android does, and a long press is never
        /// detected.
        /// </summary>
        public virtual bool OnTouchEvent(MotionEvent e)
        {
            if (!Enabled || !Clickable)
            {
                return false;
            }
            if (e.Action == MotionEventActions.Up)
            {
                PerformClick();
            }
            return true;
        }

        // Reads the framework attributes every view understands; subclasses add theirs.
        internal virtual void ApplyXmlAttributes(IAttributeSet attrs)
        {
            var id = attrs.IdAttribute;
            if (id != null)
            {
                Id = ResourceReferences.ResolveId(Context, id);
            }
            var visibility = attrs.GetAttributeValue(ResourceReferences.AndroidNamespace, "visibility");
            if (visibility != null)
            {
                Visibility = visibility == "gone" ? ViewStates.Gone : visibility == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            }
            var enabledValue = attrs.GetAttributeValue(ResourceReferences.AndroidNamespace, "enabled");
            if (enabledValue != null)
            {
                Enabled = ResourceReferences.ResolveBoolean(Context, enabledValue);
            }
            var tag = attrs.GetAttributeValue(ResourceReferences.AndroidNamespace, "tag");
            if (tag != null)
            {
                Tag = ResourceReferences.ResolveString(Context, tag);
            }
            var alpha = attrs.GetAttributeValue(ResourceReferences.AndroidNamespace, "alpha");
            if (alpha != null)
            {
                Alpha = float.Parse(alpha, System.Globalization.CultureInfo.InvariantCulture);
            }
            var description = attrs.GetAttributeValue(ResourceReferences.AndroidNamespace, "contentDescription");
            if (description != null)
            {
                ContentDescription = ResourceReferences.ResolveString(Context, description);
            }
            var clickable = attrs.GetAttributeValue(ResourceReferences.AndroidNamespace, "clickable");
            if (clickable != null)
            {
                Clickable = ResourceReferences.ResolveBoolean(Context, clickable);
            }
        }

        public interface IOnClickListener : Android.Runtime.IJavaObject
        {
            void OnClick(View v);
        }

        public interface IOnLongClickListener : Android.Runtime.IJavaObject
        {
            bool OnLongClick(View v);
        }

        public interface IOnTouchListener : Android.Runtime.IJavaObject
        {
            bool OnTouch(View v, MotionEvent e);
        }

        public interface IOnFocusChangeListener : Android.Runtime.IJavaObject
        {
            void OnFocusChange(View v, bool hasFocus);
        }

        public partial class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled)
            {
                Handled = handled;
            }

            public bool Handled { get; set; }
        }

        public partial class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }

            public bool Handled { get; set; }

            public MotionEvent Event { get; }
        }

        public partial class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus)
            {
                HasFocus = hasFocus;
            }

            public bool HasFocus { get; }
        }
    }
}
