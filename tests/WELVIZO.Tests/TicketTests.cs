using System.Linq;
using System.Threading.Tasks;
using Android.Support.Design.Chip;
using Android.Support.Design.Widget;
using Android.Widget;
using WELVIZO.Example;
using Xunit;

namespace WELVIZO.Tests
{
    public class TicketTests
    {
        /// <summary>
        /// The test's thread plays the app's main thread, whose context the app's work comes back to
        /// (set before the test's first await, so that its awaits keep it).
        /// </summary>
        internal static Task<AppSession> StartApp()
        {
            System.Threading.SynchronizationContext.SetSynchronizationContext(new AndroidHost.MainThreadContext());
            return AppSession.Start();
        }

        private static Task<AppSession> StartOnTickets()
        {
            System.Threading.SynchronizationContext.SetSynchronizationContext(new AndroidHost.MainThreadContext());
            return OpenTickets();
        }

        private static async Task<AppSession> OpenTickets()
        {
            var app = await AppSession.Start();
            await app.SignIn();
            // The first screen (visitors) is up with its menu before the user goes on.
            await app.WaitFor(() => Shows(app, "navigation_item_tickets") && Shows(app, "m_filter"));
            Screen.PickMenuItem(app.Host, "navigation_item_tickets");
            await app.WaitFor(() => Shows(app, "Cannot log in to my account") && Shows(app, "m_search"));
            return app;
        }

        private static Task<AppSession> StartOnTicket(string subject)
        {
            System.Threading.SynchronizationContext.SetSynchronizationContext(new AndroidHost.MainThreadContext());
            return OpenTicket(subject);
        }

        private static async Task<AppSession> OpenTicket(string subject)
        {
            var app = await OpenTickets();
            app.Tap(subject);
            // The header's status is written once the screen has set up its views.
            await app.WaitFor(() => app.Host.Top?.GetType().Name == "TicketDetailsActivity" && Shows(app, "Recent Action Date") && Shows(app, "statusName: "));
            return app;
        }

        private static bool Shows(AppSession app, string text) => Screen.Describe(app.Host).Contains(text);

        private static bool Toasted(string text) => Snackbar.Shown.Any(x => x.Text != null && x.Text.Contains(text));

        private static Model.ServiceObjects.Tickets.TicketDetails Ticket(AppSession app, long id)
        {
            lock (app.Server.Store.Sync)
            {
                return app.Server.Store.Tickets.FirstOrDefault(x => x.Id == id);
            }
        }

        [Fact]
        public async Task SearchStartsAtThreeCharacters()
        {
            await using var app = await StartOnTickets();
            Screen.PickMenuItem(app.Host, "m_search");
            app.Type("search_src_text", "Fea");
            // Two characters at once after it: no search of their own, "Fea" is searched.
            app.Type("search_src_text", "In");
            await app.WaitFor(() => Shows(app, "Feature request: dark mode") && !Shows(app, "Invoice shows wrong amount") && !Shows(app, "Cannot log in"));

            app.Type("search_src_text", "Invoice");
            await app.WaitFor(() => Shows(app, "Invoice shows wrong amount") && !Shows(app, "Feature request") && !Shows(app, "Cannot log in"));
        }

        [Fact]
        public async Task DetailsShowTheTicketWithItsTagsAndComments()
        {
            await using var app = await StartOnTicket("Invoice shows wrong amount");
            await app.WaitFor(() => Shows(app, "Pricing") && Shows(app, "Checking with accounting.") && Shows(app, "Working - Olivia Operator"));
        }

        [Fact]
        public async Task AcceptAssignsTheTicketToTheOperator()
        {
            await using var app = await StartOnTicket("Cannot log in to my account");
            app.Tap("Accept");
            await app.WaitFor(() => Ticket(app, 1).AssignedToId == 1 && !Shows(app, "Accept"));
        }

        [Fact]
        public async Task AssignThroughThePickerSetsTheChosenOperator()
        {
            await using var app = await StartOnTicket("Cannot log in to my account");
            app.Tap("Assign");
            await app.WaitFor(() => Shows(app, "Support"));
            app.Tap("Support");
            await app.WaitFor(() => Shows(app, "Sam Support"));
            app.Tap("Sam Support");
            await app.WaitFor(() => Ticket(app, 1).AssignedToId == 2);
        }

