using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using WELVIZO.Droid;

namespace WELVIZO.Example
{
    /// <summary>
    /// Android's part: creates the application, starts the launcher activity, and moves every
    /// activity the app starts or finishes through its lifecycle (the activities' fragments follow
    /// their activity). Activities form one task, the top one being the one in front.
    /// </summary>
    public class AndroidHost : IAndroidSystem
    {
        private readonly Instrumentation _instrumentation = new Instrumentation();
        private readonly List<Activity> _task = new List<Activity>();
        private readonly HashSet<Activity> _finishing = new HashSet<Activity>();
        private readonly object _lock = new object();

        public Application Application { get; private set; }

        public Activity Top
        {
            get
            {
                lock (_lock)
                {
                    return _task.LastOrDefault();
                }
            }
        }

        public bool IsInBackground { get; private set; }

        static AndroidHost()
        {
            Plugin.FilePicker.FilePickerImplementation.Showing += ShowPicker;
            MvvmCross.Platforms.Android.Views.MvxPictureChooserTask.Showing += ShowPicker;
        }

        /// <summary>
        /// A file or photo picker is another app's screen: the app's screen leaves the front while
        /// the user picks, and comes back.
        /// </summary>
        private static void ShowPicker()
        {
            var host = AndroidSystem.Current as AndroidHost;
            host?.MoveToBackground();
            host?.MoveToForeground();
        }

        /// <summary>
        /// Starts the app as a new process would; the app's private storage lies in dataDirectory
        /// (the stand-in's default folder when none is given), so a second start sees what the first stored.
        /// </summary>
        public static AndroidHost Start(string dataDirectory = null)
        {
            ContextImpl.Default = new ContextImpl();
            if (dataDirectory != null)
            {
                ContextImpl.Default.DataDirectory = dataDirectory;
            }

            Application.SynchronizationContext = MainThread;
            EnterMainThread();

            var host = new AndroidHost();
            AndroidSystem.Current = host;
            host.Application = Instrumentation.NewApplication(typeof(MainApplication), null);
            host._instrumentation.CallApplicationOnCreate(host.Application);

            var launcher = typeof(MainApplication).Assembly.GetTypes()
                .First(x => x.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            host.StartActivity(host.Application, new Intent(host.Application, launcher).AddFlags(ActivityFlags.NewTask));
            return host;
        }

        /// <summary>
        /// Intents that no activity of the app handles (a web page, a phone call): other apps
        /// take them over.
        /// </summary>
        public List<Intent> OpenedOutside { get; } = new List<Intent>();

        public void StartActivity(Context from, Intent intent)
        {
            if (intent.Component == null)
            {
                lock (_lock)
                {
                    OpenedOutside.Add(intent);
                }

                return;
            }

            var type = intent.Component.Type;
            var attribute = type.GetCustomAttribute<ActivityAttribute>();
            Activity previous;
            List<Activity> toFinish;
            Activity existing;
            lock (_lock)
            {
                previous = _task.LastOrDefault();
                existing = attribute?.LaunchMode == LaunchMode.SingleTask || intent.Flags.HasFlag(ActivityFlags.ClearTop)
                    ? _task.LastOrDefault(x => x.GetType() == type)
                    : null;
                toFinish = intent.Flags.HasFlag(ActivityFlags.ClearTask)
                    ? _task.ToList()
                    : existing != null ? _task.Skip(_task.IndexOf(existing) + 1).ToList() : new List<Activity>();
            }

            if (existing != null && !intent.Flags.HasFlag(ActivityFlags.ClearTask))
            {
                toFinish.AsEnumerable().Reverse().ToList().ForEach(Destroy);
                _instrumentation.CallActivityOnNewIntent(existing, intent);
                if (previous != existing)
                {
                    _instrumentation.CallActivityOnRestart(existing);
                    _instrumentation.CallActivityOnStart(existing);
                    _instrumentation.CallActivityOnResume(existing);
                }

                return;
            }

            if (previous != null && !IsInBackground)
            {
                _instrumentation.CallActivityOnPause(previous);
            }

            var activity = _instrumentation.NewActivity(type, Application, intent);
            lock (_lock)
            {
                _task.Add(activity);
            }

            _instrumentation.CallActivityOnCreate(activity, null);
            _instrumentation.CallActivityOnStart(activity);
            _instrumentation.CallActivityOnResume(activity);

            if (previous != null)
            {
                var previousHasNoHistory = previous.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true;
                if (previousHasNoHistory || toFinish.Contains(previous))
                {
                    previous.Finish();
                }
                else
                {
                    _instrumentation.CallActivityOnStop(previous);
                }
            }

            toFinish.Where(x => x != previous).ToList().ForEach(x => x.Finish());
        }

        public void FinishActivity(Activity activity)
        {
            // As on Android: the finishing activity pauses, the one below (that is not finishing
            // too) comes back, and only then is the finishing one stopped and destroyed.
            bool wasTop;
            Activity below;
            lock (_lock)
            {
                if (!_task.Contains(activity))
                {
                    return;
                }

                wasTop = _task.LastOrDefault(x => !_finishing.Contains(x)) == activity;
                _finishing.Add(activity);
                below = _task.LastOrDefault(x => !_finishing.Contains(x));
            }

            if (wasTop && below != null && !IsInBackground)
            {
                if (activity.State == ActivityState.Resumed)
                {
                    _instrumentation.CallActivityOnPause(activity);
                }

                _instrumentation.CallActivityOnRestart(below);
                _instrumentation.CallActivityOnStart(below);
                _instrumentation.CallActivityOnResume(below);
            }

            Destroy(activity);
        }

        /// <summary>
        /// The back key: the activity in front handles it.
        /// </summary>
        public void Back()
        {
            EnterMainThread();
            _instrumentation.CallActivityOnBackPressed(Top);
        }

        /// <summary>
        /// The user leaves the app (home key): the activity in front is paused and stopped.
        /// </summary>
        public void MoveToBackground()
        {
            EnterMainThread();
            IsInBackground = true;
            _instrumentation.CallActivityOnPause(Top);
            _instrumentation.CallActivityOnStop(Top);
        }

        /// <summary>
        /// The user comes back to the app: the activity in front starts and resumes again.
        /// </summary>
        public void MoveToForeground()
        {
            EnterMainThread();
            IsInBackground = false;
            _instrumentation.CallActivityOnRestart(Top);
            _instrumentation.CallActivityOnStart(Top);
            _instrumentation.CallActivityOnResume(Top);
        }

        /// <summary>
        /// A broadcast of the device (the phone's state, say) reaches the app's receivers that
        /// filter for its action.
        /// </summary>
        public void SendBroadcast(Intent intent)
        {
            foreach (var type in typeof(MainApplication).Assembly.GetTypes()
                .Where(x => x.GetCustomAttribute<BroadcastReceiverAttribute>() != null
                    && x.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action))))
            {
                ((BroadcastReceiver)Activator.CreateInstance(type)).OnReceive(Application, intent);
            }
        }

