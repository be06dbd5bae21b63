/*
 * Drives the ticket screens end to end through an AppSession and the in-process server store it
 * exposes, and also checks TicketDetails permission rules and the new-ticket form's request
 * building directly, without any UI. The UI tests call PlayMainThread first, then sign in, open
 * the tickets list and optionally one ticket through the shared helpers. They wait either on the
 * rendered screen description or on the store. Every read or write of app.Server.Store is taken
 * under its Sync lock.
 */
using System.Linq;
using System.Threading.Tasks;
using Android.Support.Design.Chip;
using Android.Support.Design.Widget;
using Android.Widget;
using WELVIZO.Example;
using WELVIZO.Model.AddForm;
using WELVIZO.Model.ServiceObjects;
using WELVIZO.Model.ServiceObjects.DepartamentRelated;
using WELVIZO.Model.ServiceObjects.People;
using WELVIZO.Model.ServiceObjects.Tickets;
using WELVIZO.Model.Ticket;
using WELVIZO.PlatformSpecific;
using WELVIZO.RestApi.Model.ApiResponses;
using WELVIZO.RestApi.Model.Requests;
using WELVIZO.Services.Pickers;
using WELVIZO.ViewModels.Tickets;
using Xunit;

namespace WELVIZO.Tests
{
    public class TicketTests
    {
        /// <summary>
        /// The test's thread plays the app's main thread, whose context the app's work comes back to
        /// (set before the test's first await, so that its awaits keep it).
        /// </summary>
        internal static void PlayMainThread() =>
            AndroidHost.EnterMainThread();

        /// <summary>
        /// Kept non-async so that PlayMainThread runs on the test's thread before the test awaits
        /// anything; OpenTickets then does all the awaited work.
        /// </summary>
        private static Task<AppSession> StartOnTickets()
        {
            PlayMainThread();
            return OpenTickets();
        }

        /// <summary>
        /// Signs in with the given credentials, which default to the operator account. It waits for
        /// the first screen and its menu, switches to tickets, and returns only once a known ticket
        /// subject and the search item are both shown. Callers therefore get a loaded list with its
        /// menu in place.
        /// </summary>
        private static async Task<AppSession> OpenTickets(string username = "operator", string password = "secret")
        {
            var app = await AppSession.Start();
            await app.SignIn(username, password);
            // The first screen (visitors) is up with its menu before the user goes on.
            await app.WaitFor(() => Shows(app, "navigation_item_tickets") && Shows(app, "m_filter"));
            Screen.PickMenuItem(app.Host, "navigation_item_tickets");
            // One known subject plus m_search together show that the list has loaded and the
            // tickets menu has replaced the visitors one.
            await app.WaitFor(() => Shows(app, "Cannot log in to my account") && Shows(app, "m_search"));
            return app;
        }

        /// <summary>
        /// Non-async for the same reason as StartOnTickets. The credentials let a test open the
        /// ticket as another account, as the delete-permission test does.
        /// </summary>
        private static Task<AppSession> StartOnTicket(string subject, string username = "operator", string password = "secret")
        {
            PlayMainThread();
            return OpenTicket(subject, username, password);
        }

        private static async Task<AppSession> OpenTicket(string subject, string username = "operator", string password = "secret")
        {
            var app = await OpenTickets(username, password);
            await TapTicket(app, subject);
            return app;
        }

        /// <summary>
        /// Taps a list row by its subject text. Also used after Back to open another ticket in the
        /// same session, without starting a new AppSession.
        /// </summary>
        private static async Task TapTicket(AppSession app, string subject)
        {
            app.Tap(subject);
            // The header's status is written once the screen has set up its views.
            await app.WaitFor(() => app.Host.Top?.GetType().Name == "TicketDetailsActivity" && Shows(app, "Recent Action Date") && Shows(app, "statusName: "));
        }

        // The file upload row's value (the other choices' values are plain texts).
        private static Android.Views.View UploadField(AppSession app) =>
            Screen.All(app.Find("recyclerView")).First(x => x.Id == WELVIZO.Droid.Resource.Id.valueLayout && x is Android.Widget.LinearLayout);

