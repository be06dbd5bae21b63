// Stand-in for the Android support library v7 widgets (Toolbar, SearchView, PopupMenu) and Android.Widget.PopupMenu: they keep state and fire their events.
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V7.Widget
{
    using View = Android.Views.View;

    public partial class Toolbar : ViewGroup
    {
        private MenuBuilder menu;
        private string title;

        public Toolbar(Context context) : base(context)
        {
        }

        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public Toolbar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected Toolbar(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public string Title
        {
            get => title;
            // Title and Subtitle are only stored; Android also shows them in the toolbar, while
            // this stub draws nothing.
            set => title = value;
        }

        public string Subtitle { get; set; }

        public Color TitleTextColor { get; private set; }

        public Color SubtitleTextColor { get; private set; }

        public void SetTitleTextColor(Color color) => TitleTextColor = color;

        public void SetSubtitleTextColor(Color color) => SubtitleTextColor = color;

        public int NavigationIcon { get; private set; }

        public void SetNavigationIcon(int resId) => NavigationIcon = resId;

        public IMenu Menu => menu ?? (menu = new MenuBuilder(Context) { ItemSelected = OnMenuItem });

        public void InflateMenu(int resId) => new MenuInflater(Context).Inflate(resId, Menu);

        public event EventHandler<NavigationClickEventArgs> NavigationClick;

        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;

        // Stand-in only: the user taps the navigation (home / drawer) button.
        public void PerformNavigationClick() => NavigationClick?.Invoke(this, new NavigationClickEventArgs());

        private bool OnMenuItem(IMenuItem item)
        {
            var args = new MenuItemClickEventArgs(true, item);
            if (MenuItemClick == null)
            {
                return false;
            }
            MenuItemClick(this, args);
            return args.Handled;
        }

        internal override void ApplyXmlAttributes(IAttributeSet attrs)
        {
            base.ApplyXmlAttributes(attrs);
            var value = attrs.GetAttributeValue(null, "title");
            if (value != null)
            {
                Title = Android.Content.Res.ResourceReferences.ResolveString(Context, value);
            }
        }

        public partial class NavigationClickEventArgs : EventArgs
        {
        }

        public partial class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(bool handled, IMenuItem item)
            {
                Handled = handled;
                Item = item;
            }

            public bool Handled { get; set; }

            public IMenuItem Item { get; }
        }
    }

    // A search field: the query lives in the search_src_text EditText; close and search icons are child views.
    public partial class SearchView : LinearLayout, ICollapsibleActionView
    {
        private readonly EditText queryText;
        private readonly ImageView closeButton;
        private readonly ImageView searchButton;
        private IOnCloseListener closeListener;
        private IOnClickListener searchClickListener;

        public SearchView(Context context) : this(context, null)
        {
        }

        public SearchView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            searchButton = new ImageView(context) { Id = AppId(context, "search_button") };
            var magIcon = new ImageView(context) { Id = AppId(context, "search_mag_icon") };
            queryText = new EditText(context) { Id = AppId(context, "search_src_text") };
            closeButton = new ImageView(context) { Id = AppId(context, "search_close_btn") };
            AddView(searchButton);
            AddView(magIcon);
            AddView(queryText);
            AddView(closeButton);
            queryText.TextChanged += (sender, args) => OnQueryTextChanged();
            closeButton.Click += (sender, args) => OnCloseClicked();
            searchButton.Click += (sender, args) => OnSearchClicked();
            UpdateViews();
        }

        public event EventHandler<QueryTextChangeEventArgs> QueryTextChange;

        public event EventHandler<QueryTextSubmitEventArgs> QueryTextSubmit;

        public event EventHandler<CloseEventArgs> Close;

        public bool Iconified { get; private set; } = true;

        public bool IconifiedByDefault { get; set; } = true;

        public int MaxWidth { get; set; } = int.MaxValue;

        /// <summary>
        /// QueryHint and MaxWidth are only stored: the hint is never put on the EditText and
        /// nothing limits the width, unlike Android.
        /// </summary>
        public string QueryHint { get; set; }

        public string Query => queryText.Text;

        public void SetIconified(bool iconify)
        {
            if (iconify)
            {
                OnCloseClicked();
            }
            else
            {
                OnSearchClicked();
            }
        }

        public void SetQuery(string query, bool submit)
        {
            queryText.Text = query;
            if (submit)
            {
                SubmitQuery();
            }
        }

        // Stand-in only: the user presses the keyboard's search key.
        public void SubmitQuery()
        {
            // Listeners hear the query even when it is empty or blank, and their Handled value is
            // ignored; Android submits only a query with non-whitespace text and, when no listener
            // handles it, hides the keyboard.
            var args = new QueryTextSubmitEventArgs(false, Query);
            QueryTextSubmit?.Invoke(this, args);
        }

        public void SetOnCloseListener(IOnCloseListener listener) => closeListener = listener;

        public void SetOnSearchClickListener(IOnClickListener listener) => searchClickListener = listener;

        public void OnActionViewExpanded()
        {
            Iconified = false;
            queryText.RequestFocus();
            UpdateViews();
        }

        public void OnActionViewCollapsed()
        {
            SetQuery(string.Empty, false);
            ClearFocus();
            Iconified = true;
            UpdateViews();
        }

        private void OnQueryTextChanged()
        {
            UpdateViews();
            QueryTextChange?.Invoke(this, new QueryTextChangeEventArgs(false, queryText.Text));
        }

        // As the support library: an empty field closes the view (unless a listener consumes it), otherwise it is cleared.
        private void OnCloseClicked()
        {
            if (string.IsNullOrEmpty(queryText.Text))
            {
                if (IconifiedByDefault)
                {
                    var args = new CloseEventArgs(false);
                    var handled = closeListener?.OnClose() == true;
                    Close?.Invoke(this, args);
                    if (!handled && !args.Handled)
                    {
                        ClearFocus();
                        Iconified = true;
                        UpdateViews();
                    }
                }
            }
            else
            {
                queryText.Text = string.Empty;
                queryText.RequestFocus();
            }
        }

        private void OnSearchClicked()
        {
            Iconified = false;
            UpdateViews();
            queryText.RequestFocus();
            searchClickListener?.OnClick(this);
        }

        private void UpdateViews()
        {
            searchButton.Visibility = Iconified ? ViewStates.Visible : ViewStates.Gone;
            queryText.Visibility = Iconified ? ViewStates.Gone : ViewStates.Visible;
            closeButton.Visibility = Iconified || (string.IsNullOrEmpty(queryText.Text) && IconifiedByDefault == false) ? ViewStates.Gone : ViewStates.Visible;
        }

        private static int AppId(Context context, string name) => context.Resources.ResolveReference("@+id/" + name);

        public interface IOnCloseListener : Android.Runtime.IJavaObject
        {
            bool OnClose();
        }

        public partial class QueryTextChangeEventArgs : EventArgs
        {
            public QueryTextChangeEventArgs(bool handled, string newText)
            {
                Handled = handled;
                NewText = newText;
            }

            public bool Handled { get; set; }

            public string NewText { get; }
        }

        public partial class QueryTextSubmitEventArgs : EventArgs
        {
            public QueryTextSubmitEventArgs(bool handled, string query)
            {
                Handled = handled;
                Query = query;
            }

            public bool Handled { get; set; }

            public string Query { get; }
        }

        public partial class CloseEventArgs : EventArgs
        {
            public CloseEventArgs(bool handled)
            {
                Handled = handled;
            }

            public bool Handled { get; set; }
        }
    }

    // The support library's popup menu behaves as the framework's.
    public partial class PopupMenu : Android.Widget.PopupMenu
    {
        public PopupMenu(Context context, View anchor) : base(context, anchor)
        {
        }
    }
}

