using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Widget;

namespace WELVIZO.Example
{
    /// <summary>
    /// Starts the app as a phone would and lets a user act on its screens, one command a line
    /// (typed, or piped in as a script). `help` lists the commands.
    /// </summary>
    public static class Program
    {
        private const string Help = @"show                       the screen in front: views with an id or a text, dialogs, menus
type <view> <text>         type text into a field (view = id name, or id name#n for the n-th one)
tap <view|text>            tap a view, found by id name (#n for the n-th) or by the text it shows
hold <view|text>           long-tap a view
check <view>               toggle a check box or switch
menu <item id|title>       pick an item of the toolbar, navigation, options or popup menu showing
dialog <button|item>       press a dialog's button (positive, negative, neutral) or pick an item (by index or text)
undo                       press the action of the last snackbar
back | home | return       the back key, leave the app, come back to it
wait <ms>                  let the app work for a while
quit";

        private static readonly int SettleMilliseconds = 700;
        private static int _snackbarsSeen;

        public static int Main(string[] args)
        {
            var host = AndroidHost.Start();
            Settle();
            Console.WriteLine("WELVIZO is running on the host. Type `help` for the commands.");
            Show(host);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }

                if (Console.IsInputRedirected)
                {
                    Console.WriteLine("> " + line);
                }

                var parts = line.Split(new[] { ' ' }, 2);
                var command = parts[0].ToLowerInvariant();
                var argument = parts.Length > 1 ? parts[1].Trim() : string.Empty;
                if (command == "quit" || command == "exit")
                {
                    break;
                }

                try
                {
                    Run(host, command, argument);
                }
                catch (Exception e)
                {
                    Console.WriteLine("! " + e.GetType().Name + ": " + e.Message);
                }
            }

            return 0;
        }

        private static void Run(AndroidHost host, string command, string argument)
        {
            switch (command)
            {
                case "help":
                    Console.WriteLine(Help);
                    return;
                case "show":
                    Show(host);
                    return;
                case "wait":
                    Thread.Sleep(int.Parse(argument));
                    break;
                case "type":
                    var split = argument.Split(new[] { ' ' }, 2);
                    var field = Find(host, split[0]) as TextView ?? throw new ArgumentException("No text field " + split[0]);
                    field.Text = split.Length > 1 ? split[1] : string.Empty;
                    break;
                case "tap":
                    Find(host, argument).PerformClick();
                    break;
                case "hold":
                    Find(host, argument).PerformLongClick();
                    break;
                case "check":
                    (Find(host, argument) as CompoundButton ?? throw new ArgumentException("No check box " + argument)).Toggle();
                    break;
                case "menu":
                    PickMenuItem(host, argument);
                    break;
                case "dialog":
                    PressDialog(argument);
                    break;
                case "undo":
                    (Snackbar.Shown.LastOrDefault() ?? throw new ArgumentException("No snackbar")).PerformAction();
                    break;
                case "back":
                    host.Back();
                    break;
                case "home":
                    host.MoveToBackground();
                    break;
                case "return":
                    host.MoveToForeground();
                    break;
                default:
                    Console.WriteLine("Unknown command; `help` lists them.");
                    return;
            }

            Settle();
            Show(host);
        }

        private static void Settle() => Thread.Sleep(SettleMilliseconds);

        private static void Show(AndroidHost host)
        {
            var top = host.Top;
            Console.WriteLine($"== {top?.GetType().Name ?? "(no activity)"}{(host.IsInBackground ? " (in background)" : string.Empty)}");
            if (top != null)
            {
                Dump(top.Window.DecorView, 1);
                foreach (var menu in Menus(host))
                {
                    var items = Enumerable.Range(0, menu.Size()).Select(menu.GetItem).Where(x => x.IsVisible).ToList();
                    if (items.Count > 0)
                    {
                        Console.WriteLine("  menu: " + string.Join(" | ", items.Select(x => $"{IdName(x.ItemId)} \"{x.TitleFormatted}\"")));
                    }
                }
            }

            foreach (var dialog in Dialog.Showing)
            {
                Console.WriteLine($"  [dialog] {dialog.Title}");
                if (dialog is AlertDialog alert)
                {
                    if (!string.IsNullOrEmpty(alert.Message))
                    {
                        Console.WriteLine("    " + alert.Message);
                    }

                    for (var i = 0; alert.Items != null && i < alert.Items.Length; i++)
                    {
                        Console.WriteLine($"    {i}: {alert.Items[i]}{(alert.CheckedItems?[i] == true || alert.CheckedItem == i ? " [x]" : string.Empty)}");
                    }

                    foreach (var button in new[] { DialogButtonType.Positive, DialogButtonType.Negative, DialogButtonType.Neutral })
                    {
                        var view = alert.GetButton((int)button);
                        if (!string.IsNullOrEmpty(view?.Text))
                        {
                            Console.WriteLine($"    ({button.ToString().ToLowerInvariant()}) {view.Text}");
                        }
                    }

                    if (alert.View != null)
                    {
                        Dump(alert.View, 2);
                    }
                }
                else
                {
                    Dump(dialog.Window.DecorView, 2);
                }
            }

            var snackbars = Snackbar.Shown;
            foreach (var snackbar in snackbars.Skip(_snackbarsSeen))
            {
                Console.WriteLine($"  [snackbar] {snackbar.Text}{(string.IsNullOrEmpty(snackbar.ActionText) ? string.Empty : " (" + snackbar.ActionText + ")")}");
            }

            _snackbarsSeen = snackbars.Count;
        }