        /// <summary>
        /// Substring match on the whole screen description, so view ids such as noteField count as
        /// shown, and a short text such as "Cannot log in" also matches the longer subject.
        /// </summary>
        private static bool Shows(AppSession app, string text) => Screen.Describe(app.Host).Contains(text);

        /// <summary>
        /// Only snackbars at index shown or later count. Callers read Snackbar.Shown.Count before
        /// acting, so messages from earlier steps can't satisfy the wait. Entries with null Text
        /// are skipped.
        /// </summary>
        private static bool ToastedSince(int shown, string text) => Snackbar.Shown.Skip(shown).Any(x => x.Text != null && x.Text.Contains(text));

        /// <summary>
        /// Looks the ticket up by id under the store lock and returns null when no ticket has that
        /// id, which the delete test waits for.
        /// </summary>
        private static TicketDetails Ticket(AppSession app, long id)
        {
            lock (app.Server.Store.Sync)
            {
                return app.Server.Store.Tickets.FirstOrDefault(x => x.Id == id);
            }
        }

        [Fact]
        public async Task TheListShowsTwentyTicketsAndTheNextPageWhenScrolledToItsEnd()
        {
            // Must come before the first await, as the helper's summary requires.
            PlayMainThread();
            await using var app = await AppSession.Start();
            lock (app.Server.Store.Sync)
            {
                // Ids 4 to 25 join the store's existing tickets. The list's first page runs from
                // Question 25 down to Question 6, twenty rows, which is why Question 5 must not be
                // shown yet.
                for (var id = 4; id <= 25; id++)
                {
                    app.Server.Store.Tickets.Add(new TicketDetails { Id = id, Subject = "Question " + id, DepartmentId = "1", Comments = new Comment[0], Watchers = new Agent[0] });
                }
            }

            // Signing in only after the store is filled means the first list load already sees the
            // added tickets.
            await app.SignIn();
            await app.WaitFor(() => Shows(app, "navigation_item_tickets") && Shows(app, "m_filter"));
            Screen.PickMenuItem(app.Host, "navigation_item_tickets");
            await app.WaitFor(() => Shows(app, "Question 25") && Shows(app, "Question 6"));
            Assert.False(Shows(app, "Question 5"));

            var list = (Android.Support.V7.Widget.RecyclerView)app.Find("BaseRecyclerView");
            // Scrolling to the adapter's last row must bring in the next page: Question 4 and the
            // "Cannot log in" ticket then appear.
            list.SmoothScrollToPosition(list.GetAdapter().ItemCount - 1);
            await app.WaitFor(() => Shows(app, "Question 4") && Shows(app, "Cannot log in to my account"));
        }

        [Fact]
        public async Task SearchStartsAtThreeCharacters()
        {
            await using var app = await StartOnTickets();
            Screen.PickMenuItem(app.Host, "m_search");
            // Three characters, the minimum at which a search runs.
            app.Type("search_src_text", "Fea");
            // Two characters at once after it: no search of their own, "Fea" is searched.
            app.Type("search_src_text", "In");
            // Only the matching subject may remain. The absent "Cannot log in" ticket shows the
            // full list was replaced by the results.
            await app.WaitFor(() => Shows(app, "Feature request: dark mode") && !Shows(app, "Invoice shows wrong amount") && !Shows(app, "Cannot log in"));

            // A new query must replace the earlier results: the feature request goes and the
            // invoice ticket appears.
            app.Type("search_src_text", "Invoice");
            await app.WaitFor(() => Shows(app, "Invoice shows wrong amount") && !Shows(app, "Feature request") && !Shows(app, "Cannot log in"));
        }

        [Fact]
        public async Task DetailsShowTheTicketWithItsTagsAndComments()
        {
            await using var app = await StartOnTicket("Invoice shows wrong amount");
            // Waits for a tag chip, a comment's text and the status line, which joins the status
            // and the assigned operator's full name with a dash.
            await app.WaitFor(() => Shows(app, "Pricing") && Shows(app, "Checking with accounting.") && Shows(app, "Working - Olivia Operator"));
        }