namespace Android.Widget
{
    public partial class PopupMenu : Java.Lang.Object
    {
        private readonly MenuBuilder menu;

        public PopupMenu(Context context, View anchor)
        {
            Context = context;
            Anchor = anchor;
            menu = new MenuBuilder(context) { ItemSelected = OnItem };
            MenuInflater = new MenuInflater(context);
        }

        public Context Context { get; }

        public View Anchor { get; }

        public IMenu Menu => menu;

        public MenuInflater MenuInflater { get; }

        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;

        public event EventHandler<DismissEventArgs> DismissEvent;

        // Stand-in only: the popup menu showing now (tap an item with Menu.PerformIdentifierAction).
        public static PopupMenu Showing { get; private set; }

        public bool IsShowing => Showing == this;

        public void Inflate(int menuRes) => MenuInflater.Inflate(menuRes, menu);

        /// <summary>
        /// Nothing is drawn; Show only records this menu as Showing, where Android displays it
        /// anchored to Anchor.
        /// </summary>
        public void Show() => Showing = this;

        public void Dismiss()
        {
            if (Showing == this)
            {
                Showing = null;
                DismissEvent?.Invoke(this, new DismissEventArgs(this));
            }
        }

        private bool OnItem(IMenuItem item)
        {
            var args = new MenuItemClickEventArgs(true, item);
            MenuItemClick?.Invoke(this, args);
            Dismiss();
            return MenuItemClick != null && args.Handled;
        }

        public partial class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(bool handled, IMenuItem item)
            {
                Handled = handled;
                Item = item;
            }

            public bool Handled { get; set; }

            public IMenuItem Item { get; }
        }

        public partial class DismissEventArgs : EventArgs
        {
            public DismissEventArgs(PopupMenu menu)
            {
                Menu = menu;
            }

            public PopupMenu Menu { get; }
        }
    }
}
