/*
 * Drives the app from the console the way a user drives a phone. Main starts the app through
 * AndroidHost and then reads one command per line. Run carries out each command on the app's main
 * thread, Settle gives the app time to react, and Show prints the screen. A failing command prints
 * its exception and the loop goes on. Three static counters carry over between Show calls, so each
 * snackbar, outside-opened intent and tutorial is printed only once.
 */
using System;
using System.Linq;
using System.Threading;
using Android.Support.Design.Widget;
using Android.Widget;

namespace WELVIZO.Example
{
    /// <summary>
    /// Starts the app as a phone would and lets a user act on its screens, one command a line
    /// (typed, or piped in as a script). `help` lists the commands.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Printed by the help command. Each entry names a case of the switch in Run, so the two
        /// lists must change together.
        /// </summary>
        private const string Help = @"show                       the screen in front: views with an id or a text, dialogs, menus
type <view> <text>         type text into a field (view = id name, or id name#n for the n-th one)
tap <view|text>            tap a view, found by id name (#n for the n-th) or by the text it shows
hold <view|text>           long-tap a view
check <view>               toggle a check box or switch
menu <item id|title>       pick an item of the toolbar, navigation, options or popup menu showing
dialog <button|item>       press a dialog's button (positive, negative, neutral) or pick an item (by index or text)
undo                       press the action of the last snackbar
close <view|text>          tap the close icon of a chip
scroll <view>              scroll a list to its end
file <path>                the file the user picks when the app next asks for one
picture <file>             the device has this picture: the next one picked or taken, and its newest photo
back | home | return       the back key, leave the app, come back to it
push <json> | push tap <n> a push data message arrives ({""title"":..,""alert"":..,""custom"":{""a"":{""type"":""call"",""id"":""1""}}}),
                           or the user taps the n-th notification shown (from 0)
call <state>               the phone's state changes (offhook, idle, ringing)
wait <ms>                  let the app work for a while
quit";

        /// <summary>
        /// The pause after start-up and after every acting command, before the screen is printed,
        /// so work the command set off on the main thread can run first.
        /// </summary>
        private static readonly int SettleMilliseconds = 700;
        /// <summary>
        /// How many snackbars, outside-opened intents and tutorials Show has already printed. Show
        /// skips that many of each list and then stores the new count.
        /// </summary>
        private static int _snackbarsSeen;
        private static int _openedOutsideSeen;
        private static int _tutorialsSeen;

        public static int Main(string[] args)
        {
            AndroidHost host = null;
            // host is assigned inside the lambda, so the lines below rely on OnMainThread having
            // run it before returning. The first command-line argument, or null when there is
            // none, goes to Start.
            AndroidHost.OnMainThread(() => host = AndroidHost.Start(args.Length > 0 ? args[0] : null));
            Settle();
            Console.WriteLine("WELVIZO is running on the host. Type `help` for the commands.");
            AndroidHost.OnMainThread(() => Show(host));

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank lines and lines starting with # are skipped, so a piped script can carry
                // comments.
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }

                // With piped input no terminal echoes the commands, so each one is printed to keep
                // the transcript readable.
                if (Console.IsInputRedirected)
                {
                    Console.WriteLine("> " + line);
                }

                // Splits at the first space only: "tap Sign in" gives the command tap and the
                // argument "Sign in".
                var parts = line.Split(new[] { ' ' }, 2);
                var command = parts[0].ToLowerInvariant();
                var argument = parts.Length > 1 ? parts[1].Trim() : string.Empty;
                if (command == "quit" || command == "exit")
                {
                    break;
                }

                try
                {
                    // The user's actions reach the app on its main thread; the app works on meanwhile.
                    var acted = command == "wait";
                    if (acted)
                    {
                        // wait sleeps on this thread, not the main thread, so the app keeps
                        // working in the meantime. A non-numeric argument makes int.Parse throw,
                        // and the catch below reports it.
                        Thread.Sleep(int.Parse(argument));
                    }
                    else
                    {
                        // Run returns false for help and for unknown commands, so those skip the
                        // settle and the reprint.
                        AndroidHost.OnMainThread(() => acted = Run(host, command, argument));
                    }

                    if (acted)
                    {
                        Settle();
                        AndroidHost.OnMainThread(() => Show(host));
                    }
                }
                catch (Exception e)
                {
                    // Errors such as the ArgumentException that Screen throws for an unknown view
                    // are printed after a leading "!", and the next line is then read.
                    Console.WriteLine("! " + e.GetType().Name + ": " + e.Message);
                }
            }

            return 0;
        }