        [Fact]
        public async Task AcceptAssignsTheTicketToTheOperator()
        {
            await using var app = await StartOnTicket("Cannot log in to my account");
            app.Tap("Accept");
            // Checked in the store, where the assignee becomes operator id 1, and on screen, where
            // the Accept action must disappear.
            await app.WaitFor(() => Ticket(app, 1).AssignedToId == 1 && !Shows(app, "Accept"));
        }

        [Theory]
        [InlineData("Cannot log in to my account", 1)]
        [InlineData("Invoice shows wrong amount", 2)]
        public async Task AssignOrReassignThroughThePickerSetsTheChosenOperator(string subject, long id)
        {
            await using var app = await StartOnTicket(subject);
            app.Tap("Assign");
            // The picker first lists departments; tapping Support opens that department's
            // operators.
            await app.WaitFor(() => Shows(app, "textViewDepartmentName: Support"));
            app.Tap("Support");
            await app.WaitFor(() => Shows(app, "advancedRecyclerView") && Shows(app, "Sam Support"));
            // The operator's TextView is searched for inside advancedRecyclerView instead of
            // tapped by text, so only a picker row can match.
            Screen.Tap(Screen.All(app.Find("advancedRecyclerView")).OfType<Android.Widget.TextView>().First(x => x.Text == "Sam Support"));
            // Operator id 2 is the one picked, for both the unassigned and the already assigned
            // ticket.
            await app.WaitFor(() => Ticket(app, id).AssignedToId == 2);
        }

        [Fact]
        public async Task ResolveWithANoteClosesTheTicketAndTheDetails()
        {
            await using var app = await StartOnTicket("Invoice shows wrong amount");
            app.Tap("resolveTicketButton");
            // noteField appearing in the description means the note dialog is up.
            await app.WaitFor(() => Shows(app, "noteField"));
            app.Type("noteField", "Refund sent.");
            app.Tap("positiveButton");
            // The store is checked first. Then the details screen must have closed back to
            // MainActivity with no dialog still showing.
            await app.WaitFor(() => Ticket(app, 2).TicketStatus == Model.ServiceObjects.Tickets.TicketStatus.Closed);
            await app.WaitFor(() => app.Host.Top?.GetType().Name == "MainActivity" && !Android.App.Dialog.Showing.Any());
            // The note becomes the ticket's last comment.
            Assert.Equal("Refund sent.", Ticket(app, 2).Comments.Last().Text);
        }

        [Fact]
        public async Task DeleteAsksFirstThenRemovesTheTicketFromServerAndList()
        {
            await using var app = await StartOnTicket("Invoice shows wrong amount");
            Screen.PickMenuItem(app.Host, "deleteActionItem");
            await app.WaitFor(() => Android.App.Dialog.Showing.Any());
            // Declining must keep the ticket in the store and leave the details screen open.
            Screen.PressDialog("negative");
            await app.WaitFor(() => !Android.App.Dialog.Showing.Any());
            Assert.NotNull(Ticket(app, 2));
            Assert.Equal("TicketDetailsActivity", app.Host.Top.GetType().Name);

            Screen.PickMenuItem(app.Host, "deleteActionItem");
            await app.WaitFor(() => Android.App.Dialog.Showing.Any());
            Screen.PressDialog("positive");
            // Confirming removes the ticket from the store and returns to MainActivity. The next
            // wait checks that the list no longer shows it.
            await app.WaitFor(() => Ticket(app, 2) == null && app.Host.Top?.GetType().Name == "MainActivity");
            await app.WaitFor(() => !Shows(app, "Invoice shows wrong amount"));
        }

        [Fact]
        public async Task AddNoteAddsACommentAndAnEmptyNoteCannotBeSent()
        {
            await using var app = await StartOnTicket("Cannot log in to my account");
            app.Tap("Add note");
            await app.WaitFor(() => Shows(app, "noteField"));
            // Whitespace alone counts as empty, so the send button must stay disabled.
            app.Type("noteField", "   ");
            Assert.False(app.Find("positiveButton").Enabled);
            app.Type("noteField", "Called the customer.");
            app.Tap("positiveButton");
            // Waits on both the store and the screen, so the comment is saved and also shown on
            // the details.
            await app.WaitFor(() => Ticket(app, 1).Comments.Any(x => x.Text == "Called the customer.") && Shows(app, "Called the customer."));
        }

