/*
 * Covers signing in and out, the password reset, token renewal, drawer navigation, the operator's
 * status and the settings, each test body running on a MainLooper thread. The checks read two
 * sides: the stub server's store (operator accounts, device ids, push systems, password resets,
 * token lifetimes) and the app's local storage through IStorageService. Storage reads go through a
 * pool thread, so a wait can poll them from the looper. Menu waits until the drawer no longer has
 * the sign-out item checked before picking, so a pick made right after a cancelled sign-out is not
 * lost.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Support.Design.Widget;
using Com.OneSignal;
using MvvmCross;
using WELVIZO.Configuration.Constants;
using WELVIZO.Droid;
using WELVIZO.Droid.Activities;
using WELVIZO.Droid.Common.Extensions;
using WELVIZO.Example;
using WELVIZO.Model;
using WELVIZO.Model.Login;
using WELVIZO.Model.ServiceObjects.People;
using WELVIZO.Model.ServiceObjects.Tickets;
using WELVIZO.Resources;
using WELVIZO.Services;
using WELVIZO.Services.Storage;
using WELVIZO.StubServer.Data;
using WELVIZO.ViewModels;
using Xunit;

namespace WELVIZO.Tests
{
    /// <summary>
    /// Signing in and out, the password reset, the session's tokens, the main shell, the operator's
    /// own status and profile, and the settings.
    /// </summary>
    public class SessionTests
    {
        private static IStorageService Storage => Mvx.IoCProvider.Resolve<IStorageService>();

        /// <summary>
        /// The device id that sign-in adds to the operator's DeviceIds and that sign-out removes
        /// again.
        /// </summary>
        private static string PlayerId => ((OneSignalImplementation)OneSignal.Current).PlayerId;

        /// <summary>
        /// Throws if no account in the store has that username.
        /// </summary>
        private static OperatorAccount Account(AppSession app, string username) =>
            app.Server.Store.Operators.First(x => x.Agent.Username == username);

        private static bool Shows(AppSession app, string text) => Screen.Describe(app.Host).Contains(text);

        // Read off the test's context, so a wait may poll it.
        private static T Stored<T>(string key) => Task.Run(() => Storage.SafeGet<T>(key)).Result;

        // A drawer item picked again right after a sign-out shows no dialog until the drawer has
        // put the check back on the section shown.
        private static async Task Menu(AppSession app, string item)
        {
            var menu = ((NavigationView)app.Find("navigation_view")).Menu;
            // The menu is fetched once, but the item's check state is read afresh on each poll.
            await app.WaitFor(() => !menu.FindItem(Droid.Resource.Id.action_sign_out).IsChecked);
            Screen.PickMenuItem(app.Host, item);
        }

        // Signed in, with the main screen showing its first section.
        private static async Task SignIn(AppSession app, string username = "operator", string password = "secret")
        {
            await app.SignIn(username, password);
            // A successful sign-in ends on the first section, whose toolbar title is awaited here.
            await app.WaitFor(() => Shows(app, "toolbar_title: Visitor Activity"));
        }

        private static async Task WaitForDialog(AppSession app, string message) =>
            await app.WaitFor(() => Dialog.Showing.OfType<AlertDialog>().Any(x => x.Message == message));

        private static async Task PickInterval(AppSession app, string entry)
        {
            // The entry must be one the interval dialog offers; it counts as chosen once the
            // summary line ends with it.
            await Menu(app, "Settings");
            await app.WaitFor(() => Shows(app, "Visitors tab reloads every"));
            app.Tap("Visitors refresh interval");
            Screen.PressDialog(entry);
            await app.WaitFor(() => Shows(app, "Visitors tab reloads every " + entry));
        }

        [Fact]
        public Task SignInCachesFiltersAndTheOperatorAndSubscribesThisDeviceToCallbackPushes() => MainLooper.Run(async () =>
        {
            await using var app = await AppSession.Start();
            await SignIn(app, "sam", "secret2");

            var sam = Account(app, "sam");
            // The device subscription completes after the sign-in itself, so it is awaited.
            await app.WaitFor(() => sam.DeviceIds.Contains(PlayerId));
            // Only the callback push system is subscribed for this account.
            Assert.Equal(new[] { "callback" }, sam.PushSystems);
            Assert.Equal(sam.Id, (Stored<Agent>(AkavacheKeys.CurrentAgentCacheKey)).Id);
            Assert.NotEmpty(Stored<List<Filter>>(AkavacheKeys.VisitorsFiltersCacheKey));
            Assert.NotEmpty(Stored<List<Filter>>(AkavacheKeys.TicketFiltersCacheKey));
            Assert.Equal("sam", (Stored<SavedLoginDataModel>("SavedData")).Username);
        });

        [Fact]
        public Task AStoredSessionWhoseRefreshTokenHasExpiredStartsOnLogin() => MainLooper.Run(async () =>
        {
            await using var app = await AppSession.Start();
            // Set before sign-in so the refresh token issued lives only one second.
            app.Server.Store.Tokens.RefreshTokenLifetime = TimeSpan.FromSeconds(1);
            await SignIn(app);
            var token = Stored<UserToken>("UserToken");
            // The stored token itself must report its expiry before the restart, which then has to
            // start on the login screen.
            await app.WaitFor(() => token.HasRefreshTokenExpired);

            app.Restart();
            await app.WaitFor(() => app.Host.Top?.GetType().Name == "LoginActivity");
        });

        // An online operator (also one gone online since signing in) is taken offline; an offline
        // one is not put online.
        [Theory]
        [InlineData("sam", "secret2", false)]
        [InlineData("operator", "secret", false)]
        [InlineData("operator", "secret", true)]
        public Task SignOutAsksFirstThenUnsubscribesLeavesTheOperatorOfflineAndClearsTheSession(string username, string password, bool goOnline) => MainLooper.Run(async () =>
        {
            await using var app = await AppSession.Start();
            await SignIn(app, username, password);
            var account = Account(app, username);
            await app.WaitFor(() => account.DeviceIds.Contains(PlayerId));
            // Covers an operator who went online after signing in, through the drawer header's
            // menu.
            if (goOnline)
            {
                app.Tap("imageViewProfileButtonSelector");
                Screen.PickMenuItem(app.Host, "Go online");
                await app.WaitFor(() => account.Agent.IsOnline);
            }

            await Menu(app, "Sign out");
            await WaitForDialog(app, UserInterface.Logout_Content);
            // Cancelling leaves the main screen up and the stored token in place.
            Screen.PressDialog("negative");
            Assert.Equal("MainActivity", app.Host.Top.GetType().Name);
            Assert.NotNull(Stored<UserToken>("UserToken"));

            await Menu(app, "Sign out");
            await WaitForDialog(app, UserInterface.Logout_Content);
            // Confirming ends on the login screen, removes this device, leaves the operator
            // offline and clears the token, saved login and cached agent.
            Screen.PressDialog("positive");

            await app.WaitFor(() => app.Host.Top?.GetType().Name == "LoginActivity");
            await app.WaitFor(() => !account.DeviceIds.Contains(PlayerId));
            Assert.False(account.Agent.IsOnline);
            Assert.Null(Stored<UserToken>("UserToken"));
            Assert.Null(Stored<SavedLoginDataModel>("SavedData"));
            Assert.Null(Stored<Agent>(AkavacheKeys.CurrentAgentCacheKey));
        });

        [Theory]
        [InlineData("sam", true)]
        [InlineData("   ", false)]
        public Task ResetPasswordAsksTheServerOnlyForAUsername(string username, bool sent) => MainLooper.Run(async () =>
        {
            await using var app = await AppSession.Start();
            await app.WaitFor(() => app.Host.Top?.GetType().Name == "LoginActivity");
            app.Tap("loginForgotPassword");
            await app.WaitFor(() => app.Host.Top?.GetType().Name == "ForgotPasswordActivity");
            app.Type("forgotPasswordUsername", username);
            app.Tap("forgotPasswordSend");

            await WaitForDialog(app, sent ? UserInterface.Forgot_Password_Success : UserInterface.Forgot_Password_Failure);
            // The server records exactly the username sent, or nothing when it was blank.
            Assert.Equal(sent ? new[] { username } : new string[0], app.Server.Store.PasswordResets);
        });

        // An expired access token is refreshed; with the refresh token gone too, the stored
        // credentials sign in again; when they no longer work they are forgotten.
        [Theory]
        [InlineData(false, false)]
        [InlineData(true, false)]
        [InlineData(true, true)]
        public Task AnExpiredAccessTokenIsRenewedWithoutTheUser(bool refreshTokenExpired, bool passwordChanged) => MainLooper.Run(async () =>
        {
            await using var app = await AppSession.Start();
            await SignIn(app);
            var before = Stored<UserToken>("UserToken");
            var store = app.Server.Store;
            // Access tokens always expire here; refresh tokens also expire in the second and third
            // cases.
            store.Tokens.ExpireAccessTokens();
            if (refreshTokenExpired)
            {
                store.Tokens.ExpireRefreshTokens();
            }

            if (passwordChanged)
            {
                // With both tokens expired, the changed password makes the stored credentials fail
                // to sign in again.
                Account(app, "operator").Password = "changed";
            }

            // Opening Tickets makes a request that runs into the expired token.
            await Menu(app, "Tickets");
            if (passwordChanged)
            {
                // Forgetting the saved credentials is the whole outcome of this case.
                await app.WaitFor(() => Stored<SavedLoginDataModel>("SavedData") == null);
                return;
            }

            await app.WaitFor(() => Shows(app, "Feature request: dark mode"));
            var after = Stored<UserToken>("UserToken");
            // The access token always changes; the refresh token changes only when the app had to
            // sign in again. For (false, false) the refresh token stays the same, so the
            // comparison is false, matching refreshTokenExpired.
            Assert.NotEqual(before.AccessToken, after.AccessToken);
            Assert.Equal(refreshTokenExpired, before.RefreshToken != after.RefreshToken);
        });

        // A session the server refuses, with the stored password refused too, ends for an online
        // operator (whose offline call is refused with it) on the sign-in screen with the name
        // filled in: at the next start, and in the run that signed in. A frozen main thread fails.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public Task ASessionThatCannotBeRenewedEndsOnTheSignInScreen(bool restart) => MainLooper.Run(async () =>
        {
            await using var app = await AppSession.Start();
            await SignIn(app, "sam", "secret2");
            var sam = Account(app, "sam");
            // The account starts online, so its offline call is part of the refused session.
            Assert.True(sam.Agent.IsOnline);
            app.Server.Store.Tokens.ExpireAccessTokens();
            app.Server.Store.Tokens.ExpireRefreshTokens();
            sam.Password = "changed";
            // A restart meets the dead session at start-up; otherwise the next request in this
            // same run meets it.
            if (restart)
            {
                app.Restart();
            }
            else
            {
                await Menu(app, "Tickets");
            }

            // The sign-in screen comes back with the username field filled in.
            await app.WaitFor(() => app.Host.Top is LoginActivity && ((Android.Widget.TextView)app.Find("loginUsername")).Text == "sam");
            Assert.Null(Stored<UserToken>("UserToken"));
        }).WaitAsync(TimeSpan.FromMilliseconds(3 * AppSession.Room));

        [Fact]
        public Task EachSectionOfTheDrawerReplacesTheOneShownBefore() => MainLooper.Run(async () =>
        {
            await using var app = await AppSession.Start();
            await SignIn(app);
            await app.WaitFor(() => Shows(app, "https://shop.example.test/pricing"));

            // Each item is paired with text only its section shows; the last item returns to
            // Visitors, where the loop started.
            var sections = new[]
            {
                ("Tickets", "Feature request: dark mode"),
                ("Settings", "Visitors refresh interval"),
                ("Profile", "operator@welvizo.test"),
                ("Calls", "Chen Wei"),
                ("Visitors", "https://shop.example.test/pricing")
            };
            for (var i = 0; i < sections.Length; i++)
            {
                await Menu(app, sections[i].Item1);
                // The lambda reads the loop variable i, which is safe only because each wait
                // completes within its own iteration.
                await app.WaitFor(() => Shows(app, sections[i].Item2));
                // The previous section's text, wrapping around: for i = 0, (0 + 5 - 1) % 5 = 4,
                // the Visitors text shown at the start.
                var left = sections[(i + sections.Length - 1) % sections.Length].Item2;
                await app.WaitFor(() => !Shows(app, left));
            }
        });

        [Fact]
        public Task TheDrawerHeaderTakesTheOperatorOnlineAndOffline() => MainLooper.Run(async () =>
        {
            await using var app = await AppSession.Start();
            await SignIn(app);
            var account = Account(app, "operator");
            // This account starts offline.
            Assert.False(account.Agent.IsOnline);

            app.Tap("imageViewProfileButtonSelector");
            Screen.PickMenuItem(app.Host, "Go online");
            await app.WaitFor(() => account.Agent.IsOnline);

            app.Tap("imageViewProfileButtonSelector");
            Screen.PickMenuItem(app.Host, "Go offline");
            await app.WaitFor(() => !account.Agent.IsOnline);
        });

        [Fact]
        public Task TheProfileShowsTheOperatorAndTogglesTheStatus() => MainLooper.Run(async () =>
        {
            await using var app = await AppSession.Start();
            await SignIn(app);
            await Menu(app, "Profile");
            await app.WaitFor(() => Shows(app, "Olivia Operator") && Shows(app, "operator@welvizo.test"));

            // The button toggles the status: the offline operator goes online, a snackbar confirms
            // it and the cached agent is updated.
            app.Tap("logof_button");
            await app.WaitFor(() => Account(app, "operator").Agent.IsOnline);
            await app.WaitFor(() => Snackbar.Shown.Any(x => x.Text == UserInterface.Agent_Profile_Status_Set));
            Assert.True((Stored<Agent>(AkavacheKeys.CurrentAgentCacheKey)).IsOnline);
        });

        [Fact]
        public Task SettingsKeepTheIntervalOnTheDeviceAndTheNotificationChoicesOnTheServer() => MainLooper.Run(async () =>
        {
            await using var app = await AppSession.Start();
            await SignIn(app, "sam", "secret2");
            var sam = Account(app, "sam");
            await PickInterval(app, "15 seconds");

            // Unlike the interval, this choice is sent to the server: unchecking it removes
            // "callback" from the account's PushSystems.
            app.Tap("Callback notifications");
            await app.WaitFor(() => !Shows(app, "[x]: Callback notifications"));
            await app.WaitFor(() => !sam.PushSystems.Contains("callback"));

            await Menu(app, "Visitors");
            // The stored interval is checked only after Settings is left for Visitors.
            await app.WaitFor(() => Stored<int>(SettingsConstants.IntervalRefreshKey) == 15);
        });

        [Theory]
        [InlineData("5", 10)]
        [InlineData("5000", 3600)]
        public Task TheIntervalIsKeptWithinItsBounds(string interval, int stored) => MainLooper.Run(async () =>
        {
            await using var app = await AppSession.Start();
            await SignIn(app);
            await Menu(app, "Settings");
            await app.WaitFor(() => Shows(app, "Visitors tab reloads every"));
            // The settings fragment sits as a child fragment of one of the main activity's
            // fragments; First throws if none is found.
            var settings = ((MainActivity)app.Host.Top).SupportFragmentManager.GetAllFragments()
                .Select(x => x.ChildFragmentManager.GetAllFragments().OfType<SettingsFragment>().FirstOrDefault())
                .First(x => x != null).ViewModel;

            // Set directly, bypassing the dialog, to feed values out of range: "5" must be stored
            // as 10 and "5000" as 3600.
            settings.IntervalRefreshValue = interval;
            await Menu(app, "Visitors");
            await app.WaitFor(() => Stored<int>(SettingsConstants.IntervalRefreshKey) == stored);
        });

        // Signing out drops the interval, so the next operator starts from the default.
        [Fact]
        public Task TheNextOperatorStartsFromTheDefaultInterval() => MainLooper.Run(async () =>
        {
            await using var app = await AppSession.Start();
            await SignIn(app, "sam", "secret2");
            await PickInterval(app, "15 seconds");
            await Menu(app, "Visitors");
            await app.WaitFor(() => Stored<int>(SettingsConstants.IntervalRefreshKey) == 15);
            // Signing out clears the interval chosen above.
            await Menu(app, "Sign out");
            await WaitForDialog(app, UserInterface.Logout_Content);
            Screen.PressDialog("positive");

            await SignIn(app, "alex", "secret3");
            await Menu(app, "Settings");
            // The next operator sees 30 seconds, the interval used when none is stored.
            await app.WaitFor(() => Shows(app, "Visitors tab reloads every 30 seconds"));
        });
    }
}