        /// <summary>
        /// A push data message arrives: Android hands it to the app's messaging service.
        /// </summary>
        public void DeliverPush(IDictionary<string, string> data)
        {
            var message = new Firebase.Messaging.RemoteMessage.Builder("welvizo");
            foreach (var pair in data)
            {
                message.AddData(pair.Key, pair.Value);
            }

            var type = typeof(MainApplication).Assembly.GetTypes()
                .First(x => x.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains("com.google.firebase.MESSAGING_EVENT")));
            var service = (Firebase.Messaging.FirebaseMessagingService)Activator.CreateInstance(type);
            service.OnCreate();
            service.OnMessageReceived(message.Build());
        }

        /// <summary>
        /// The user taps a notification in the shade (by its position, oldest first).
        /// </summary>
        public void TapNotification(int index)
        {
            NotificationManager.Tap(NotificationManager.Active[index].Key);
        }

        /// <summary>
        /// The user's touches and keys, and Android's calls into the app, come on its main thread:
        /// the calling thread gets that thread's context.
        /// </summary>
        public static void EnterMainThread() => SynchronizationContext.SetSynchronizationContext(MainThread);

        private static readonly MainThreadContext MainThread = new MainThreadContext();

        /// <summary>
        /// Runs the action on the app's main thread and waits for it, as a touch or a call of
        /// Android's into the app runs there.
        /// </summary>
        public static void OnMainThread(Action action)
        {
            if (Thread.CurrentThread == MainThread.Thread)
            {
                action();
                return;
            }

            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                MainThread.Post(_ =>
                {
                    try
                    {
                        action();
                    }
                    catch (Exception exception)
                    {
                        error = exception;
                    }
                    finally
                    {
                        done.Set();
                    }
                }, null);
                done.Wait();
            }

            if (error != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        /// <summary>
        /// The main thread's context as the app sees it on Android: work posted to it (the rest
        /// of an awaiting method, an ObserveOn) runs one piece at a time, in order, on the
        /// main looper's thread, with this context as the current one.
        /// </summary>
        private sealed class MainThreadContext : SynchronizationContext
        {
            private readonly BlockingCollection<(SendOrPostCallback, object)> _queue = new BlockingCollection<(SendOrPostCallback, object)>();

            public MainThreadContext()
            {
                Thread = new Thread(() =>
                {
                    SetSynchronizationContext(this);
                    foreach (var (callback, state) in _queue.GetConsumingEnumerable())
                    {
                        try
                        {
                            callback(state);
                        }
                        catch (Exception exception)
                        {
                            // On a phone the app would crash here; the host says so and goes on.
                            Console.Error.WriteLine("! The app failed on its main thread: " + exception);
                        }
                    }
                })
                { IsBackground = true, Name = "main" };
                Thread.Start();
            }

            public Thread Thread { get; }

            public override void Post(SendOrPostCallback d, object state) => _queue.Add((d, state));

            public override SynchronizationContext CreateCopy() => this;
        }

        private void Destroy(Activity activity)
        {
            if (activity.State == ActivityState.Resumed)
            {
                _instrumentation.CallActivityOnPause(activity);
            }

            if (activity.State >= ActivityState.Started && activity.State < ActivityState.Stopped)
            {
                _instrumentation.CallActivityOnStop(activity);
            }

            _instrumentation.CallActivityOnDestroy(activity);
            lock (_lock)
            {
                _task.Remove(activity);
                _finishing.Remove(activity);
            }
        }
    }
}
