/*
 * Finds and works the views a user would see. Roots sets the search order: showing dialogs newest
 * first, then the top activity's window, then the toolbar's action views. All walks each of these
 * depth-first through visible views only, and Find picks a match by id name or by shown text. Id
 * names come from IdNames, which is built once by reflection. Menus gathers the menus for
 * PickMenuItem and Describe, and Describe renders the screen as indented text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace WELVIZO.Example
{
    /// <summary>
    /// What a user sees and touches: the views of the screen in front and of the dialogs over it,
    /// found by their id name or the text they show, and the menus showing.
    /// </summary>
    public static class Screen
    {
        /// <summary>
        /// Yields the view and then its descendants, depth-first. A view that is not Visible is
        /// dropped along with its whole subtree. Children are copied to a list before the walk.
        /// </summary>
        public static IEnumerable<View> All(View view)
        {
            if (view.Visibility != ViewStates.Visible)
            {
                yield break;
            }

            yield return view;
            if (view is ViewGroup group)
            {
                foreach (var child in group.Children.ToList().SelectMany(All))
                {
                    yield return child;
                }
            }
        }

        private static IEnumerable<View> Roots(AndroidHost host)
        {
            // This is the order in which Find counts #n, so a match in the newest dialog comes
            // before one in the activity. An AlertDialog contributes its custom View, or its
            // window's decor view when it has none.
            return Dialog.Showing.Reverse().Select(x => (x as AlertDialog)?.View ?? x.Window.DecorView)
                .Where(x => x != null)
                .Concat(new[] { host.Top?.Window.DecorView }.Where(x => x != null))
                .Concat(host.Top == null ? Enumerable.Empty<View>() : ActionViews(host));
        }

        /// <summary>
        /// The action views (a search field, say) that the menus showing put on the toolbar.
        /// </summary>
        private static IEnumerable<View> ActionViews(AndroidHost host)
        {
            // Only visible items that have an action view count. Menus needs host.Top, which Roots
            // checks before calling this.
            return Menus(host).SelectMany(menu => Enumerable.Range(0, menu.Size()).Select(menu.GetItem))
                .Where(x => x.IsVisible && x.ActionView != null)
                .Select(x => x.ActionView);
        }

        /// <summary>
        /// Returns the index-th match, counting from 1. Id-name matches are tried first; only when
        /// there are none is a TextView matched by its text, ignoring case.
        /// </summary>
        public static View Find(AndroidHost host, string name)
        {
            AndroidHost.EnterMainThread();
            var index = 1;
            var hash = name.LastIndexOf('#');
            // "send#2" gives the name send and the index 2. A # at position 0, or a non-numeric
            // suffix, leaves the whole string as the name.
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out var n))
            {
                index = n;
                name = name.Substring(0, hash);
            }

            var views = Roots(host).SelectMany(All).ToList();
            var id = IdOf(name);
            // IdOf returns null for a name that is not a resource id, so such a name can only
            // match as text.
            var matches = id != null ? views.Where(x => x.Id == id).ToList() : new List<View>();
            if (matches.Count == 0)
            {
                matches = views.Where(x => x is TextView t && string.Equals(t.Text, name, StringComparison.OrdinalIgnoreCase)).ToList();
            }

            // Fewer matches than the requested index counts as not found; for example, "ok#3" with
            // two matches throws.
            if (matches.Count < index)
            {
                throw new ArgumentException("Nothing on the screen is called " + name);
            }

            return matches[index - 1];
        }

        /// <summary>
        /// A touch on the view: as on a phone, it reaches the nearest view, itself or a parent
        /// (a list row, say), that listens for it.
        /// </summary>
        public static void Tap(View view, bool hold = false)
        {
            // Walks up from the view. The first PerformClick or PerformLongClick that returns true
            // ends the touch, and the walk stops at a parent that is not a View.
            for (var target = view; target != null; target = target.Parent as View)
            {
                // A disabled view that listens takes the touch and does nothing, as on Android.
                if (!target.Enabled && target.HasOnClickListeners)
                {
                    return;
                }

                if (hold ? target.PerformLongClick() : target.PerformClick())
                {
                    return;
                }
            }
        }

        /// <summary>
        /// The order matters for PickMenuItem: a showing popup menu comes first, then the menu of
        /// any view in the top window that has a public IMenu property named Menu (found by
        /// reflection), then the options menu. host.Top must not be null.
        /// </summary>
        public static IEnumerable<IMenu> Menus(AndroidHost host)
        {
            var menus = new List<IMenu>();
            if (Android.Widget.PopupMenu.Showing != null)
            {
                menus.Add(Android.Widget.PopupMenu.Showing.Menu);
            }

            menus.AddRange(All(host.Top.Window.DecorView)
                .Select(x => x.GetType().GetProperty("Menu", typeof(IMenu))?.GetValue(x) as IMenu)
                .Where(x => x != null));
            if (host.Top.OptionsMenu != null)
            {
                menus.Add(host.Top.OptionsMenu);
            }

            return menus;
        }

        public static void PickMenuItem(AndroidHost host, string name)
        {
            AndroidHost.EnterMainThread();
            foreach (var menu in Menus(host))
            {
                // Matches a visible item by id name or by title, ignoring case. The first menu in
                // Menus order that holds a match wins.
                var item = Enumerable.Range(0, menu.Size()).Select(menu.GetItem)
                    .FirstOrDefault(x => x.IsVisible && (x.ItemId == IdOf(name) || string.Equals(x.TitleFormatted?.ToString(), name, StringComparison.OrdinalIgnoreCase)));
                if (item != null)
                {
                    menu.PerformIdentifierAction(item.ItemId, 0);
                    return;
                }
            }

            throw new ArgumentException("No menu item " + name);
        }

        public static void PressDialog(string which)
        {
            AndroidHost.EnterMainThread();
            var dialog = Dialog.Showing.LastOrDefault() as AlertDialog ?? throw new ArgumentException("No dialog");
            // Enum.TryParse also accepts numeric strings, so numbers are excluded here and "1"
            // picks item 1 rather than a button.
            if (Enum.TryParse<DialogButtonType>(which, true, out var button) && !int.TryParse(which, out _))
            {
                (dialog.GetButton((int)button) ?? throw new ArgumentException("No " + which + " button")).PerformClick();
                return;
            }

            // An item is given by its index or by its text, ignoring case. Text that is not in the
            // list, or a dialog with no items, gives -1.
            var index = int.TryParse(which, out var i) ? i : Array.FindIndex(dialog.Items ?? new string[0], x => string.Equals(x, which, StringComparison.OrdinalIgnoreCase));
            if (index < 0)
            {
                throw new ArgumentException("No item " + which);
            }

            dialog.ClickItem(index);
        }

        /// <summary>
        /// Writes a header with the top activity's type name, then its view tree, visible menu
        /// items and action views. Then it writes each showing dialog, oldest first, with its
        /// message, items, buttons and content.
        /// </summary>
        public static string Describe(AndroidHost host)
        {
            var text = new System.Text.StringBuilder();
            var top = host.Top;
            text.AppendLine($"== {top?.GetType().Name ?? "(no activity)"}{(host.IsInBackground ? " (in background)" : string.Empty)}");
            if (top != null)
            {
                Dump(text, top.Window.DecorView, 1);

                foreach (var menu in Menus(host))
                {
                    var items = Enumerable.Range(0, menu.Size()).Select(menu.GetItem).Where(x => x.IsVisible).ToList();
                    if (items.Count > 0)
                    {
                        text.AppendLine("  menu: " + string.Join(" | ", items.Select(x => $"{IdName(x.ItemId)} \"{x.TitleFormatted}\"")));
                    }
                }

                foreach (var actionView in ActionViews(host))
                {
                    Dump(text, actionView, 2);
                }
            }

            foreach (var dialog in Dialog.Showing)
            {
                text.AppendLine($"  [dialog] {dialog.Title}");
                if (dialog is AlertDialog alert)
                {
                    if (!string.IsNullOrEmpty(alert.Message))
                    {
                        text.AppendLine("    " + alert.Message);
                    }

                    for (var i = 0; alert.Items != null && i < alert.Items.Length; i++)
                    {
                        // An item is marked [x] when CheckedItems flags it or when it is the
                        // single CheckedItem.
                        text.AppendLine($"    {i}: {alert.Items[i]}{(alert.CheckedItems?[i] == true || alert.CheckedItem == i ? " [x]" : string.Empty)}");
                    }

                    foreach (var button in new[] { DialogButtonType.Positive, DialogButtonType.Negative, DialogButtonType.Neutral })
                    {
                        var view = alert.GetButton((int)button);
                        if (!string.IsNullOrEmpty(view?.Text))
                        {
                            text.AppendLine($"    ({button.ToString().ToLowerInvariant()}) {view.Text}");
                        }
                    }

                    if (alert.View != null)
                    {
                        Dump(text, alert.View, 2);
                    }
                }
                else
                {
                    Dump(text, dialog.Window.DecorView, 2);
                }
            }

            return text.ToString();
        }
        /// <summary>
        /// Prints a visible view when it has an id, shows text or is an EditText. Views that are
        /// not printed do not indent their children, so layout containers without an id add no
        /// level.
        /// </summary>
        private static void Dump(System.Text.StringBuilder output, View view, int depth)
        {
            if (view.Visibility != ViewStates.Visible)
            {
                return;
            }

            var text = view is TextView textView ? textView.Text : null;
            var state = view is CompoundButton compound ? (compound.Checked ? " [x]" : " [ ]") : string.Empty;
            var shown = view.Id != View.NoId || !string.IsNullOrEmpty(text) || view is EditText;
            if (shown)
            {
                var hint = view is EditText edit && string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(edit.Hint) ? $" ({edit.Hint})" : string.Empty;
                // At depth 2, a view with id name title showing "Hi\nthere" prints "    title: Hi
                // / there".
                output.AppendLine($"{new string(' ', depth * 2)}{(view.Id != View.NoId ? IdName(view.Id) : view.GetType().Name)}{state}{(string.IsNullOrEmpty(text) ? string.Empty : ": " + text.Replace("\n", " / "))}{hint}{(view.Enabled ? string.Empty : " (disabled)")}");
            }

            if (view is ViewGroup group)
            {
                foreach (var child in group.Children.ToList())
                {
                    Dump(output, child, shown ? depth + 1 : depth);
                }
            }
        }

        /// <summary>
        /// Maps every public static int of the app's and Android's id classes to its field name.
        /// Where values repeat, the first name wins, and the app's names come first.
        /// </summary>
        private static readonly Dictionary<int, string> IdNames = typeof(WELVIZO.Droid.Resource.Id)
            .GetFields(BindingFlags.Public | BindingFlags.Static)
            .Concat(typeof(Android.Resource.Id).GetFields(BindingFlags.Public | BindingFlags.Static))
            .Where(x => x.FieldType == typeof(int))
            .GroupBy(x => (int)x.GetValue(null))
            .ToDictionary(x => x.Key, x => x.First().Name);

        public static string IdName(int id) => IdNames.TryGetValue(id, out var name) ? name : id.ToString();

        /// <summary>
        /// Scans the whole map and returns null when no id has that name.
        /// </summary>
        public static int? IdOf(string name) => IdNames.Where(x => x.Value == name).Select(x => (int?)x.Key).FirstOrDefault();
    }
}
