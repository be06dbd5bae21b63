/*
 * UI tests that drive a started app session against a stub server: they tap named views, pick menu
 * items and type text, then wait until the screen or the server's store shows the expected result.
 * The visitor list is read from the view model of the visitors tab in the main activity. The last
 * theory skips the UI and runs the REST retry proxy over a fake service that replays queued HTTP
 * statuses and counts the calls that reach it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Android.App;
using Android.Support.Design.Widget;
using Com.Wooplr.Spotlight.Utils;
using MvvmCross.Plugin.Messenger;
using Refit;
using WELVIZO.Droid.Activities;
using WELVIZO.Droid.Activities.Mobile;
using WELVIZO.Droid.Fragments.Tabs;
using WELVIZO.Example;
using WELVIZO.Messenging.Messages.Visitor;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.ServiceObjects.People;
using WELVIZO.Model.ServiceObjects.ResponseResults;
using WELVIZO.Model.ServiceObjects.Visitor;
using WELVIZO.Model.Utilities;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.RealInterfaces;
using WELVIZO.Services.Storage;
using WELVIZO.StubServer.Data;
using WELVIZO.ViewModels.Tabs;
using Xunit;

namespace WELVIZO.Tests
{
    /// <summary>
    /// The visitors: the list per saved filter (All, Chatting, Browsing), a visitor's page,
    /// details and history, the SMS invitation; and the retry of the REST calls.
    /// </summary>
    public class VisitorTests
    {
        /// <summary>
        /// Delegates to ChatTests.Shows, so both test classes share one rule for what counts as
        /// shown.
        /// </summary>
        private static bool Shows(AppSession app, string text) => ChatTests.Shows(app, text);

        /// <summary>
        /// Casts the top activity to MainActivity and takes the single VisitorsTabFragment. This
        /// throws if another activity is on top or if the fragment count is not exactly one, so
        /// call it only after sign-in has reached the main screen.
        /// </summary>
        private static VisitorTabViewModel VisitorTab(AppSession app) =>
            ((MainActivity)app.Host.Top).SupportFragmentManager.Fragments.OfType<VisitorsTabFragment>().Single().ViewModel;

        /// <summary>
        /// The lambda returns true only once Tap has returned, so WaitFor finishes after a tap has
        /// actually gone through.
        /// </summary>
        private static async Task TapWhenShown(AppSession app, string name)
        {
            await app.WaitFor(() =>
            {
                app.Tap(name);
                return true;
            });
        }

        /// <summary>
        /// Same pattern as TapWhenShown, but selects a menu item through Screen.PickMenuItem.
        /// </summary>
        private static async Task PickWhenShown(AppSession app, string menuItem)
        {
            await app.WaitFor(() =>
            {
                Screen.PickMenuItem(app.Host, menuItem);
                return true;
            });
        }

        [Fact]
        public async Task EachFilterListsItsVisitorsAndTheListRefreshesItself()
        {
            await using var app = await AppSession.Start();
            await app.SignIn();
            // The pager has the list of the tab in front and of the one next to it.
            await app.WaitFor(() => VisitorTab(app).FilterLists?.Count == 3 && VisitorTab(app).FilterLists.Take(2).All(x => x.IsListLoaded && x.HasAnyItems));
            // Each loaded list's names are joined in list order, so the order of the stub server's
            // visitors is checked along with the names.
            Assert.Equal(new[] { "Maria Garcia,Tom Baker", "Maria Garcia" },
                VisitorTab(app).FilterLists.Take(2).Select(x => string.Join(",", x.Items.Select(y => y.FullName))));

            // A shorter refresh interval in the settings takes effect when the list comes back.
            await MvvmCross.Mvx.IoCProvider.Resolve<IStorageService>().Store(SettingsConstants.IntervalRefreshKey, 1);
            app.Host.MoveToBackground();
            app.Host.MoveToForeground();
            var refreshes = 0;
            // The subscription is made after the app returns to the foreground, so only refreshes
            // requested afterwards are counted. A strong reference keeps the counting handler
            // alive while the token is in scope.
            using var token = MvvmCross.Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<VisitorListRefreshRequestMessage>(x => refreshes++, MvxReference.Strong);
            await app.WaitFor(() => refreshes > 0);
            // Visitors are added while holding the store's Sync lock, which guards the store's
            // contents.
            lock (app.Server.Store.Sync)
            {
                app.Server.Store.Visitors.Add(new VisitorEntry { Id = "103", FullName = "Nina New", CurrentPage = "https://shop.example.test/" });
            }

            // Nina New is added only after the refresh started, so she can appear only if the list
            // fetches again without any user action.
            await app.WaitFor(() => Shows(app, "Nina New"));
        }

        [Fact]
        public async Task TheFilterPickedBecomesTheActiveTab()
        {
            await using var app = await AppSession.Start();
            await app.SignIn();
            await app.WaitFor(() => VisitorTab(app).Filters?.Count == 3);
            // Opens the filter menu first; the "Browsing#2" entry can be tapped only once that
            // menu is on screen.
            await PickWhenShown(app, "m_filter");
            await TapWhenShown(app, "Browsing#2");

            await app.WaitFor(() => VisitorTab(app).SelectedFilter.Name == "Browsing" && !Shows(app, "searchView"));
            // Browsing is the third filter, so position 2 confirms the tab strip follows the
            // filter picked from the menu.
            Assert.Equal(2, ((TabLayout)app.Find("filter_tabs")).SelectedTabPosition);
        }

        [Fact]
        public async Task TappingTheCurrentPageOpensItInTheBrowser()
        {
            await using var app = await AppSession.Start();
            await app.SignIn();
            await TapWhenShown(app, "https://shop.example.test/pricing");

            // OpenedOutside holds what the app handed to other apps; the match is on the intent's
            // data URI.
            await app.WaitFor(() => app.Host.OpenedOutside.Any(x => x.Data?.ToString() == "https://shop.example.test/pricing"));
        }

        [Fact]
        public async Task TheVisitorDetailsShowTheirFourTabs()
        {
            await using var app = await AppSession.Start();
            await ChatTests.OpenChat(app, "Maria Garcia");
            app.Tap("ChatVisitorInfo");
            // The visitor's IP address appearing shows that the details screen has loaded its data
            // and not just opened.
            await app.WaitFor(() => app.Host.Top is VisitorDetailsActivity && Shows(app, "203.0.113.5"));

            // Each pair is a menu item and a text that only its tab shows. The loop waits for each
            // text before picking the next tab.
            foreach (var (tab, text) in new[]
            {
                ("action_visitor_btn_navigation_history", "https://shop.example.test/products"),
                ("action_visitor_btn_call_history", "Call-backs"),
                ("action_visitor_btn_notes", "Asked about volume discounts last week."),
                ("action_visitor_btn_details_general", "maria@example.test")
            })
            {
                await PickWhenShown(app, tab);
                await app.WaitFor(() => Shows(app, text));
            }
        }

        [Fact]
        public async Task APastChatOfTheHistoryOpensWithItsMessagesAndItsTranscriptCanBeEmailed()
        {
            await using var app = await AppSession.Start();
            await ChatTests.OpenChat(app, "Tom Baker");
            app.Tap("ChatVisitorInfo");
            await app.WaitFor(() => app.Host.Top is VisitorDetailsActivity);
            await PickWhenShown(app, "action_visitor_btn_call_history");
            await TapWhenShown(app, "Chat");

            await app.WaitFor(() => app.Host.Top is VisitorChatHistoryActivity && Shows(app, "Do you ship to Canada?") && Shows(app, "Great, thanks!"));
            app.Tap("chatHistoryTranscript");
            // Typing is retried inside WaitFor because the address dialog may not be shown yet
            // when the transcript button is tapped.
            await app.WaitFor(() =>
            {
                app.Type("editText", "tom.history@example.test");
                return true;
            });
            app.Tap("buttonPositive");
            // The stub server records the transcript address on chat "500", so this confirms the
            // request reached the server.
            await app.WaitFor(() => app.Server.Store.FindChat("500").Transcripts.Contains("tom.history@example.test"));
        }

        [Fact]
        public async Task ACallOfTheHistoryOpensItsDetailsWithTheirFirstUseTutorial()
        {
            await using var app = await AppSession.Start();
            // SpotlightSequence.Shown only grows and is static, so the count is taken first and
            // only entries added by this test are checked.
            var before = SpotlightSequence.Shown.Count;
            await ChatTests.OpenChat(app, "Maria Garcia");
            app.Tap("ChatVisitorInfo");
            await app.WaitFor(() => app.Host.Top is VisitorDetailsActivity);
            await PickWhenShown(app, "action_visitor_btn_call_history");
            await TapWhenShown(app, "Call");

            await app.WaitFor(() => app.Host.Top is CallLogDetailsActivity && Shows(app, "Wants a quote for 20 seats"));
            // Waits for a tutorial step whose name starts with CallLogAssignKeyFlow.
            await app.WaitFor(() => SpotlightSequence.Shown.Skip(before).Any(x => x.StartsWith("CallLogAssignKeyFlow")));
        }

        [Fact]
        public async Task AnSmsInvitationNeedsEveryFieldAndGoesToTheCountryPicked()
        {
            await using var app = await AppSession.Start();
            await app.SignIn();
            await app.WaitFor(() => Shows(app, "Tom Baker"));
            await TapWhenShown(app, "headerViewButton");
            await app.WaitFor(() => app.Host.Top is ChatProactiveInviteActivity);
            app.Tap("Pick");
            await TapWhenShown(app, "+15550101");
            await app.WaitFor(() => app.Host.Top is ChatProactiveInviteActivity && ((Android.Widget.TextView)app.Find("proactiveFrom")).Text == "+15550101");
            app.Tap("proactiveCountry");
            Screen.PressDialog("Germany (+49)");
            app.Type("proactiveTo", "301234567");
            app.Tap("saveChanges_button");
            // The message field is still empty here, so the app rejects the form itself and
            // nothing reaches the server.
            await app.WaitFor(() => Snackbar.Shown.Any(x => x.Text == "You have to fill all fields to send invitation."));
            Assert.Empty(app.Server.Store.SmsInvitations);

            // A number the server refuses: its message, and the form stays.
            app.Type("proactiveMessage", "Chat with us at shop.example.test");
            // "12ab" is passed to the server, which rejects it; its error text is shown and the
            // form stays open.
            app.Type("proactiveTo", "12ab");
            app.Tap("saveChanges_button");
            await app.WaitFor(() => Snackbar.Shown.Any(x => x.Text == "The phone number must look like +<calling code><number>."));
            Assert.True(app.Host.Top is ChatProactiveInviteActivity);

            app.Type("proactiveTo", "301234567");
            app.Tap("saveChanges_button");
            await app.WaitFor(() => app.Server.Store.SmsInvitations.Any() && app.Host.Top is MainActivity);
            var invitation = app.Server.Store.SmsInvitations.Single();
            // The calling code from the picked country is prefixed to the typed number: "+49" and
            // "301234567" become "+49301234567".
            Assert.Equal(("+15550101", "+49301234567", "Chat with us at shop.example.test"), (invitation.From, invitation.To, invitation.Message));
        }

        /// <summary>
        /// Answers each call with the next status of the list (null: the call succeeds).
        /// </summary>
        private class ServerAnswers : IRestService
        {
            /// <summary>
            /// One status is consumed per call. If a call comes after the queue is empty, Dequeue
            /// throws InvalidOperationException.
            /// </summary>
            private readonly Queue<HttpStatusCode?> _answers;

            public ServerAnswers(IEnumerable<HttpStatusCode?> answers)
            {
                _answers = new Queue<HttpStatusCode?>(answers);
            }

            public int Calls { get; private set; }

            /// <summary>
            /// The API expression is never evaluated. Every call only takes the next queued answer,
            /// and a successful call returns the default result.
            /// </summary>
            public async Task<Response<TResult>> Execute<TApi, TResult>(Expression<Func<TApi, Task<TResult>>> executeApiMethod)
            {
                await Answer();
                return new Response<TResult>(default(TResult));
            }

            public async Task<Response> Execute<TApi>(Expression<Func<TApi, Task>> executeApiMethod)
            {
                await Answer();
                return new Response();
            }

            /// <summary>
            /// Calls is incremented before the answer is taken, so calls that throw are counted as
            /// well.
            /// </summary>
            private async Task Answer()
            {
                Calls++;
                var status = _answers.Dequeue();
                if (status != null)
                {
                    var request = new HttpRequestMessage(HttpMethod.Get, "http://127.0.0.1/api");
                    // Refit's ApiException.Create builds the exception from a response carrying
                    // the queued status. That exception is what the retry proxy sees.
                    throw await ApiException.Create(request, HttpMethod.Get, new HttpResponseMessage(status.Value) { RequestMessage = request }, new RefitSettings());
                }
            }
        }

        /// <summary>
        /// First row: 503 then success gives two calls and no exception. Second row: six 500s make
        /// six calls, then the error surfaces; a seventh call would have counted 7. Third row: 401
        /// is not retried. Fourth row: an unmarked call is not retried even on 503.
        /// </summary>
        [Theory]
        [InlineData(true, new[] { 503, 0 }, 2, true)]
        [InlineData(true, new[] { 500, 500, 500, 500, 500, 500 }, 6, false)]
        [InlineData(true, new[] { 401 }, 1, false)]
        [InlineData(false, new[] { 503 }, 1, false)]
        public async Task ACallMarkedForRetryIsRepeatedOnItsStatusCodesUpToItsCount(bool markedForRetry, int[] statuses, int calls, bool succeeds)
        {
            // A 0 in the inline data becomes null, which ServerAnswers treats as a successful
            // call.
            var server = new ServerAnswers(statuses.Select(x => x == 0 ? (HttpStatusCode?)null : (HttpStatusCode)x));
            var rest = new RefitRestServiceRetryProxy(server, typeof(IVisitorsApi).Assembly);

            // GetPageVisitors stands for a call marked for retry and GetDetails for one that is
            // not, matching the first theory parameter.
            var call = markedForRetry
                ? (Func<Task>)(() => rest.Execute<IVisitorsApi, LHApiResponse<PageVisitorsResponse>>(api => api.GetPageVisitors("1", "", default)))
                : () => rest.Execute<IVisitorsApi, LHApiResponse<VisitorGeneralDetails>>(api => api.GetDetails("101", default));
            // Record.ExceptionAsync returns null when the call completes without throwing, so the
            // success check compares against null.
            var exception = await Record.ExceptionAsync(call);

            Assert.Equal(calls, server.Calls);
            Assert.Equal(succeeds, exception == null);
        }
    }
}
