// Stand-in for Mono.Android (Android.Views menus): menus and items keep their state; PerformIdentifierAction "taps" an item.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;

namespace Android.Views
{
    [Flags]
    public enum ShowAsAction
    {
        Never = 0,
        IfRoom = 1,
        Always = 2,
        WithText = 4,
        CollapseActionView = 8
    }

    public interface IMenu : Android.Runtime.IJavaObject
    {
        IMenuItem Add(string title);

        IMenuItem Add(int groupId, int itemId, int order, string title);

        ISubMenu AddSubMenu(string title);

        ISubMenu AddSubMenu(int groupId, int itemId, int order, string title);

        void Clear();

        IMenuItem FindItem(int id);

        IMenuItem GetItem(int index);

        int Size();

        void RemoveItem(int id);

        void RemoveGroup(int groupId);

        void SetGroupVisible(int group, bool visible);

        void SetGroupEnabled(int group, bool enabled);

        bool HasVisibleItems { get; }

        bool PerformIdentifierAction(int id, int flags);

        void Close();
    }

    public interface ISubMenu : IMenu
    {
        IMenuItem Item { get; }

        ISubMenu SetHeaderTitle(string title);
    }

    public interface IMenuItem : Android.Runtime.IJavaObject
    {
        int ItemId { get; }

        int GroupId { get; }

        int Order { get; }

        Java.Lang.ICharSequence TitleFormatted { get; }

        IMenuItem SetTitle(string title);

        IMenuItem SetTitle(int title);

        bool IsVisible { get; }

        IMenuItem SetVisible(bool visible);

        bool IsEnabled { get; }

        IMenuItem SetEnabled(bool enabled);

        bool IsCheckable { get; }

        IMenuItem SetCheckable(bool checkable);

        bool IsChecked { get; }

        IMenuItem SetChecked(bool @checked);

        Drawable Icon { get; }

        IMenuItem SetIcon(int iconRes);

        IMenuItem SetIcon(Drawable icon);

        View ActionView { get; }

        IMenuItem SetActionView(View view);

        IMenuItem SetActionView(int resId);

        void SetShowAsAction(ShowAsAction actionEnum);

        IMenuItem SetOnMenuItemClickListener(IMenuItemOnMenuItemClickListener menuItemClickListener);

        bool HasSubMenu { get; }

        ISubMenu SubMenu { get; }

        bool IsActionViewExpanded { get; }

        bool ExpandActionView();

        bool CollapseActionView();
    }

    public interface ICollapsibleActionView
    {
        void OnActionViewExpanded();

        void OnActionViewCollapsed();
    }

    public interface IMenuItemOnMenuItemClickListener : Android.Runtime.IJavaObject
    {
        bool OnMenuItemClick(IMenuItem item);
    }

    // Stand-in for Android's MenuBuilder: the menu behind options menus, popup menus and navigation views.
    public partial class MenuBuilder : Java.Lang.Object, IMenu
    {
        private readonly List<MenuItemImpl> items = new List<MenuItemImpl>();

        public MenuBuilder(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        // Stand-in only: what a tapped item is handed to after its own click listener (the activity, popup or navigation view).
        public Func<IMenuItem, bool> ItemSelected { get; set; }

        public IReadOnlyList<IMenuItem> Items => items;

        public IMenuItem Add(string title) => Add(0, 0, 0, title);

        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new MenuItemImpl(this, groupId, itemId, order, title);
            var index = items.FindLastIndex(i => i.Order <= order) + 1;
            items.Insert(index, item);
            return item;
        }

        public ISubMenu AddSubMenu(string title) => AddSubMenu(0, 0, 0, title);

        public ISubMenu AddSubMenu(int groupId, int itemId, int order, string title)
        {
            var item = (MenuItemImpl)Add(groupId, itemId, order, title);
            var subMenu = new SubMenuBuilder(Context, this, item);
            item.SubMenuBuilder = subMenu;
            return subMenu;
        }