        [Fact]
        public async Task ResolveWithANoteClosesTheTicketAndTheDetails()
        {
            await using var app = await StartOnTicket("Invoice shows wrong amount");
            app.Tap("resolveTicketButton");
            await app.WaitFor(() => Shows(app, "noteField"));
            app.Type("noteField", "Refund sent.");
            app.Tap("positiveButton");
            await app.WaitFor(() => Ticket(app, 2).TicketStatus == Model.ServiceObjects.Tickets.TicketStatus.Closed);
            await app.WaitFor(() => app.Host.Top?.GetType().Name == "MainActivity");
            Assert.Equal("Refund sent.", Ticket(app, 2).Comments.Last().Text);
        }

        [Fact]
        public async Task DeleteAsksFirstThenRemovesTheTicketFromServerAndList()
        {
            await using var app = await StartOnTicket("Invoice shows wrong amount");
            Screen.PickMenuItem(app.Host, "deleteActionItem");
            await app.WaitFor(() => Android.App.Dialog.Showing.Any());
            Screen.PressDialog("negative");
            await app.WaitFor(() => !Android.App.Dialog.Showing.Any());
            Assert.NotNull(Ticket(app, 2));
            Assert.Equal("TicketDetailsActivity", app.Host.Top.GetType().Name);

            Screen.PickMenuItem(app.Host, "deleteActionItem");
            await app.WaitFor(() => Android.App.Dialog.Showing.Any());
            Screen.PressDialog("positive");
            await app.WaitFor(() => Ticket(app, 2) == null && app.Host.Top?.GetType().Name == "MainActivity");
            await app.WaitFor(() => !Shows(app, "Invoice shows wrong amount"));
        }

        [Fact]
        public async Task AddNoteAddsACommentAndAnEmptyNoteCannotBeSent()
        {
            await using var app = await StartOnTicket("Cannot log in to my account");
            app.Tap("Add note");
            await app.WaitFor(() => Shows(app, "noteField"));
            app.Type("noteField", "   ");
            Assert.False(app.Find("positiveButton").Enabled);
            app.Type("noteField", "Called the customer.");
            app.Tap("positiveButton");
            await app.WaitFor(() => Ticket(app, 1).Comments.Any(x => x.Text == "Called the customer.") && Shows(app, "Called the customer."));
        }

        [Fact]
        public async Task TagsAreAddedRemovedResetAndSaved()
        {
            await using var app = await StartOnTicket("Invoice shows wrong amount");
            app.Tap("addTagChip");
            await app.WaitFor(() => app.Host.Top?.GetType().Name == "TicketTagsActivity" && Shows(app, "VIP"));
            app.Tap("VIP");
            await app.WaitFor(() => app.Host.Top?.GetType().Name == "TicketDetailsActivity" && Shows(app, "VIP"));

            Screen.PickMenuItem(app.Host, "resetChangesActionItem");
            await app.WaitFor(() => !Shows(app, "VIP"));

            ((Chip)app.Find("Pricing")).PerformCloseIconClick();
            await app.WaitFor(() => !Shows(app, "Pricing"));
            app.Tap("addTagChip");
            await app.WaitFor(() => app.Host.Top?.GetType().Name == "TicketTagsActivity" && Shows(app, "VIP"));
            app.Tap("VIP");
            await app.WaitFor(() => app.Host.Top?.GetType().Name == "TicketDetailsActivity" && Shows(app, "VIP"));
            app.Tap("saveChangesButton");
            await app.WaitFor(() => Ticket(app, 2).Tags.SequenceEqual(new[] { "11" }));
        }

        [Fact]
        public async Task AddToKnowledgeBaseMakesAnArticle()
        {
            await using var app = await StartOnTicket("Invoice shows wrong amount");
            app.Tap("Add to knowledge base");
            await app.WaitFor(() => Ticket(app, 2).IsAddedToKnowledge);
            lock (app.Server.Store.Sync)
            {
                Assert.Contains(app.Server.Store.Articles, x => x.Title == "Invoice shows wrong amount");
            }
        }