        private static void Dump(View view, int depth)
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
                Console.WriteLine($"{new string(' ', depth * 2)}{(view.Id != View.NoId ? IdName(view.Id) : view.GetType().Name)}{state}{(string.IsNullOrEmpty(text) ? string.Empty : ": " + text.Replace("\n", " / "))}{hint}{(view.Enabled ? string.Empty : " (disabled)")}");
            }

            if (view is ViewGroup group)
            {
                foreach (var child in group.Children.ToList())
                {
                    Dump(child, shown ? depth + 1 : depth);
                }
            }
        }

        private static IEnumerable<View> All(View view)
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
            return Dialog.Showing.Reverse().Select(x => (x as AlertDialog)?.View ?? x.Window.DecorView)
                .Where(x => x != null)
                .Concat(new[] { host.Top?.Window.DecorView }.Where(x => x != null));
        }

        private static View Find(AndroidHost host, string name)
        {
            var index = 1;
            var hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out var n))
            {
                index = n;
                name = name.Substring(0, hash);
            }

            var views = Roots(host).SelectMany(All).ToList();
            var id = IdOf(name);
            var matches = id != null ? views.Where(x => x.Id == id).ToList() : new List<View>();
            if (matches.Count == 0)
            {
                matches = views.Where(x => x is TextView t && string.Equals(t.Text, name, StringComparison.OrdinalIgnoreCase)).ToList();
            }

            if (matches.Count < index)
            {
                throw new ArgumentException("Nothing on the screen is called " + name);
            }

            return matches[index - 1];
        }

        private static IEnumerable<IMenu> Menus(AndroidHost host)
        {
            var menus = new List<IMenu>();
            if (Android.Support.V7.Widget.PopupMenu.Showing != null)
            {
                menus.Add(Android.Support.V7.Widget.PopupMenu.Showing.Menu);
            }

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

        private static void PickMenuItem(AndroidHost host, string name)
        {
            foreach (var menu in Menus(host))
            {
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

        private static void PressDialog(string which)
        {
            var dialog = Dialog.Showing.LastOrDefault() as AlertDialog ?? throw new ArgumentException("No dialog");
            if (Enum.TryParse<DialogButtonType>(which, true, out var button) && !int.TryParse(which, out _))
            {
                (dialog.GetButton((int)button) ?? throw new ArgumentException("No " + which + " button")).PerformClick();
                return;
            }

            var index = int.TryParse(which, out var i) ? i : Array.FindIndex(dialog.Items ?? new string[0], x => string.Equals(x, which, StringComparison.OrdinalIgnoreCase));
            if (index < 0)
            {
                throw new ArgumentException("No item " + which);
            }

            dialog.ClickItem(index);
        }

        private static readonly Dictionary<int, string> IdNames = typeof(WELVIZO.Droid.Resource.Id)
            .GetFields(BindingFlags.Public | BindingFlags.Static)
            .Concat(typeof(Android.Resource.Id).GetFields(BindingFlags.Public | BindingFlags.Static))
            .Where(x => x.FieldType == typeof(int))
            .GroupBy(x => (int)x.GetValue(null))
            .ToDictionary(x => x.Key, x => x.First().Name);

        private static string IdName(int id) => IdNames.TryGetValue(id, out var name) ? name : id.ToString();

        private static int? IdOf(string name) => IdNames.Where(x => x.Value == name).Select(x => (int?)x.Key).FirstOrDefault();
    }
}