        /// <summary>
        /// Carries out one command and returns whether the screen should be printed again. show
        /// does nothing and returns true only to get that reprint.
        /// </summary>
        private static bool Run(AndroidHost host, string command, string argument)
        {
            switch (command)
            {
                case "help":
                    Console.WriteLine(Help);
                    return false;
                case "show":
                    break;
                case "type":
                    // The argument is split again into a view name and a text. "type query#2 hello
                    // there" writes "hello there" into the second view whose id name is query;
                    // with no text, the field is cleared.
                    var split = argument.Split(new[] { ' ' }, 2);
                    var field = Screen.Find(host, split[0]) as TextView ?? throw new ArgumentException("No text field " + split[0]);
                    field.Text = split.Length > 1 ? split[1] : string.Empty;
                    break;
                case "tap":
                    Screen.Tap(Screen.Find(host, argument));
                    break;
                case "hold":
                    Screen.Tap(Screen.Find(host, argument), true);
                    break;
                case "check":
                    (Screen.Find(host, argument) as CompoundButton ?? throw new ArgumentException("No check box " + argument)).Toggle();
                    break;
                case "menu":
                    Screen.PickMenuItem(host, argument);
                    break;
                case "dialog":
                    Screen.PressDialog(argument);
                    break;
                case "undo":
                    (Snackbar.Shown.LastOrDefault() ?? throw new ArgumentException("No snackbar")).PerformAction();
                    break;
                case "file":
                    // The file is read now, so a wrong path fails at once. The picker receives its
                    // name and bytes the next time the app asks.
                    Plugin.FilePicker.FilePickerImplementation.NextPicks.Enqueue(new Plugin.FilePicker.Abstractions.FileData(System.IO.Path.GetFileName(argument), System.IO.File.ReadAllBytes(argument)));
                    break;
                case "close":
                    (Screen.Find(host, argument) as Android.Support.Design.Chip.Chip ?? throw new ArgumentException("No chip " + argument)).PerformCloseIconClick();
                    break;
                case "scroll":
                    var list = Screen.Find(host, argument) as Android.Support.V7.Widget.RecyclerView ?? throw new ArgumentException("No list " + argument);
                    // Scrolls to the last position, ItemCount - 1; for example, a list with 20
                    // items scrolls to 19.
                    list.SmoothScrollToPosition(list.GetAdapter().ItemCount - 1);
                    break;
                case "picture":
                    // One picture feeds two queues: an open stream for the next pick or capture,
                    // and its full path as the device's newest photo.
                    MvvmCross.Platforms.Android.Views.MvxPictureChooserTask.NextPictures.Enqueue(System.IO.File.OpenRead(argument));
                    Android.Content.ContentResolver.Photos.Enqueue(System.IO.Path.GetFullPath(argument));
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
                case "call":
                    // Broadcasts a phone-state change with the state upper-cased, so "call
                    // ringing" sends RINGING.
                    host.SendBroadcast(new Android.Content.Intent(Android.Telephony.TelephonyManager.ActionPhoneStateChanged).PutExtra(Android.Telephony.TelephonyManager.ExtraState, argument.ToUpperInvariant()));
                    break;
                case "push":
                    if (argument.StartsWith("tap"))
                    {
                        // For "push tap 1", Substring(3) gives " 1", which is trimmed and parsed
                        // to 1: the second notification listed by Show.
                        host.TapNotification(int.Parse(argument.Substring(3).Trim()));
                        break;
                    }

                    // Top-level JSON properties become string data. Strings keep their value, and
                    // anything else, such as the custom object, is passed as compact JSON text;
                    // {"custom":{"a":1}} gives custom = {"a":1}.
                    host.DeliverPush(Newtonsoft.Json.Linq.JObject.Parse(argument).Properties()
                        .ToDictionary(x => x.Name, x => x.Value.Type == Newtonsoft.Json.Linq.JTokenType.String ? (string)x.Value : x.Value.ToString(Newtonsoft.Json.Formatting.None)));
                    break;
                default:
                    Console.WriteLine("Unknown command; `help` lists them.");
                    return false;
            }

            return true;
        }

        private static void Settle() => Thread.Sleep(SettleMilliseconds);

        /// <summary>
        /// Prints the screen and every notification in the shade, each with the index that push tap
        /// uses. After that it prints only the snackbars, outside-opened intents and tutorials
        /// added since the last call.
        /// </summary>
        private static void Show(AndroidHost host)
        {
            Console.Write(Screen.Describe(host));
            var shade = Android.App.NotificationManager.Active;
            for (var i = 0; i < shade.Count; i++)
            {
                Console.WriteLine($"  [notification {i}] {shade[i].Value.ContentTitle}: {shade[i].Value.ContentText}");
            }

            var snackbars = Snackbar.Shown;
            foreach (var snackbar in snackbars.Skip(_snackbarsSeen))
            {
                Console.WriteLine($"  [snackbar] {snackbar.Text}{(string.IsNullOrEmpty(snackbar.ActionText) ? string.Empty : " (" + snackbar.ActionText + ")")}");
            }

            _snackbarsSeen = snackbars.Count;
            foreach (var intent in host.OpenedOutside.Skip(_openedOutsideSeen).ToList())
            {
                Console.WriteLine($"  [opened outside the app] {intent.Action} {intent.Data}");
            }

            _openedOutsideSeen = host.OpenedOutside.Count;
            var tutorials = Com.Wooplr.Spotlight.Utils.SpotlightSequence.Shown;
            foreach (var tutorial in tutorials.Skip(_tutorialsSeen))
            {
                Console.WriteLine($"  [tutorial] {tutorial}");
            }

            _tutorialsSeen = tutorials.Count;
        }
    }
}