        [Fact]
        public async Task WatchersOpenTheWatcherScreen()
        {
            await using var app = await StartOnTicket("Invoice shows wrong amount");
            app.Tap("Watch ticket");
            await app.WaitFor(() => app.Host.Top?.GetType().Name == "TicketWatcherActivity");
        }
        [Fact]
        public async Task CreateTicketFromTheFormWithAnAssigneeAndAPictureFromTheLibrary()
        {
            await using var app = await StartOnTickets();
            app.Tap("btn_add_new");
            await app.WaitFor(() => app.Host.Top?.GetType().Name == "AddTicketActivity" && Shows(app, "fieldText"));
            app.Type("fieldText#1", "Jane Roe");
            app.Type("fieldText#2", "jane.roe@example.test");
            app.Type("fieldText#3", "Printer on fire");
            app.Type("fieldText#4", "It smokes when printing.");
            MvvmCross.Platforms.Android.Views.MvxPictureChooserTask.NextPictures.Enqueue(new System.IO.MemoryStream(new byte[] { 1, 2, 3 }));
            app.Tap("valueLayout");
            Screen.PickMenuItem(app.Host, "choose_from_library");
            await app.WaitFor(() => Shows(app, ".png"));
            app.Tap("Assigned Operator");
            await app.WaitFor(() => Shows(app, "textViewDepartmentName: Support"));
            app.Tap("Support");
            await app.WaitFor(() => Shows(app, "Sam Support"));
            app.Tap("Sam Support");
            await app.WaitFor(() => Shows(app, "Sam Support") && !Shows(app, "textViewDepartmentName"));
            app.Tap("saveChangesButton");

            await app.WaitFor(() => Android.App.Dialog.Showing.Any());
            Screen.PressDialog("positive");
            await app.WaitFor(() => app.Host.Top?.GetType().Name == "MainActivity" && Shows(app, "Printer on fire"));
            lock (app.Server.Store.Sync)
            {
                var ticket = app.Server.Store.Tickets.Single(x => x.Subject == "Printer on fire");
                Assert.Equal(2, ticket.AssignedToId);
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
            var picture = System.IO.Path.Combine(app.DataDirectory, "photo.png");
            System.IO.File.WriteAllBytes(picture, new byte[] { 1, 2, 3 });
            MvvmCross.Platforms.Android.Views.MvxPictureChooserTask.NextPictures.Enqueue(System.IO.File.OpenRead(picture));
            Android.Content.ContentResolver.Photos.Enqueue(picture);
            app.Tap("btn_add_new");
            await app.WaitFor(() => app.Host.Top?.GetType().Name == "AddTicketActivity" && Shows(app, "valueLayout"));
            app.Tap("valueLayout");
            Screen.PickMenuItem(app.Host, source);
            await app.WaitFor(() => Shows(app, ".png"));
        }
    }
}

namespace WELVIZO.Tests
{
    public class ScratchTests
    {
        [Fact]
        public async Task Debug()
        {
            await using var app = await TicketTests.StartApp();
            await app.SignIn();
            await app.WaitFor(() => Screen.Describe(app.Host).Contains("navigation_item_tickets") && Screen.Describe(app.Host).Contains("m_filter"));
            Screen.PickMenuItem(app.Host, "navigation_item_tickets");
            await app.WaitFor(() => Screen.Describe(app.Host).Contains("m_search") && Screen.Describe(app.Host).Contains("Cannot log in"));
            app.Tap("Cannot log in to my account");
            await app.WaitFor(() => app.Host.Top?.GetType().Name == "TicketDetailsActivity" && Screen.Describe(app.Host).Contains("statusName: "));
            app.Tap("Assign");
            await app.WaitFor(() => Screen.Describe(app.Host).Contains("Support"));
            app.Tap("Support");
            await Task.Delay(1500);
            var rv = (Android.Support.V7.Widget.RecyclerView)app.Find("advancedRecyclerView");
            foreach (var h in rv.ViewHolders)
            {
                var dc = (h as MvvmCross.Droid.Support.V7.RecyclerView.IMvxRecyclerViewHolder)?.DataContext;
            }
        }
    }
}
