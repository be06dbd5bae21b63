/*
 * Exercises push notifications, the background jobs and the app leaving and regaining the
 * foreground, with each test body run by MainLooper so the app's awaits and the test's steps take
 * turns on one thread. A push enters in one of three ways: as a raw payload handed to the host,
 * through the OneSignal notification service, or straight into the resolved remote notifications
 * presenter. The notification shade is read from NotificationManager.Active. A tap is simulated by
 * starting MainActivity with the push's custom data as an extra, and a RecordingNavigation swapped
 * into the IoC container captures which screen and ids that tap would open. Jobs are found by
 * reflection over a view model's private fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Com.OneSignal.Abstractions;
using MvvmCross;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Navigation;
using MvvmCross.Presenters.Hints;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using WELVIZO.Droid.Activities;
using WELVIZO.Messenging.Messages.Visitor;
using WELVIZO.Droid.Services.Notifications;
using WELVIZO.Example;
using WELVIZO.Model.Navigation;
using WELVIZO.Model.ServiceObjects.ResponseResults;
using WELVIZO.RestApi.Model.Navigation;
using WELVIZO.Services;
using WELVIZO.Services.Jobs;
using WELVIZO.Services.Notifications.Presenter;
using WELVIZO.Services.Storage;
using WELVIZO.StubServer.Data;
using WELVIZO.ViewModels.Base;
using WELVIZO.ViewModels.CallLogs;
using WELVIZO.ViewModels.Tabs;
using Xunit;
using Resource = WELVIZO.Droid.Resource;

namespace WELVIZO.Tests
{
    /// <summary>
    /// Push notifications shown and tapped, the background jobs, and the app leaving the screen
    /// and coming back.
    /// </summary>
    public class PushTests
    {
        /// <summary>
        /// Pairs of notification id and notification currently shown; the tests look entries up by
        /// their content title.
        /// </summary>
        private static IReadOnlyList<KeyValuePair<int, Notification>> Shade => NotificationManager.Active;

        private static async Task<AppSession> SignedIn()
        {
            var app = await AppSession.Start();
            ((NotificationManager)Application.Context.GetSystemService(Context.NotificationService)).CancelAll();
            await app.SignIn();
            await app.WaitFor(() => Screen.Describe(app.Host).Contains("toolbar_title: Visitor Activity"));
            return app;
        }

        /// <summary>
        /// The app's own data is nested under "a" inside the JSON of the "custom" field; for
        /// example, new { type = "call", id = "1" } becomes custom {"a":{"type":"call","id":"1"}}.
        /// </summary>
        private static Dictionary<string, string> Push(string title, object data) => new Dictionary<string, string>
        {
            ["title"] = title,
            ["alert"] = "Tap to open",
            ["custom"] = JsonConvert.SerializeObject(new { a = data })
        };

        /// <summary>
        /// A notification as the presenter receives it: inFocus tells whether the app was in front
        /// when it arrived, and the title becomes "Call " plus the id.
        /// </summary>
        private static OSNotification Notification(bool inFocus, string type, string id) => new OSNotification
        {
            isAppInFocus = inFocus,
            payload = new OSNotificationPayload { title = "Call " + id, additionalData = new Dictionary<string, object> { ["type"] = type, ["id"] = id } }
        };

        // What the tap of a notification hands to MainActivity.
        private static void OpenFromNotification(AppSession app, string customDataJson) =>
            app.Host.StartActivity(app.Host.Application, new Intent(app.Host.Application, typeof(MainActivity)).PutExtra("PushCustomDataJson", customDataJson));

        /// <summary>
        /// Throws InvalidCastException if the top activity is not an AppCompat MVVM activity.
        /// </summary>
        private static IMvxViewModel ScreenViewModel(AppSession app) => ((MvvmCross.Droid.Support.V7.AppCompat.MvxAppCompatActivity)app.Host.Top).ViewModel;

        /// <summary>
        /// Null when the top activity isn't MainActivity or when its content frame holds no MVVM
        /// fragment.
        /// </summary>
        private static IMvxViewModel TabViewModel(AppSession app) =>
            ((app.Host.Top as MainActivity)?.SupportFragmentManager.FindFragmentById(Resource.Id.contentFrame) as MvxFragment)?.ViewModel;

        /// <summary>
        /// Collects every non-null private instance field typed as a Job; private fields declared
        /// on a base class are not returned by GetFields, so jobs held there are not counted.
        /// </summary>
        private static List<Job> JobsOf(object viewModel) => viewModel.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
            .Where(x => typeof(Job).IsAssignableFrom(x.FieldType)).Select(x => (Job)x.GetValue(viewModel)).Where(x => x != null).ToList();

        /// <summary>
        /// Run once with a raw payload and once through the OneSignal notification service; both
        /// paths must end in the same shade and the same tap behaviour.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public Task ACallBackPushIsShownAndItsTapOpensTheCallBack(bool throughTheExtender) => MainLooper.Run(async () =>
        {
            await using var app = await SignedIn();
            // A newer push about a visitor: each notification opens its own item.
            foreach (var (title, data) in new[] { ("John Smith", new Dictionary<string, object> { ["type"] = "call", ["id"] = "2" }), ("Maria Garcia", new Dictionary<string, object> { ["type"] = "Visitor", ["visitor_id"] = "101" }) })
            {
                if (throughTheExtender)
                {
                    // On this path the data goes in as a dictionary directly, not as JSON nested
                    // under "custom".
                    new OneSignalPushNotificationService().Deliver(new Com.OneSignal.Android.OSNotificationReceivedResult
                    {
                        Payload = new Com.OneSignal.Android.OSNotificationPayload { Title = title, Body = "Tap to open", AdditionalData = data }
                    });
                }
                else
                {
                    app.Host.DeliverPush(Push(title, data));
                }
            }

            // Waiting for the later push's notification ensures both have been posted before one
            // is picked.
            await app.WaitFor(() => Shade.Any(x => x.Value.ContentTitle == "Maria Garcia"));
            // TapNotification takes a position in the shade, found here by title so the order in
            // which the two were posted doesn't matter.
            app.Host.TapNotification(Shade.ToList().FindIndex(x => x.Value.ContentTitle == "John Smith"));

            // The tapped call notification must open its own call-back, id 2, not the screen of
            // the other push.
            await app.WaitFor(() => ScreenViewModel(app) is CallLogDetailsViewModel details && details.CallLogId == "2");
            await app.WaitFor(() => Screen.Describe(app.Host).Contains("Router does not connect"));
        });

        [Fact]
        public Task APushArrivingWhileSignedOutIsDropped() => MainLooper.Run(async () =>
        {
            await using var app = await AppSession.Start();
            ((NotificationManager)Application.Context.GetSystemService(Context.NotificationService)).CancelAll();
            // The push arrives while the login screen is up, before any session exists.
            await app.WaitFor(() => app.Host.Top?.GetType().Name == "LoginActivity");
            app.Host.DeliverPush(Push("While signed out", new { type = "call", id = "1" }));
            await app.SignIn();
            // A push that carries no data of ours is dropped too, and the next one still comes.
            app.Host.DeliverPush(new Dictionary<string, string> { ["title"] = "No data", ["custom"] = "{\"i\":\"n-1\"}" });
            app.Host.DeliverPush(Push("Signed in", new { type = "call", id = "1" }));

            await app.WaitFor(() => Shade.Any(x => x.Value.ContentTitle == "Signed in"));
            // Only the push that arrived while signed in reaches the shade; the earlier one is not
            // held back and shown after sign-in.
            Assert.DoesNotContain(Shade, x => x.Value.ContentTitle == "While signed out");
        });

        // A push about the call-back on screen is neither shown nor opened again.
        [Fact]
        public Task APushForTheCallBackOnScreenIsSkipped() => MainLooper.Run(async () =>
        {
            await using var app = await SignedIn();
            // Handle returns true in every case below; what differs is whether a notification is
            // posted or a screen opened. A notification with isAppInFocus false acts as a tap and
            // opens call 2.
            var presenter = Mvx.IoCProvider.Resolve<IRemoteNotificationsPresenter>();
            Assert.True(presenter.Handle(Notification(false, "call", "2")));
            await app.WaitFor(() => ScreenViewModel(app) is CallLogDetailsViewModel details && details.CallLogId == "2");
            var callBackOnScreen = app.Host.Top;

            // For the call-back already on screen, neither an in-focus arrival nor a tap posts
            // anything or reopens it: the shade stays empty and the top activity is the same
            // instance.
            Assert.True(presenter.Handle(Notification(true, "call", "2")));
            Assert.True(presenter.Handle(Notification(false, "call", "2")));
            Assert.Empty(Shade);
            Assert.Same(callBackOnScreen, app.Host.Top);

            // A different call arriving while the app is in front is posted to the shade; its tap
            // then opens call 3.
            Assert.True(presenter.Handle(Notification(true, "call", "3")));
            Assert.Equal("Call 3", Shade.Single().Value.ContentTitle);
            Assert.True(presenter.Handle(Notification(false, "call", "3")));
            await app.WaitFor(() => ScreenViewModel(app) is CallLogDetailsViewModel details && details.CallLogId == "3");
        });

        // The type picks the handler (in any letter case); each opens its screen with the push's ids.
        [Theory]
        [InlineData("{\"type\":\"chat\",\"id\":\"501\",\"visitor_id\":\"101\"}", "ChatViewModel 101/501")]
        [InlineData("{\"type\":\"Visitor\",\"visitor_id\":\"102\"}", "VisitorDetailsViewModel 102")]
        [InlineData("{\"type\":\"operator_chat\",\"id\":\"2\"}", "OperatorChatViewModel 2")]
        [InlineData("{\"type\":\"CALL\",\"id\":\"3\"}", "CallLogDetailsViewModel 3")]
        [InlineData("{\"type\":\"ticket\",\"id\":\"1\"}", null)]
        [InlineData("{\"id\":\"1\"}", null)]
        public Task TheTappedPushOpensTheScreenOfItsType(string customData, string opened) => MainLooper.Run(async () =>
        {
            await using var app = await SignedIn();
            var navigation = new RecordingNavigation();
            // Registering the recorder as the singleton replaces the navigation service, so the
            // tap's requests are recorded instead of opening screens.
            Mvx.IoCProvider.RegisterSingleton<IMvxNavigationService>(navigation);

            OpenFromNotification(app, customData);

            // An unknown type such as "ticket", or no type at all, leads to no navigation request;
            // a known type leads to exactly one.
            Assert.Equal(opened == null ? new string[0] : new[] { opened }, navigation.Requests);
        });

        [Fact]
        public Task ATappedPushMissingItsIdEndsInAnError() => MainLooper.Run(async () =>
        {
            await using var app = await SignedIn();
            // The chat push lacks visitor_id, and the resulting KeyNotFoundException escapes
            // synchronously from the activity start.
            Assert.Throws<KeyNotFoundException>(() => OpenFromNotification(app, "{\"type\":\"chat\",\"id\":\"501\"}"));
        });

        [Fact]
        public Task TheVisitorListReloadsOnItsOwnAtTheChosenInterval() => MainLooper.Run(async () =>
        {
            await using var app = await SignedIn();
            // The interval is picked in settings, then another section is shown so the settings
            // screen is left before the stored value is read.
            Screen.PickMenuItem(app.Host, "Settings");
            await app.WaitFor(() => Screen.Describe(app.Host).Contains("Visitors refresh interval"));
            app.Tap("Visitors refresh interval");
            Screen.PressDialog("15 seconds");
            Screen.PickMenuItem(app.Host, "Tickets");
            // The read runs on a pool thread through Task.Run, so the blocking Result doesn't wait
            // on this looper thread, which is the one that would have to resume the read.
            await app.WaitFor(() => Task.Run(() => Mvx.IoCProvider.Resolve<IStorageService>().SafeGet<int>(SettingsConstants.IntervalRefreshKey)).Result == 15);
            Screen.PickMenuItem(app.Host, "Visitors");
            // Back on Visitors, the tab's single job must now run every 15 seconds.
            await app.WaitFor(() => TabViewModel(app) is VisitorTabViewModel tab && JobsOf(tab).Single().ExecutePeriod == TimeSpan.FromSeconds(15));

            var ticks = 0;
            // A strong reference keeps the subscription alive until it is disposed; each refresh
            // request increments ticks.
            var subscription = ServicesLocation.Messenger.Subscribe<VisitorListRefreshRequestMessage>(_ => ticks++, MvvmCross.Plugin.Messenger.MvxReference.Strong);
            var store = app.Server.Store;
            lock (store.Sync)
            {
                // The new visitor exists only on the server, so it reaches the screen only through
                // an automatic reload.
                store.Visitors.Add(new VisitorEntry { Id = store.NextId(), FullName = "Nina Novak", CurrentPage = "https://shop.example.test/cart" });
            }

            // The timeout is one 15-second interval plus AppSession.Room as slack.
            await app.WaitFor(() => ticks > 0, 15000 + AppSession.Room);
            await app.WaitFor(() => Screen.Describe(app.Host).Contains("https://shop.example.test/cart"));
            // Disposed so later refresh messages no longer touch ticks.
            subscription.Dispose();
        });

        [Fact]
        public Task JobsRunWithTheirScreensAndStopInTheBackground() => MainLooper.Run(async () =>
        {
            await using var app = await SignedIn();
            var main = ScreenViewModel(app);
            // The main screen owns two jobs, and both must be running while it is in front.
            await app.WaitFor(() => JobsOf(main).Count == 2 && JobsOf(main).All(x => x.IsRunning));
            await app.WaitFor(() => TabViewModel(app) is VisitorTabViewModel tab && JobsOf(tab).Single().IsRunning);
            var visitors = TabViewModel(app);

            Screen.PickMenuItem(app.Host, "Calls");
            await app.WaitFor(() => TabViewModel(app) is CallLogsTabViewModel tab && JobsOf(tab).Single().IsRunning);
            // Switching to another tab stops the previous tab's job.
            Assert.False(JobsOf(visitors).Single().IsRunning);
            // Gathered before going to the background so the same job objects are checked after
            // coming back.
            var running = JobsOf(main).Concat(JobsOf(TabViewModel(app))).ToList();

            app.Host.MoveToBackground();
            // Checked with no wait, so the jobs must already be stopped when MoveToBackground
            // returns.
            Assert.All(running, x => Assert.False(x.IsRunning));

            app.Host.MoveToForeground();
            // Unlike the stop, the restart is awaited, since the jobs may start only after the
            // resume completes.
            await app.WaitFor(() => running.All(x => x.IsRunning));
        });

        [Fact]
        public Task TheCallListReloadsWhenTheAppComesBack() => MainLooper.Run(async () =>
        {
            await using var app = await SignedIn();
            Screen.PickMenuItem(app.Host, "Calls");
            await app.WaitFor(() => Screen.Describe(app.Host).Contains("Chen Wei"));

            app.Host.MoveToBackground();
            var store = app.Server.Store;
            lock (store.Sync)
            {
                // A JSON round trip copies the first call-back into a separate object, which then
                // gets a fresh id and title; it is added while the app is away, so only the reload
                // on return can show it.
                var callBack = JsonConvert.DeserializeObject<CallLogDetailsResponse>(JsonConvert.SerializeObject(store.Callbacks[0]));
                callBack.Id = store.NextId();
                callBack.Title = "Ola Nordmann";
                store.Callbacks.Add(callBack);
            }

            app.Host.MoveToForeground();
            await app.WaitFor(() => Screen.Describe(app.Host).Contains("Ola Nordmann"));
        });

        // Also a screen started while the app is in front (the call-back over the main screen).
        [Fact]
        public Task TheScreenInFrontIsToldWhenTheAppLeavesAndComesBack() => MainLooper.Run(async () =>
        {
            await using var app = await SignedIn();
            // Kept so that, once the call-back is on top, the main view model can be checked
            // again.
            var main = (IBaseApplicationViewModel)ScreenViewModel(app);
            await AssertToldOfBackgroundAndForeground(app, main);

            // Tapping a call push opens the call-back details over the main screen.
            OpenFromNotification(app, "{\"type\":\"call\",\"id\":\"1\"}");
            await app.WaitFor(() => ScreenViewModel(app) is CallLogDetailsViewModel);
            await AssertToldOfBackgroundAndForeground(app, (IBaseApplicationViewModel)ScreenViewModel(app));
            // Though behind the call-back now, the main view model is also marked as back in
            // front.
            Assert.False(main.IsAppInBackground);
        });

        private static async Task AssertToldOfBackgroundAndForeground(AppSession app, IBaseApplicationViewModel screen)
        {
            // Starts only once the screen counts as in front, so the flag's change on leaving can
            // be seen.
            await app.WaitFor(() => !screen.IsAppInBackground);
            app.Host.MoveToBackground();
            // Asserted without waiting, so the flag must flip within MoveToBackground and
            // MoveToForeground themselves.
            Assert.True(screen.IsAppInBackground);
            app.Host.MoveToForeground();
            Assert.False(screen.IsAppInBackground);
        }

        // Takes the navigation requests (view model and the ids handed to it) instead of showing them.
        private sealed class RecordingNavigation : IMvxNavigationService
        {
            /// <summary>
            /// Each request is recorded as the view model's name, followed by the ids for
            /// navigations that carry a parameter.
            /// </summary>
            public List<string> Requests { get; } = new List<string>();

            public Task<bool> Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
                where TViewModel : IMvxViewModel
            {
                Requests.Add(typeof(TViewModel).Name);
                return Task.FromResult(true);
            }

            public Task<bool> Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
                where TViewModel : IMvxViewModel<TParameter>
            {
                // Ids are taken only from a parameter marked as launched from a push, otherwise
                // "?" is recorded; for example, a chat with person id 101 and session 501 records
                // "ChatViewModel 101/501".
                var ids = param switch
                {
                    ChatNavigationData chat when chat.HasLaunchedFromPush => chat.Person.Id + "/" + chat.Person.ChatSessionId,
                    VisitorDetailsNavigationData visitor when visitor.HasLaunchedFromPush => visitor.Id,
                    OperatorChatNavigationData operatorChat when operatorChat.HasLaunchedFromPush => operatorChat.TargetOperatorId,
                    CallLogDetailsResponse call when call.HasLaunchedFromPush => call.Id,
                    _ => "?"
                };
                Requests.Add(typeof(TViewModel).Name + " " + ids);
                return Task.FromResult(true);
            }

            /// <summary>
            /// Closing and presentation changes are accepted without being recorded.
            /// </summary>
            public Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default) => Task.FromResult(true);

            public Task<bool> ChangePresentation(MvxPresentationHint hint, CancellationToken cancellationToken = default) => Task.FromResult(true);
        }
    }

    /// <summary>
    /// Android runs the app's code on one main thread, its awaits coming back to it; a test runs
    /// its body on such a thread too, so the app and the user's actions take turns as on a phone.
    /// </summary>
    internal sealed class MainLooper : SynchronizationContext
    {
        /// <summary>
        /// Work waiting for the loop thread; once adding is completed, items already queued still
        /// run, and then the loop ends.
        /// </summary>
        private readonly System.Collections.Concurrent.BlockingCollection<Action> _queue = new System.Collections.Concurrent.BlockingCollection<Action>();

        /// <summary>
        /// The returned task completes with the body's outcome; the body itself runs as the first
        /// item on the new thread.
        /// </summary>
        public static Task Run(Func<Task> body)
        {
            var looper = new MainLooper();
            var done = new TaskCompletionSource<bool>();
            var thread = new Thread(() =>
            {
                // Set before the first post so every await in the body captures this context and
                // resumes on this thread.
                SetSynchronizationContext(looper);
                // The async lambda returns to the loop at its first incomplete await, so its
                // outcome reaches the test only through done.
                looper.Post(async _ =>
                {
                    try
                    {
                        await body();
                        done.TrySetResult(true);
                    }
                    catch (Exception exception)
                    {
                        done.TrySetException(exception);
                    }
                }, null);
                // Blocks while the queue is empty and ends after CompleteAdding once the queue is
                // drained.
                foreach (var action in looper._queue.GetConsumingEnumerable())
                {
                    try
                    {
                        action();
                    }
                    catch (Exception exception)
                    {
                        // An exception from any queued action, not only from the body, fails the
                        // test.
                        done.TrySetException(exception);
                    }

                    // After the body finishes, no new work is accepted; the items already queued
                    // still run before the thread exits.
                    if (done.Task.IsCompleted)
                    {
                        looper._queue.CompleteAdding();
                    }
                }
            }) { IsBackground = true, Name = "main" };
            // As a background thread, a loop that never ends doesn't keep the process alive.
            thread.Start();
            return done.Task;
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            // Adding can still be completed between this check and Add, which then throws; that
            // exception is swallowed.
            if (!_queue.IsAddingCompleted)
            {
                try
                {
                    _queue.Add(() => d(state));
                }
                catch (InvalidOperationException)
                {
                    // The test has ended.
                }
            }
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            // On the loop thread the callback runs inline, because posting it and waiting there
            // would block the thread on its own queue.
            if (Current == this)
            {
                d(state);
                return;
            }

            using (var sent = new ManualResetEventSlim())
            {
                // From another thread the caller blocks until the loop thread has run the
                // callback.
                Post(_ => { d(state); sent.Set(); }, null);
                sent.Wait();
            }
        }

        /// <summary>
        /// Returns the same instance, so every copy posts to the one queue.
        /// </summary>
        public override SynchronizationContext CreateCopy() => this;
    }
}
