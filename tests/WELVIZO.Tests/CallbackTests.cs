/*
 * UI tests of the call-back screens, run through an AppSession against the in-process server: each
 * test signs in, walks to the call list or one call-back's details, acts there and then checks
 * both the dump from Screen.Describe and the records kept in the server's Store. Start makes the
 * test's thread the app's main thread before the session starts. Store lists are read and changed
 * under a lock on Store.Sync, the same object the server side holds. Names reads the call-back
 * titles of one tab's list by view id, and PhoneState plays out a phone call through phone-state
 * broadcasts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Telephony;
using Android.Widget;
using WELVIZO.Example;
using WELVIZO.Model.ServiceObjects.CallLogs;
using WELVIZO.Model.ServiceObjects.ResponseResults;
using Xunit;
using Id = WELVIZO.Droid.Resource.Id;

namespace WELVIZO.Tests
{
    /// <summary>
    /// Call-backs: the list with its tabs, paging, search and auto refresh; the details and what an
    /// operator does there; phoning the number; a new call-back from the form.
    /// </summary>
    public class CallbackTests
    {
        [Fact]
        public async Task TheListShowsAPageThenTheNextOneWhenScrolledAndSearchesByName()
        {
            await using var app = await Start();
            // The lock on Store.Sync keeps these additions from interleaving with the server
            // reading the same list.
            lock (app.Server.Store.Sync)
            {
                for (var i = 1; i <= 25; i++)
                {
                    // Each added call-back is i minutes old, so the 25 new ones sort newest first,
                    // ahead of the three seeded ones.
                    app.Server.Store.Callbacks.Add(Callback("Caller " + i, DateTime.UtcNow.AddMinutes(-i)));
                }
            }

            await OpenCalls(app);
            // The first page holds 20 of the 28 call-backs.
            await app.WaitFor(() => Names(app).Count == 20);

            var list = (RecyclerView)app.Find("BaseRecyclerView");
            // Scrolling to the last item loads the next page: 25 added plus 3 seeded gives 28, and
            // the oldest seeded one ends the list.
            list.SmoothScrollToPosition(list.GetAdapter().ItemCount - 1);
            await app.WaitFor(() => Names(app).Count == 28 && Names(app).Last() == "Chen Wei");

            await Search(app, "Chen");
            await app.WaitFor(() => Names(app).SequenceEqual(new[] { "Chen Wei" }));

            // A word too short to search leaves the list, and its next page, to the last word searched.
            app.Type("search_src_text", "Caller");
            // 'Caller' matches the 25 added call-backs, of which the first page shows 20.
            await app.WaitFor(() => Names(app).Count == 20);
            app.Type("search_src_text", "Ca");
            list.SmoothScrollToPosition(list.GetAdapter().ItemCount - 1);
            // The next page brings the count from 20 up to all 25, and every name still starts
            // with 'Caller', so the short word did not replace the search.
            await app.WaitFor(() => Names(app).Count >= 25);
            Assert.All(Names(app), x => Assert.StartsWith("Caller", x));
        }

        [Fact]
        public async Task AWordSearchedOnOneTabFiltersTheOtherTabOnceItIsChosen()
        {
            await using var app = await Start();
            await OpenCalls(app);
            await Search(app, "Garcia");
            await app.WaitFor(() => Names(app).SequenceEqual(new[] { "Maria Garcia" }));

            // The second tab's list must come up already filtered by the word typed on the first
            // tab.
            app.Tap("Pending call-backs");
            await app.WaitFor(() => Names(app, 2).SequenceEqual(new[] { "Maria Garcia" }));
        }

        [Fact]
        public async Task ComingBackToTheListReloadsItFromTheServer()
        {
            await using var app = await Start();
            await OpenCalls(app);
            lock (app.Server.Store.Sync)
            {
                // The call-back is added only after the list has loaded, so it can show only if
                // the list is fetched again.
                app.Server.Store.Callbacks.Add(Callback("Late Caller", DateTime.UtcNow));
            }

            app.Host.MoveToBackground();
            app.Host.MoveToForeground();
            // Its timestamp is now, which makes it the newest, so it heads the list.
            await app.WaitFor(() => Names(app).FirstOrDefault() == "Late Caller");
        }

        [Fact]
        public async Task ACallBackTappedOpensWithItsDetailsNotesAndHistory()
        {
            await using var app = await Start();
            await OpenCallback(app, "John Smith");
            // The whole screen is read once and checked for status, details, a note and a tag.
            var screen = Screen.Describe(app.Host);
            Assert.Contains("statusTv: Assigned - Sam Support", screen);
            Assert.Contains("Router does not connect", screen);
            Assert.Contains("Walked him through the reset", screen);
            Assert.Contains("Follow-up", screen);
        }

        [Fact]
        public async Task AcceptAssignsTheCallBackToMe()
        {
            await using var app = await Start();
            await OpenCallback(app, "Maria Garcia");
            app.Tap("Accept");

            // Once accepted, the details offer Resolve.
            await app.WaitFor(() => Screen.Describe(app.Host).Contains("resolveTitle: Resolve"));
            // Call-back 1 must now be Assigned to operator 1, the operator signed in by default.
            Assert.Equal((CallLogStatus.Assigned, 1), (Stored(app, "1").Status, Stored(app, "1").AssignedOperatorId));
        }

        [Theory]
        [InlineData("sam", "secret2", "Maria Garcia", "1", "Support", "Sam Support", 2)]
        [InlineData("operator", "secret", "John Smith", "2", "Sales", "Alex Agent", 3)]
        public async Task AssignPicksAnOperatorOfADepartment(string user, string password, string callback, string id, string department, string agent, int agentId)
        {
            await using var app = await Start();
            await OpenCallback(app, callback, user, password);
            // Tapping the status opens the picker; a department is chosen first, then an agent of
            // it.
            app.Tap("status");
            await TapInPicker(app, department);
            await TapInPicker(app, agent);

            // The stored call-back must end up assigned to the picked agent's id, with the status
            // Assigned.
            await app.WaitFor(() => Stored(app, id).AssignedOperatorId == agentId);
            Assert.Equal(CallLogStatus.Assigned, Stored(app, id).Status);
        }

        [Fact]
        public async Task ResolveWithANoteClosesTheCallBack()
        {
            await using var app = await Start();
            // Operator 2 signs in here, because only the call-back's own operator is offered
            // Resolve.
            await OpenCallback(app, "John Smith", "sam", "secret2");
            app.Tap("resolveTitle");
            await app.WaitFor(() => Dialog.Showing.Any());
            app.Type("noteField", "Router replaced");
            app.Tap("okButton");

            // The dialog closing and the add-note button going away show that the details reloaded
            // as closed.
            await app.WaitFor(() => !Dialog.Showing.Any() && !Screen.Describe(app.Host).Contains("addNoteBtn"));
            Assert.Equal(CallLogStatus.Closed, Stored(app, "2").Status);
            // The note typed in the dialog is stored as the call-back's last note.
            Assert.Equal("Router replaced", Stored(app, "2").Notes.Last().CommentBody);
        }

        [Fact]
        public async Task ANoteTimedWithTheTimerIsSentWithTheCountedDuration()
        {
            await using var app = await Start();
            await OpenCallback(app, "Maria Garcia");
            app.Tap("addNoteBtn");
            await app.WaitFor(() => app.Host.Top.GetType().Name == "AddCallLogNoteActivity");
            app.Tap("startTimerButton");
            // Waiting for at least 2 counted seconds keeps the duration from being zero.
            await app.WaitFor(() => Duration(app) >= 2);
            app.Tap("pauseTimerButton");
            // Read after pausing, so the count cannot change before the note is sent.
            var counted = Duration(app);
            app.Type("noteField", "Talked it through");
            app.Tap("okButton");

            await app.WaitFor(() => app.Host.Top.GetType().Name == "CallLogDetailsActivity" && Screen.Describe(app.Host).Contains("Talked it through"));
            // Text and counted duration are checked together against the last stored note.
            Assert.Equal(("Talked it through", counted), (Stored(app, "1").Notes.Last().CommentBody, Stored(app, "1").Notes.Last().DurationInSeconds));
        }

        [Fact]
        public async Task ANoteLeftEmptyCannotBeSentAndABlankOneAddsNothing()
        {
            await using var app = await Start();
            await OpenCallback(app, "Maria Garcia");
            app.Tap("addNoteBtn");
            await app.WaitFor(() => app.Host.Top.GetType().Name == "AddCallLogNoteActivity");
            // With the note empty the OK button is disabled, so this tap must not lead to a
            // refusal.
            Assert.False(app.Find("okButton").Enabled);
            // Snackbar.Shown is a shared list, so refusals are counted from this baseline.
            var refusals = NoteRefusals();
            app.Tap("okButton");

            // Blank text lets the button be tapped, but the note is refused with 'A note is
            // needed.'.
            app.Type("noteField", "   ");
            app.Tap("okButton");
            await app.WaitFor(() => Screen.Describe(app.Host).Contains("A note is needed."));
            app.Host.Back();

            await app.WaitFor(() => app.Host.Top.GetType().Name == "CallLogDetailsActivity");
            Assert.Empty(Stored(app, "1").Notes);
            // Exactly one refusal: the blank note's, not the tap on the disabled button.
            Assert.Equal(refusals + 1, NoteRefusals());
            // Nothing with the signed-in user name 'operator' was added to the details list.
            Assert.DoesNotContain(Screen.All(app.Find("mainRecyclerView")).OfType<TextView>(), x => x.Text == "operator");
        }

        [Fact]
        public async Task DeleteWithANoteRemovesTheCallBack()
        {
            await using var app = await Start();
            await OpenCallback(app, "Chen Wei");
            app.Tap("deleteButton");
            await app.WaitFor(() => Dialog.Showing.Any());
            app.Type("noteField", "Duplicate");
            app.Tap("okButton");

            await app.WaitFor(() => app.Host.Top.GetType().Name == "MainActivity" && !Dialog.Showing.Any());
            // Call-back 3 has been removed from Store.
            Assert.Null(app.Server.Store.FindCallback("3"));
            // The list on the main screen must no longer show it either.
            await app.WaitFor(() => !Names(app).Contains("Chen Wei"));
        }

        [Fact]
        public async Task TagsAddedAndRemovedAreSaved()
        {
            await using var app = await Start();
            await OpenCallback(app, "John Smith");
            // A tag the call-back already has is not added again.
            app.Tap("editTagsBtn");
            await app.WaitFor(() => app.Host.Top.GetType().Name == "CallbackTagsActivity" && Screen.Describe(app.Host).Contains("Follow-up"));
            app.Tap("Follow-up");
            await app.WaitFor(() => app.Host.Top.GetType().Name == "CallLogDetailsActivity" && Screen.Describe(app.Host).Contains("Follow-up"));
            // After picking a tag the call-back already has, there is still exactly one chip for
            // it.
            Assert.Single(Screen.All(app.Find("chipGroup")), x => x is TextView t && t.Text == "Follow-up");
            app.Tap("editTagsBtn");
            await app.WaitFor(() => app.Host.Top.GetType().Name == "CallbackTagsActivity" && Screen.Describe(app.Host).Contains("Refund"));
            app.Tap("Refund");
            await app.WaitFor(() => app.Host.Top.GetType().Name == "CallLogDetailsActivity" && Screen.Describe(app.Host).Contains("Refund"));
            ((Android.Support.Design.Chip.Chip)app.Find("Follow-up")).PerformCloseIconClick();
            // Additions and removals reach the server only on save; stored tags are ids, so only
            // the added tag's id is left.
            app.Tap("saveBut");

            await app.WaitFor(() => Stored(app, "2").Tags.SequenceEqual(new[] { "22" }));
            Assert.DoesNotContain("Follow-up", Screen.Describe(app.Host));
        }

        [Fact]
        public async Task PhoningTheNumberStartsTheDialerAndTheNoteGetsTheCallsDuration()
        {
            await using var app = await Start();
            await OpenCallback(app, "John Smith");
            Screen.PickMenuItem(app.Host, "actionCall");
            await app.WaitFor(() => app.Host.OpenedOutside.Any());
            // The dial must be an ACTION_CALL intent with a tel: URI of the call-back's number,
            // handed outside the app.
            Assert.Equal((Intent.ActionCall, "tel:+15550123"), (app.Host.OpenedOutside[0].Action, app.Host.OpenedOutside[0].Data.ToString()));

            // Off-hook starts the call; the stopwatch measures real time to bound the duration the
            // app counts.
            PhoneState(app, TelephonyManager.ExtraStateOffhook);
            var call = System.Diagnostics.Stopwatch.StartNew();
            await app.WaitFor(() => call.Elapsed.TotalSeconds >= 2);
            PhoneState(app, TelephonyManager.ExtraStateIdle);
            var lasted = (int)call.Elapsed.TotalSeconds;
            await app.WaitFor(() => app.Host.Top.GetType().Name == "AddCallLogNoteActivity");
            // The note screen opens with the counted duration, at least 2 and at most the whole
            // seconds measured.
            Assert.InRange(Duration(app), 2, lasted);

            var duration = Duration(app);
            app.Type("noteField", "Called back");
            app.Tap("okButton");
            await app.WaitFor(() => Stored(app, "2").Notes.Last().CommentBody == "Called back");
            // That duration is stored unchanged with the note.
            Assert.Equal(duration, Stored(app, "2").Notes.Last().DurationInSeconds);
        }

        [Fact]
        public async Task OnlyTheEndOfOurOwnCallOpensTheNoteAndAnUnansweredOneLastsNothing()
        {
            await using var app = await Start();
            await OpenCallback(app, "John Smith");
            // A call that the app did not place.
            PhoneState(app, TelephonyManager.ExtraStateOffhook);
            PhoneState(app, TelephonyManager.ExtraStateIdle);

            // This time the app places the call: ringing, then idle without off-hook, is a call
            // that was never answered.
            Screen.PickMenuItem(app.Host, "actionCall");
            PhoneState(app, TelephonyManager.ExtraStateRinging);
            PhoneState(app, TelephonyManager.ExtraStateIdle);
            await app.WaitFor(() => app.Host.Top.GetType().Name == "AddCallLogNoteActivity");
            // An unanswered call lasts 0 seconds.
            Assert.Equal(0, Duration(app));

            // One note screen only: back leads to the call-back again.
            app.Host.Back();
            await app.WaitFor(() => app.Host.Top.GetType().Name == "CallLogDetailsActivity");
        }

        [Fact]
        public async Task ANewCallBackFromTheFormIsCreatedWithWhatWasFilledIn()
        {
            await using var app = await Start();
            await OpenCalls(app);
            app.Tap("Add new call-back");
            await app.WaitFor(() => app.Host.Top.GetType().Name == "AddCallbackActivity" && Screen.Describe(app.Host).Contains("fieldText"));
            // Each pair is the value the field shows now and the value to pick in its dialog,
            // which is then confirmed; the wait holds until the field shows the pick.
            foreach (var (shown, picked) in new[] { ("Callback form", "Callback form"), ("Sales", "Support"), ("Pending", "Open"), ("Morning", "Evening") })
            {
                app.Tap(shown);
                Screen.PressDialog(picked);
                Screen.PressDialog("positive");
                await app.WaitFor(() => Screen.Describe(app.Host).Contains("valueLayout: " + picked));
            }

            app.Tap("Assigned Operator");
            await app.WaitFor(() => Screen.Describe(app.Host).Contains("textViewDepartmentName"));
            // The second department entry is picked, which is Support here, as the agent that
            // follows belongs to it.
            app.Tap("textViewDepartmentName#2");
            await app.WaitFor(() => Screen.Describe(app.Host).Contains("Sam Support"));
            app.Tap("Sam Support");
            await app.WaitFor(() => !Screen.Describe(app.Host).Contains("textViewDepartmentName"));
            app.Type("fieldText#1", "Ana Lopez");
            app.Type("fieldText#2", "+4917012345");
            app.Type("fieldText#3", "Wants a demo");
            app.Tap("saveChangesButton");

            await app.WaitFor(() => Dialog.Showing.OfType<AlertDialog>().Any(x => x.Title == "Success!"));
            var created = app.Server.Store.Callbacks.Single(x => x.Title == "Ana Lopez");
            // Name and number become title and subtitle; department, operator 2 and the Open
            // status come from the pickers.
            Assert.Equal(("+4917012345", "Support", 2, CallLogStatus.Open), (created.Subtitle, created.DepartmentName, created.AssignedOperatorId, created.Status));
            Assert.Contains(created.CallDetails, x => x.Value == "Wants a demo");
            // The free text and the picked time are both kept among the call details.
            Assert.Contains(created.CallDetails, x => x.Value == "Evening");
            Screen.PressDialog("positive");
            await app.WaitFor(() => app.Host.Top.GetType().Name == "MainActivity" && Names(app).Contains("Ana Lopez"));
        }

        [Fact]
        public async Task ANewCallBackWithoutAnOperatorIsRefused()
        {
            await using var app = await Start();
            await OpenCalls(app);
            app.Tap("Add new call-back");
            await app.WaitFor(() => app.Host.Top.GetType().Name == "AddCallbackActivity" && Screen.Describe(app.Host).Contains("fieldText"));
            app.Type("fieldText#1", "Ana Lopez");
            app.Type("fieldText#2", "+4917012345");
            app.Tap("saveChangesButton");

            // No operator was picked, so saving is refused with this message.
            await app.WaitFor(() => Screen.Describe(app.Host).Contains("You have to fill all required fields."));
            // Nothing was created: still only the three seeded call-backs.
            Assert.Equal(3, app.Server.Store.Callbacks.Count);
        }

        /// <summary>
        /// What the details offer, by who looks at which call-back: accept only while nobody has
        /// it, assign for the unassigned (not to admins), reassign for its operator and admins,
        /// resolve only for its operator, notes until it is closed, delete with the permission.
        /// </summary>
        [Theory]
        [InlineData("sam", "secret2", "Maria Garcia", "Accept status addNoteBtn")]
        [InlineData("sam", "secret2", "John Smith", "status resolveTitle addNoteBtn")]
        [InlineData("sam", "secret2", "Chen Wei", "")]
        [InlineData("operator", "secret", "Maria Garcia", "Accept status addNoteBtn deleteButton")]
        [InlineData("operator", "secret", "Chen Wei", "status deleteButton")]
        public async Task TheDetailsOfferWhatTheOperatorMayDo(string user, string password, string callback, string offered)
        {
            await using var app = await Start();
            await OpenCallback(app, callback, user, password);
            // Each candidate is looked for in the details list by view id; Accept is matched by
            // its text instead.
            var buttons = new[] { "Accept", "status", "resolveTitle", "addNoteBtn", "deleteButton" };
            var shown = buttons.Where(x => Screen.All(app.Find("mainRecyclerView")).Any(v => v is TextView t && (Screen.IdName(v.Id) == x || (x == "Accept" && t.Text == x))));
            // Joined in the candidates' fixed order, so the expected string must list them in that
            // order; it is empty when nothing is offered.
            Assert.Equal(offered, string.Join(" ", shown));
        }

        private static CallLogDetailsResponse Callback(string name, DateTime when)
        {
            // Every built call-back is in the Sales department with a fresh GUID id, so added ones
            // never clash with seeded ids, and with empty lists for tags, details, notes and
            // history.
            return new CallLogDetailsResponse
            {
                Id = Guid.NewGuid().ToString("N"), DepartmentId = "1", DepartmentName = "Sales", Title = name, Subtitle = "+100", CountryCode = "US",
                Timestamp = when, Tags = new List<string>(), CallDetails = new List<CallLogDetailProperty>(), Notes = new List<CallLogNote>(), CallHistory = new List<CallLogHistory>()
            };
        }

        /// <summary>
        /// The test's thread plays the app's main thread (set before the first await, so that the
        /// test goes on there).
        /// </summary>
        private static Task<AppSession> Start()
        {
            AndroidHost.EnterMainThread();
            return AppSession.Start();
        }

        private static async Task OpenCalls(AppSession app, bool signIn = true)
        {
            if (signIn)
            {
                await app.SignIn();
            }

            // The first screen (visitors) is up with its menu before the user moves on.
            await app.WaitFor(() => Screen.Describe(app.Host).Contains("m_filter"));
            // The section is picked again on every check while the title is not yet 'Calls
            // History', so a pick lost before the menu was ready is repeated; the wait ends once
            // the list shows names.
            await app.WaitFor(() =>
            {
                if (((TextView)app.Find("toolbar_title")).Text != "Calls History")
                {
                    Screen.PickMenuItem(app.Host, "navigation_item_calls");
                }

                return Names(app).Count > 0;
            });
        }

        private static async Task OpenCallback(AppSession app, string name, string user = "operator", string password = "secret")
        {
            await app.SignIn(user, password);
            await OpenCalls(app, false);
            app.Tap(name);
            // statusTv having text shows that the details have loaded, not only that the activity
            // is on top.
            await app.WaitFor(() => app.Host.Top.GetType().Name == "CallLogDetailsActivity" && ((TextView)app.Find("statusTv")).Text.Length > 0);
        }

        /// <summary>
        /// The names the n-th tab's list shows, in order.
        /// </summary>
        private static List<string> Names(AppSession app, int tab = 1)
        {
            // Only the title views with the id call_duration_title carry the names; '#' plus the
            // tab number picks that tab's list.
            return Screen.All(app.Find("BaseRecyclerView#" + tab)).OfType<TextView>()
                .Where(x => x.Id == Id.call_duration_title).Select(x => x.Text).ToList();
        }

        private static async Task Search(AppSession app, string word)
        {
            // The search button is always tapped here, unlike in the agents tests, which also
            // allow a search view already opened.
            await app.WaitFor(() => app.Find("search_button") != null);
            app.Tap("search_button");
            app.Type("search_src_text", word);
        }

        private static async Task TapInPicker(AppSession app, string text)
        {
            // A function, so that each check looks again, because the picker's items come in only
            // after they have loaded.
            Func<TextView> item = () => Screen.All(app.Find("frameLayoutFragmentContainer")).OfType<TextView>().FirstOrDefault(x => x.Text == text);
            await app.WaitFor(() => item() != null);
            Screen.Tap(item());
        }

        private static int NoteRefusals() => Android.Support.Design.Widget.Snackbar.Shown.Count(x => x.Text == "A note is needed.");

        /// <summary>
        /// callDuration shows whole seconds as a plain number; int.Parse throws on anything else.
        /// </summary>
        private static int Duration(AppSession app) => int.Parse(((TextView)app.Find("callDuration")).Text);

        private static CallLogDetailsResponse Stored(AppSession app, string id)
        {
            // Read under the same lock the server uses, so a half-done change is never seen.
            lock (app.Server.Store.Sync)
            {
                return app.Server.Store.FindCallback(id);
            }
        }

        private static void PhoneState(AppSession app, string state)
        {
            // Sends the phone-state broadcast with the state as its extra, as a call would.
            app.Host.SendBroadcast(new Intent(TelephonyManager.ActionPhoneStateChanged).PutExtra(TelephonyManager.ExtraState, state));
        }
    }
}