        public void Clear() => items.Clear();

        public IMenuItem FindItem(int id)
        {
            foreach (var item in items)
            {
                if (item.ItemId == id)
                {
                    return item;
                }
                var found = item.SubMenuBuilder?.FindItem(id);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public IMenuItem GetItem(int index) => items[index];

        public int Size() => items.Count;

        /// <summary>
        /// Every item with the id is removed, where Android's MenuBuilder removes only the first;
        /// items added through Add(title) all have id 0, so removing id 0 takes them all here.
        /// </summary>
        public void RemoveItem(int id) => items.RemoveAll(i => i.ItemId == id);

        public void RemoveGroup(int groupId) => items.RemoveAll(i => i.GroupId == groupId);

        public void SetGroupVisible(int group, bool visible) => items.Where(i => i.GroupId == group).ToList().ForEach(i => i.SetVisible(visible));

        public void SetGroupEnabled(int group, bool enabled) => items.Where(i => i.GroupId == group).ToList().ForEach(i => i.SetEnabled(enabled));

        public bool HasVisibleItems => items.Any(i => i.IsVisible);

        /// <summary>
        /// The flags are ignored, so the menu is never closed and a submenu is never opened here;
        /// Android's MenuBuilder does both according to those flags.
        /// </summary>
        public bool PerformIdentifierAction(int id, int flags)
        {
            if (!(FindItem(id) is MenuItemImpl item))
            {
                return false;
            }
            var invoked = item.Invoke();
            // As Android's MenuBuilder: tapping an item whose action view collapses expands that view.
            if (item.ShowAsActionFlags.HasFlag(ShowAsAction.CollapseActionView))
            {
                invoked |= item.ExpandActionView();
            }
            return invoked;
        }

        public void Close()
        {
        }

        internal virtual bool DispatchItemSelected(IMenuItem item) => ItemSelected?.Invoke(item) ?? false;
    }

    public partial class SubMenuBuilder : MenuBuilder, ISubMenu
    {
        private readonly MenuBuilder parent;

        internal SubMenuBuilder(Context context, MenuBuilder parent, MenuItemImpl item) : base(context)
        {
            this.parent = parent;
            Item = item;
        }

        public IMenuItem Item { get; }

        public ISubMenu SetHeaderTitle(string title)
        {
            // The header title is written into the item's title, so the parent menu shows the new
            // text too; Android keeps a separate header title for the submenu and leaves the
            // item's title alone.
            Item.SetTitle(title);
            return this;
        }

        internal override bool DispatchItemSelected(IMenuItem item) => base.DispatchItemSelected(item) || parent.DispatchItemSelected(item);
    }

    public partial class MenuItemImpl : Java.Lang.Object, IMenuItem
    {
        private readonly MenuBuilder menu;
        private IMenuItemOnMenuItemClickListener clickListener;
        private string title;

        internal MenuItemImpl(MenuBuilder menu, int groupId, int itemId, int order, string title)
        {
            this.menu = menu;
            GroupId = groupId;
            ItemId = itemId;
            Order = order;
            this.title = title;
        }

        public int ItemId { get; }

        public int GroupId { get; }

        public int Order { get; }

        public Java.Lang.ICharSequence TitleFormatted => title == null ? null : new Java.Lang.String(title);

        public IMenuItem SetTitle(string value)
        {
            title = value;
            return this;
        }

        public IMenuItem SetTitle(int resId) => SetTitle(menu.Context.Resources.GetString(resId));

        public bool IsVisible { get; private set; } = true;

        public IMenuItem SetVisible(bool visible)
        {
            IsVisible = visible;
            return this;
        }

        public bool IsEnabled { get; private set; } = true;

        public IMenuItem SetEnabled(bool enabled)
        {
            IsEnabled = enabled;
            return this;
        }

        public bool IsCheckable { get; private set; }

        public IMenuItem SetCheckable(bool checkable)
        {
            IsCheckable = checkable;
            return this;
        }

        public bool IsChecked { get; private set; }

        // An item of a checkableBehavior="single" group.
        internal bool Exclusive { get; set; }

        public IMenuItem SetChecked(bool @checked)
        {
            if (@checked && Exclusive)
            {
                menu.Items.OfType<MenuItemImpl>().Where(i => i.Exclusive && i.GroupId == GroupId).ToList().ForEach(i => i.IsChecked = false);
            }
            IsChecked = @checked;
            return this;
        }

        public Drawable Icon { get; private set; }

        public IMenuItem SetIcon(int iconRes)
        {
            Icon = iconRes == 0 ? null : menu.Context.Resources.GetDrawable(iconRes, null);
            return this;
        }

        public IMenuItem SetIcon(Drawable icon)
        {
            Icon = icon;
            return this;
        }

        public View ActionView { get; private set; }

        public IMenuItem SetActionView(View view)
        {
            ActionView = view;
            return this;
        }

        public IMenuItem SetActionView(int resId) => SetActionView(LayoutInflater.From(menu.Context).Inflate(resId, null, false));

        public ShowAsAction ShowAsActionFlags { get; private set; }

        public void SetShowAsAction(ShowAsAction actionEnum) => ShowAsActionFlags = actionEnum;

        public IMenuItem SetOnMenuItemClickListener(IMenuItemOnMenuItemClickListener menuItemClickListener)
        {
            clickListener = menuItemClickListener;
            return this;
        }

        internal SubMenuBuilder SubMenuBuilder { get; set; }

        public bool HasSubMenu => SubMenuBuilder != null;

        public ISubMenu SubMenu => SubMenuBuilder;

        public bool IsActionViewExpanded { get; private set; }

        /// <summary>
        /// Only a missing action view stops expansion here; Android's MenuItemImpl also requires
        /// the collapseActionView show-as-action flag and lets an OnActionExpandListener refuse the
        /// expansion.
        /// </summary>
        public bool ExpandActionView()
        {
            if (ActionView == null)
            {
                return false;
            }
            IsActionViewExpanded = true;
            (ActionView as ICollapsibleActionView)?.OnActionViewExpanded();
            return true;
        }

        public bool CollapseActionView()
        {
            if (!IsActionViewExpanded)
            {
                return false;
            }
            IsActionViewExpanded = false;
            (ActionView as ICollapsibleActionView)?.OnActionViewCollapsed();
            return true;
        }

        // Stand-in only: taps the item — its click listener first, then the menu's owner, as Android does.
        public bool Invoke()
        {
            if (!IsEnabled)
            {
                return false;
            }
            if (clickListener != null && clickListener.OnMenuItemClick(this))
            {
                return true;
            }
            // As NavigationView does: a checkable item the owner handled becomes checked.
            var handled = menu.DispatchItemSelected(this);
            if (handled && IsCheckable)
            {
                SetChecked(Exclusive || !IsChecked);
            }
            return handled;
        }

        public override string ToString() => title ?? string.Empty;
    }

    public partial class MenuInflater : Java.Lang.Object
    {
        public MenuInflater(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        // A menu whose XML is not in the app's resources leaves the menu as it is.
        public virtual void Inflate(int menuRes, IMenu menu)
        {
            // Android's MenuInflater throws Resources.NotFoundException for a menu resource that
            // does not exist, so a missing menu fails there but is silent here.
            var document = Context.Resources.TryGetXml(menuRes);
            if (document?.Root != null)
            {
                Fill(document.Root, menu, 0, true, true);
            }
        }

        private void Fill(XElement element, IMenu menu, int groupId, bool groupVisible, bool groupEnabled, string checkableBehavior = null)
        {
            foreach (var child in element.Elements())
            {
                var attrs = LayoutInflater.AttributesOf(child);
                if (child.Name.LocalName == "group")
                {
                    var id = attrs.IdAttribute;
                    Fill(child, menu, id == null ? 0 : ResourceReferences.ResolveId(Context, id),
                        Bool(attrs, "visible", true), Bool(attrs, "enabled", true), attrs.GetAttributeValue(ResourceReferences.AndroidNamespace, "checkableBehavior"));
                    continue;
                }
                if (child.Name.LocalName != "item")
                {
                    continue;
                }
                var itemId = attrs.IdAttribute == null ? 0 : ResourceReferences.ResolveId(Context, attrs.IdAttribute);
                // android:menuCategory is not read, so the order is orderInCategory alone; Android
                // folds the category into the high bits of the order, which sorts categories
                // before the order within them.
                var order = int.TryParse(attrs.GetAttributeValue(ResourceReferences.AndroidNamespace, "orderInCategory"), out var o) ? o : 0;
                var titleValue = attrs.GetAttributeValue(ResourceReferences.AndroidNamespace, "title");
                var title = titleValue == null ? null : ResourceReferences.ResolveString(Context, titleValue);
                var subMenuElement = child.Elements().FirstOrDefault(e => e.Name.LocalName == "menu");
                IMenuItem item;
                if (subMenuElement != null)
                {
                    var subMenu = menu.AddSubMenu(groupId, itemId, order, title);
                    Fill(subMenuElement, subMenu, 0, true, true);
                    item = subMenu.Item;
                }
                else
                {
                    item = menu.Add(groupId, itemId, order, title);
                }
                // A group's false visible or enabled overrides the item's own attribute here;
                // Android's MenuInflater uses the group value only as the item's default, so an
                // item with visible true in an invisible group is shown there.
                item.SetVisible(groupVisible && Bool(attrs, "visible", true));
                item.SetEnabled(groupEnabled && Bool(attrs, "enabled", true));
                item.SetCheckable(Bool(attrs, "checkable", checkableBehavior == "single" || checkableBehavior == "all"));
                if (item is MenuItemImpl impl)
                {
                    impl.Exclusive = checkableBehavior == "single";
                }
                item.SetChecked(Bool(attrs, "checked", false));
                var icon = attrs.GetAttributeValue(ResourceReferences.AndroidNamespace, "icon");
                if (icon != null)
                {
                    item.SetIcon(new ResourceDrawable(Context.Resources.ResolveReference(icon), icon.TrimStart('@')));
                }
                var showAsAction = attrs.GetAttributeValue(null, "showAsAction");
                if (showAsAction != null)
                {
                    item.SetShowAsAction(ParseShowAsAction(showAsAction));
                }
                var actionViewClass = attrs.GetAttributeValue(null, "actionViewClass");
                var actionLayout = attrs.GetAttributeValue(null, "actionLayout");
                if (actionViewClass != null)
                {
                    // An action view class that cannot be found throws here; Android's
                    // MenuInflater logs a warning and leaves the item without an action view.
                    var type = LayoutInflater.FindViewType(actionViewClass) ?? throw new InflateException("Cannot find action view class " + actionViewClass);
                    item.SetActionView((View)Activator.CreateInstance(type, Context));
                }
                else if (actionLayout != null)
                {
                    item.SetActionView(Context.Resources.RequireReference(actionLayout));
                }
            }
        }

        private static bool Bool(Android.Util.IAttributeSet attrs, string name, bool fallback)
        {
            var value = attrs.GetAttributeValue(ResourceReferences.AndroidNamespace, name);
            return value == null ? fallback : string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }

        private static ShowAsAction ParseShowAsAction(string value)
        {
            var result = ShowAsAction.Never;
            foreach (var part in value.Split('|'))
            {
                switch (part.Trim())
                {
                    case "ifRoom": result |= ShowAsAction.IfRoom; break;
                    case "always": result |= ShowAsAction.Always; break;
                    case "withText": result |= ShowAsAction.WithText; break;
                    case "collapseActionView": result |= ShowAsAction.CollapseActionView; break;
                }
            }
            return result;
        }
    }
}