        [Fact]
        public async Task AFailedNoteLeavesTheDialogOpenForAnotherTryAndAddsNoComment()
        {
            await using var app = await StartOnTicket("Invoice shows wrong amount");
            lock (app.Server.Store.Sync)
            {
                // The ticket is closed in the store while its details screen stays open, so the
                // send below meets a closed ticket and gets the "is closed" message.
                Ticket(app, 2).TicketStatus = TicketStatus.Closed;
            }

            app.Tap("Add note");
            await app.WaitFor(() => Shows(app, "noteField"));
            app.Type("noteField", "Refund sent.");
            // Count taken before the tap so only a message from this send can pass the wait.
            var shown = Snackbar.Shown.Count;
            app.Tap("positiveButton");
            await app.WaitFor(() => ToastedSince(shown, "is closed"));
            // The dialog stays open and usable again: field and cancel button enabled, send button
            // fully opaque.
            await app.WaitFor(() => app.Find("noteField").Enabled && app.Find("negativeButton").Enabled && app.Find("positiveButton").Alpha == 1);
            // The store still holds only the ticket's one existing comment.
            Assert.Equal(1, Ticket(app, 2).Comments.Count());
            // A comment the screen adds itself would name the operator by user name.
            Assert.DoesNotContain(Screen.All(app.Find("recyclerView")).OfType<Android.Widget.TextView>(), x => x.Text == "operator");
        }

        [Fact]
        public async Task TagsAreAddedRemovedResetAndSaved()
        {
            await using var app = await StartOnTicket("Invoice shows wrong amount");
            app.Tap("addTagChip");
            // The tag picker must list VIP. Tapping it returns to the details with the chip added
            // but not yet saved.
            await app.WaitFor(() => app.Host.Top?.GetType().Name == "TicketTagsActivity" && Shows(app, "VIP"));
            app.Tap("VIP");
            await app.WaitFor(() => app.Host.Top?.GetType().Name == "TicketDetailsActivity" && Shows(app, "VIP"));

            // Reset drops the unsaved VIP chip.
            Screen.PickMenuItem(app.Host, "resetChangesActionItem");
            await app.WaitFor(() => !Shows(app, "VIP"));

            ((Chip)app.Find("Pricing")).PerformCloseIconClick();
            // Removing Pricing through its close icon and adding VIP again leaves two changes to
            // save.
            await app.WaitFor(() => !Shows(app, "Pricing"));
            app.Tap("addTagChip");
            await app.WaitFor(() => app.Host.Top?.GetType().Name == "TicketTagsActivity" && Shows(app, "VIP"));
            app.Tap("VIP");
            await app.WaitFor(() => app.Host.Top?.GetType().Name == "TicketDetailsActivity" && Shows(app, "VIP"));
            app.Tap("saveChangesButton");
            // After the save, the store holds exactly one tag id, so the removal was sent as well
            // as the addition.
            await app.WaitFor(() => Ticket(app, 2).Tags.SequenceEqual(new[] { "11" }));
        }

        [Fact]
        public async Task AddToKnowledgeBaseMakesAnArticle()
        {
            await using var app = await StartOnTicket("Invoice shows wrong amount");
            app.Tap("Add to knowledge base");
            // Waits for the ticket's knowledge-base flag, then checks under the lock that an
            // article titled with the ticket's subject exists.
            await app.WaitFor(() => Ticket(app, 2).IsAddedToKnowledge);
            lock (app.Server.Store.Sync)
            {
                Assert.Contains(app.Server.Store.Articles, x => x.Title == "Invoice shows wrong amount");
            }
        }

        [Fact]
        public async Task TheOperatorWatchesTicketsAndStopsWatchingOneOfThem()
        {
            await using var app = await StartOnTicket("Invoice shows wrong amount");
            // Watching this ticket must add the operator to the Watchers held by the details view
            // model.
            await Watch(app, "watchTicketButton");
            Assert.Contains(Watchers(app), x => x.Fullname == "Olivia Operator");
            // Back returns to the list in the same session, and TapTicket opens the other ticket.
            app.Host.Back();
            await TapTicket(app, "Cannot log in to my account");
            await Watch(app, "watchTicketButton");
            await app.WaitFor(() => Shows(app, "TextView: Olivia Operator"));
            app.Host.Back();
            await TapTicket(app, "Invoice shows wrong amount");
            // Stops watching on the invoice ticket only; the login ticket keeps the operator.
            await Watch(app, "stopWatchingTicketButton");

            Assert.DoesNotContain(Watchers(app), x => x.Fullname == "Olivia Operator");
            // In the store, the invoice ticket keeps just watcher id 2, and the login ticket has
            // only id 1, the watcher added above.
            Assert.Equal(new[] { "2" }, Ticket(app, 2).Watchers.Select(x => x.Id));
            Assert.Equal(new[] { "1" }, Ticket(app, 1).Watchers.Select(x => x.Id));
        }

        /// <summary>
        /// Opens the watcher screen from the details and taps the given button. Returns once the
        /// details screen is back on top and a watchers-updated snackbar has appeared since the
        /// count was taken.
        /// </summary>
        private static async Task Watch(AppSession app, string button)
        {
            var shown = Snackbar.Shown.Count;
            app.Tap("Watch ticket");
            await app.WaitFor(() => app.Host.Top?.GetType().Name == "TicketWatcherActivity");
            app.Tap(button);
            await app.WaitFor(() => app.Host.Top?.GetType().Name == "TicketDetailsActivity" && ToastedSince(shown, "Watchers of the requested ticket have been updated."));
        }

        // The ticket's Watchers section, as the details screen holds it.
        private static System.Collections.Generic.IEnumerable<Agent> Watchers(AppSession app) =>
            ((WELVIZO.Droid.Activities.TicketDetailsActivity)app.Host.Top).ViewModel.Ticket.Watchers;

        [Fact]
        public async Task DeleteIsNotOfferedToAnOperatorWhoMayNotDelete()
        {
            // Signs in with the second account's credentials. The delete menu item's id must then
            // be absent from the screen description.
            await using var app = await StartOnTicket("Invoice shows wrong amount", "sam", "secret2");
            Assert.False(Shows(app, "deleteActionItem"));
        }
        [Fact]
        public async Task CreateTicketFromTheFormWithAnAssigneeAndAPictureFromTheLibrary()
        {
            await using var app = await StartOnTickets();
            app.Tap("btn_add_new");
            await app.WaitFor(() => app.Host.Top?.GetType().Name == "AddTicketActivity" && Shows(app, "fieldText"));
            // The #1 to #4 suffixes tell apart the form's several fieldText views.
            app.Type("fieldText#1", "Jane Roe");
            app.Type("fieldText#2", "jane.roe@example.test");
            app.Type("fieldText#3", "Printer on fire");
            app.Type("fieldText#4", "It smokes when printing.");
            // Tapping the department row's current value, Sales, opens a choice dialog, where
            // Support is picked and confirmed.
            app.Tap("Sales");
            await app.WaitFor(() => Android.App.Dialog.Showing.Any());
            Screen.PressDialog("Support");
            Screen.PressDialog("positive");
            // The description puts a label and its valueLayout on consecutive lines, so the
            // expected text uses the platform's newline.
            await app.WaitFor(() => Screen.Describe(app.Host).Contains("TextView: Assigned Deparment\n          valueLayout: Support".Replace("\n", System.Environment.NewLine)));
            // A picture stream is queued before the upload menu opens, so choosing from the
            // library takes these three bytes.
            MvvmCross.Platforms.Android.Views.MvxPictureChooserTask.NextPictures.Enqueue(new System.IO.MemoryStream(new byte[] { 1, 2, 3 }));
            Screen.Tap(UploadField(app));
            Screen.PickMenuItem(app.Host, "choose_from_library");
            await app.WaitFor(() => Shows(app, ".png"));
            app.Tap("Assigned Operator");
            await app.WaitFor(() => Shows(app, "textViewDepartmentName: Support"));
            // The operator picker lists departments first; the second name opens Support's
            // operators. The picker must close once one is chosen.
            app.Tap("textViewDepartmentName#2");
            await app.WaitFor(() => Shows(app, "Sam Support"));
            app.Tap("Sam Support");
            await app.WaitFor(() => Shows(app, "Sam Support") && !Shows(app, "textViewDepartmentName"));
            app.Tap("saveChangesButton");

            // Saving brings up a dialog. Confirming it returns to the list, which must show the
            // new subject.
            await app.WaitFor(() => Android.App.Dialog.Showing.Any());
            Screen.PressDialog("positive");
            await app.WaitFor(() => app.Host.Top?.GetType().Name == "MainActivity" && Shows(app, "Printer on fire"));
            lock (app.Server.Store.Sync)
            {
                var ticket = app.Server.Store.Tickets.Single(x => x.Subject == "Printer on fire");
                // The stored ticket carries operator id 2, department id 2, the typed email and
                // exactly one stored attachment.
                Assert.Equal(2, ticket.AssignedToId);
                Assert.Equal("2", ticket.DepartmentId);
                Assert.Equal("jane.roe@example.test", ticket.VisitorEmail);
                Assert.Single(app.Server.Store.Attachments);
            }
        }

        [Theory]
        [InlineData("choose_from_library")]
        [InlineData("take_new_photo")]
        [InlineData("use_last_photo_taken")]
        public async Task AnAttachmentComesFromEachSourceOfTheUploadMenu(string source)
        {
            await using var app = await StartOnTickets();
            // One file in the session's data directory feeds every source: its stream goes to the
            // picture chooser and its path to the content resolver's photo queue.
            var picture = System.IO.Path.Combine(app.DataDirectory, "photo.png");
            System.IO.File.WriteAllBytes(picture, new byte[] { 1, 2, 3 });
            MvvmCross.Platforms.Android.Views.MvxPictureChooserTask.NextPictures.Enqueue(System.IO.File.OpenRead(picture));
            Android.Content.ContentResolver.Photos.Enqueue(picture);
            app.Tap("btn_add_new");
            await app.WaitFor(() => app.Host.Top?.GetType().Name == "AddTicketActivity" && Shows(app, "valueLayout"));
            Screen.Tap(UploadField(app));
            Screen.PickMenuItem(app.Host, source);
            // Whichever source was picked, the field must end up showing a .png file name.
            await app.WaitFor(() => Shows(app, ".png"));
        }

        [Fact]
        public async Task ATagAlreadySetIsNotAddedAgainAndLeavesNothingToSave()
        {
            await using var app = await StartOnTicket("Invoice shows wrong amount");
            app.Tap("addTagChip");
            await app.WaitFor(() => app.Host.Top?.GetType().Name == "TicketTagsActivity" && Shows(app, "Pricing"));
            app.Tap("Pricing");
            // The chip is shown again after the pick. The next assertion proves there is still
            // only one Pricing chip.
            await app.WaitFor(() => app.Host.Top?.GetType().Name == "TicketDetailsActivity" && Shows(app, "Chip [ ]: Pricing"));
            Assert.Single(Screen.All(app.Find("chipGroup")), x => x is Chip chip && chip.Text == "Pricing");
            // Nothing changed, so CanSaveChanges stays false.
            Assert.False(((WELVIZO.Droid.Activities.TicketDetailsActivity)app.Host.Top).CanSaveChanges);
        }

        [Fact]
        public async Task SwitchingTheFormWindowRebuildsTheFormAndATicketIsCreatedFromIt()
        {
            await using var app = await StartOnTickets();
            app.Tap("btn_add_new");
            await app.WaitFor(() => app.Host.Top?.GetType().Name == "AddTicketActivity" && Shows(app, "Your name"));
            // Switching the Ticket form row to Quick ticket rebuilds the form, so the Your name
            // field must disappear.
            app.Tap("Ticket form");
            Screen.PressDialog("Quick ticket");
            Screen.PressDialog("positive");
            await app.WaitFor(() => Shows(app, "valueLayout: Quick ticket") && !Shows(app, "Your name"));
            // Only the first text field of the new window is filled before saving.
            app.Type("fieldText#1", "Quick one");
            app.Tap("saveChangesButton");

            // The test waits for the dialog that follows saving, then looks the subject up in the
            // store.
            await app.WaitFor(() => Android.App.Dialog.Showing.Any());
            lock (app.Server.Store.Sync)
            {
                Assert.Contains(app.Server.Store.Tickets, x => x.Subject == "Quick one");
            }
        }

        [Fact]
        public async Task TagsRemovedAndAddedBackSendNothingForThatTag()
        {
            await using var app = await StartOnTicket("Invoice shows wrong amount");
            ((Chip)app.Find("Pricing")).PerformCloseIconClick();
            await app.WaitFor(() => !Shows(app, "Pricing"));
            // Each pass opens the tag picker, picks the tag and waits for its chip back on the
            // details screen.
            foreach (var tag in new[] { "Pricing", "VIP" })
            {
                app.Tap("addTagChip");
                await app.WaitFor(() => app.Host.Top?.GetType().Name == "TicketTagsActivity" && Shows(app, tag));
                app.Tap(tag);
                await app.WaitFor(() => app.Host.Top?.GetType().Name == "TicketDetailsActivity" && Shows(app, "Chip [ ]: " + tag));
            }

            // Count taken before saving so only this save's confirmation can pass the wait.
            var shown = Snackbar.Shown.Count;
            app.Tap("saveChangesButton");
            await app.WaitFor(() => ToastedSince(shown, "Tags for the requested ticket have been updated."));
            // The stored tags must be the two expected ids in this order, so the removed and
            // re-added tag neither went missing nor was added twice.
            Assert.Equal(new[] { "12", "11" }, Ticket(app, 2).Tags);
        }

        [Theory]
        // status, assigned to, who looks (id, admin, permission): accept, assign, reassign, resolve, delete, resolve button
        [InlineData(TicketStatus.Open, 0, "2", false, "", true, true, false, false, false, false)]
        [InlineData(TicketStatus.Working, 2, "2", false, "", false, false, false, true, false, true)]
        [InlineData(TicketStatus.Working, 1, "2", false, "reassign_tickets", true, false, true, false, false, false)]
        [InlineData(TicketStatus.Working, 1, "2", false, "manage_tickets_permission", true, false, false, true, false, false)]
        [InlineData(TicketStatus.Closed, 2, "2", true, "", false, false, false, false, true, false)]
        [InlineData(TicketStatus.Open, 3, "2", false, "manage_delete_tickets", true, false, false, false, true, false)]
        public void WhatAnOperatorMayDoFollowsTheTicketAndTheirPermissions(TicketStatus status, int assignedTo, string operatorId, bool admin, string permission,
            bool accept, bool assign, bool reassign, bool resolve, bool delete, bool resolveButton)
        {
            var ticket = new TicketDetails { TicketStatus = status, AssignedToId = assignedTo };
            var agent = new Agent { Id = operatorId, IsAdmin = admin, Permissions = new[] { permission } };

            // CanAcceptTicket and CanAcknowledgeTicket take the numeric operator id, hence the
            // parse; the reassign, resolve and delete checks take the whole Agent.
            Assert.Equal(accept, ticket.CanAcceptTicket(int.Parse(operatorId)));
            // CanAssignTicket takes no operator, so only status and assignee decide it.
            Assert.Equal(assign, ticket.CanAssignTicket());
            Assert.Equal(reassign, ticket.CanReassignTicket(agent));
            Assert.Equal(resolve, ticket.CanResolveTicket(agent));
            Assert.Equal(delete, ticket.CanDeleteTicket(agent));
            Assert.Equal(resolveButton, ticket.CanAcknowledgeTicket(int.Parse(operatorId)));
        }

        /// <summary>
        /// The minimal IAppInfo the form's view model is given: an Android phone, not a tablet.
        /// </summary>
        private sealed class PhoneInfo : IAppInfo
        {
            public string ApplicationVersion => "1";

            public bool IsTabletDevice => false;

            public PlatformSpecific.OperatingSystem OperatingSystem => PlatformSpecific.OperatingSystem.Android;
        }

        [Fact]
        public void TheNewTicketFormPutsRequiredFieldsFirstAndItsRequestCarriesTheChosenValues()
        {
            // Only the operator picker and PhoneInfo are real objects here; the other constructor
            // arguments are null.
            var form = new AddNewTicketViewModel(null, new PickOperatorService(), null, new PhoneInfo());
            form.Prepare(new AddTicketDetails
            {
                AvailableDepartments = new[] { new Department { Id = "1", Name = "Sales" }, new Department { Id = "2", Name = "Support" } },
                FormSettings = new[] { new FormSettings { WindowId = 7, Name = "Ticket form" } },
                CurrentViewId = 7,
                FormWindowFields = new[]
                {
                    new FormWindowField { CrmFieldId = 3, FieldId = 103, FieldLabel = "Subject", FieldOrder = 1, FieldRequired = true, FieldTypeId = 5 },
                    new FormWindowField { CrmFieldId = 15, FieldId = 106, FieldLabel = "Priority", FieldOrder = 2, FieldTypeId = 15,
                        Options = new[] { new FormWindowOption { Label = "Low", Value = "low" }, new FormWindowOption { Label = "High", Value = "high" } } },
                    new FormWindowField { CrmFieldId = 12, FieldId = 109, FieldLabel = "Screenshot", FieldOrder = 3, FieldTypeId = 12 }
                }
            });

            // Group 0 holds the required fields and group 1 the optional ones. Built-in fields
            // such as form window, department, private flag, status and operator join the window's
            // own fields, in the orders asserted below.
            var required = form.FormFields[0].Items.Cast<IFormField>().ToList();
            var optional = form.FormFields[1].Items.Cast<IFormField>().ToList();
            Assert.Equal(new[] { "Form Window", "Assigned Deparment", "Subject", "Is private ticket?" }, required.Select(x => x.UniqueId));
            Assert.Equal(new[] { "Ticket Status", "Assigned Operator", "Priority", "Screenshot" }, optional.Select(x => x.UniqueId));
            // The Screenshot field becomes a FileUploadForm, last in the optional group.
            Assert.IsType<FileUploadForm>(optional.Last());
            // Nothing has been entered yet, so the form cannot be submitted.
            Assert.False(form.CanSubmitData);

            ((TextFieldForm)required[2]).EnteredText = "Printer on fire";
            ((SelectItemForm)required[1]).SelectedItem = ((SelectItemForm)required[1]).Items.Last();
            ((AssignOperatorForm)optional[1]).AssignedOperator = new Agent { Id = "3" };
            // Entering the subject, picking the last department (Support, id 2) and assigning
            // operator id 3 make the form submittable.
            Assert.True(form.CanSubmitData);

            // The request carries department id 2, window id 7 and operator id 3 as strings, the
            // private flag as the text "false", and status Open.
            var request = form.CreateTicketRequest();
            Assert.Equal("2", request.Dept);
            Assert.Equal("7", request.ViewId);
            Assert.Equal("3", request.AssignedOperatorId);
            Assert.Equal("false", request.IsPrivate);
            Assert.Equal(TicketStatus.Open, request.TicketStatus);
            // Keys line up with FieldOrder, FieldId and CrmFieldId, e.g. fld_1_103_3 for Subject.
            // Priority, never chosen, sends its first option, low, and the empty upload field is
            // left out.
            Assert.Equal("Printer on fire", request.Fields["fld_1_103_3"]);
            Assert.Equal("low", request.Fields["fld_2_106_15"]);
            Assert.False(request.Fields.ContainsKey("fld_3_109_12"));
        }
    }
}
