/*
 * UI tests that drive the app through an AppSession against the in-process server, signing in and
 * then reaching the agents section, operator chat or the operator picker. Each test starts its own
 * session with await using, so app and server are torn down when it ends. Screen state is read
 * through Screen.Describe, whose text Shows searches; it holds view id names as well as shown
 * text, which checks such as the one for operatorChatSend rely on. Changes made straight on the
 * server's Store, such as messages pushed through Store.Chat or online flags set, play the part of
 * another operator. Every step waits on app.WaitFor before it checks or goes on.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json.Linq;
using WELVIZO.Example;
using WELVIZO.StubServer.Data;
using Xunit;

namespace WELVIZO.Tests
{
    /// <summary>
    /// Agents and departments, operator chat and the operator picker, as a signed-in operator
    /// reaches them.
    /// </summary>
    public class AgentTests
    {
        [Fact]
        public async Task ADepartmentListsItsOtherAgentsAndTheSearchNarrowsThem()
        {
            await using var app = await AppSession.Start();
            await OpenDepartment(await app.SignIn(), "Support");

            // The department's other agent must be listed.
            await app.WaitFor(() => Shows(app, "Sam Support"));
            // The signed-in operator is left out of their own department's list.
            Assert.False(Shows(app, "Olivia Operator"));

            // A query that matches nobody empties the list.
            await Search(app, "zzz");
            await app.WaitFor(() => !Shows(app, "Sam Support"));
            // 'sa' brings the agent back, so a new query filters the full list again, not what the
            // last query left.
            await Search(app, "sa");
            await app.WaitFor(() => Shows(app, "Sam Support"));
        }

        [Fact]
        public async Task WithTheDepartmentOnlyPermissionOnlyTheOperatorsOwnDepartmentsShow()
        {
            await using var app = await AppSession.Start();
            // This operator holds the department-only permission, so only the Sales department
            // they belong to is listed.
            await Section(await app.SignIn("alex", "secret3"), "navigation_item_agents");

            await app.WaitFor(() => Shows(app, "Sales"));
            Assert.False(Shows(app, "Support"));
        }

        [Theory]
        [InlineData("positive", false)]
        [InlineData("negative", true)]
        public async Task HoldingAnAgentAsksAndLogsThemOutOnlyWhenConfirmed(string answer, bool staysOnline)
        {
            await using var app = await AppSession.Start();
            await OpenDepartment(await app.SignIn(), "Support");
            await app.WaitFor(() => Shows(app, "Sam Support"));

            Screen.Tap(app.Find("Sam Support"), true);
            await app.WaitFor(() => Dialog.Showing.Any());
            // 'positive' confirms logging the agent out, so they end offline; 'negative' cancels
            // and they stay online.
            Screen.PressDialog(answer);

            // The screen and operator 2's stored flag must both agree with the answer.
            await app.WaitFor(() => Shows(app, "Online") == staysOnline);
            Assert.Equal(staysOnline, app.Server.Store.FindOperator("2").Agent.IsOnline);
        }

        [Fact]
        public async Task AnOperatorWithoutThePermissionCannotLogAnotherOut()
        {
            await using var app = await AppSession.Start();
            // Operator 1 is set online first, so that a refused logout shows as the flag staying
            // true.
            app.Server.Store.FindOperator("1").Agent.IsOnline = true;
            // Operator 2 signs in, who lacks the permission to log others off.
            await OpenDepartment(await app.SignIn("sam", "secret2"), "Support");
            await app.WaitFor(() => Shows(app, "Olivia Operator"));

            Screen.Tap(app.Find("Olivia Operator"), true);
            await app.WaitFor(() => Dialog.Showing.Any());
            Screen.PressDialog("positive");

            // The server's refusal is shown as this message.
            await app.WaitFor(() => Shows(app, "You may not log other operators off."));
            // The other operator must still be online.
            Assert.True(app.Server.Store.FindOperator("1").Agent.IsOnline);
        }

        [Fact]
        public async Task OperatorChatShowsTheHistorySendsAndReceives()
        {
            await using var app = await AppSession.Start();
            await OpenChatWithSam(await app.SignIn());
            // The seeded history shows as soon as the chat opens.
            await app.WaitFor(() => Shows(app, "Hi Olivia, could you take the pricing chat?"));

            await Send(app, "Hello Sam");
            // The sent text must be stored as a message from operator 1 to operator 2.
            Assert.Contains(app.Server.Store.OperatorMessages, x => x.From == "1" && x.To == "2" && x.Message == "Hello Sam");

            // A message pushed from the server side, as if operator 2 wrote it, must appear
            // without any action in the app.
            app.Server.Store.Chat.SendToOperator("2", "1", new JObject { ["message"] = "Thanks!" });
            await app.WaitFor(() => Shows(app, "Thanks!"));
        }

        [Fact]
        public async Task ReadReceiptsMarkTheMessagesBothWays()
        {
            await using var app = await AppSession.Start();
            await OpenChatWithSam(await app.SignIn());

            // Sam's unread message is read by being shown.
            await app.WaitFor(() => app.Server.Store.OperatorMessages.Single(x => x.Id == 95).Read);

            await Send(app, "Are you there?");
            // A message of our own stays unmarked until the other side has read it.
            Assert.False(MarkedRead(app, "Are you there?"));

            var sent = app.Server.Store.OperatorMessages.Single(x => x.Message == "Are you there?");
            // Marking it read on the server as operator 2 must reach the open chat and show the
            // Read label.
            app.Server.Store.Chat.MarkRead(sent.Id.ToString(), app.Server.Store.FindOperator("2"));
            await app.WaitFor(() => MarkedRead(app, "Are you there?"));
        }

        [Fact]
        public async Task OlderMessagesComeOnRequestUntilThereAreNoMore()
        {
            await using var app = await AppSession.Start();
            var store = app.Server.Store;
            // 25 older messages from operator 2 to 1, each already read and one minute after the
            // last, are added before signing in.
            for (var i = 1; i <= 25; i++)
            {
                store.OperatorMessages.Add(new OperatorMessage { Id = 100 + i, From = "2", To = "1", Message = "Old " + i, CreatedTime = new DateTime(2026, 12, 15, 10, i, 0, DateTimeKind.Utc), Read = true });
            }

            await OpenChatWithSam(await app.SignIn());
            // The chat opens with only the most recent part of the history, so the early ones are
            // not shown yet.
            Assert.False(Shows(app, "Old 5"));

            app.Tap("operatorChatOlderMessages");
            // After one tap the older messages and the seeded one are all shown.
            await app.WaitFor(() => Shows(app, "Old 5") && Shows(app, "Hi Olivia, could you take the pricing chat?"));
            // The 'Older messages' control goes away once the server has nothing older to give.
            await app.WaitFor(() => !Shows(app, "Older messages"));
        }

        [Fact]
        public async Task AFilePickedFromTheFileMenuIsSentToTheOtherOperator()
        {
            await using var app = await AppSession.Start();
            await OpenChatWithSam(await app.SignIn());

            // Queues the file the file picker returns next, before the file menu is opened.
            Plugin.FilePicker.FilePickerImplementation.NextPicks.Enqueue(new Plugin.FilePicker.Abstractions.FileData("notes.txt", System.Text.Encoding.UTF8.GetBytes("hello")));
            app.Tap("operatorChatFile");
            await app.WaitFor(() => Dialog.Showing.Any());
            Screen.PressDialog("Send file");

            await app.WaitFor(() => Shows(app, "notes.txt"));
            // The stored message only has to contain the file name.
            Assert.Contains(app.Server.Store.OperatorMessages, x => x.From == "1" && x.To == "2" && x.Message.Contains("notes.txt"));
        }

        // The first line of a conversation never written in is the phone's own; its read mark and
        // a file request are no faults.
        [Fact]
        public async Task ANewConversationTakesMessagesAndAFileRequestWithoutAnError()
        {
            await using var app = await AppSession.Start();
            await OpenDepartment(await app.SignIn(), "Sales");
            await app.WaitFor(() => Shows(app, "Alex Agent"));
            // Snackbars shown before this point are counted, so only ones raised by this test are
            // checked at the end.
            var shown = Android.Support.Design.Widget.Snackbar.Shown.Count;
            app.Tap("Alex Agent");
            // A conversation with no history shows this prompt instead of messages.
            await app.WaitFor(() => Shows(app, "Send a message to start conversation with Alex Agent."));
            await Send(app, "Hello Alex");
            app.Tap("operatorChatFile");
            await app.WaitFor(() => Dialog.Showing.Any());
            Screen.PressDialog("Request file");
            await app.WaitFor(() => Shows(app, "File request sent"));
            await Send(app, "Still there?");

            // No error snackbar was raised by sending, by the file request or by the read mark.
            Assert.Empty(Android.Support.Design.Widget.Snackbar.Shown.Skip(shown));
            // The raw '/file_request' text must never appear in the conversation.
            Assert.False(Shows(app, "/file_request"));
        }

        [Fact]
        public async Task OperatorChatPausesInTheBackgroundAndCatchesUpWhenBack()
        {
            await using var app = await AppSession.Start();
            await OpenChatWithSam(await app.SignIn());

            app.Host.MoveToBackground();
            // The message arrives while the app is in the background.
            app.Server.Store.Chat.SendToOperator("2", "1", new JObject { ["message"] = "While you were away" });
            app.Host.MoveToForeground();

            // Coming back must catch it up, without any error dialog.
            await app.WaitFor(() => Shows(app, "While you were away"));
            Assert.False(Dialog.Showing.Any());
            // The live feed must also go on after the return.
            app.Server.Store.Chat.SendToOperator("2", "1", new JObject { ["message"] = "Welcome back" });
            await app.WaitFor(() => Shows(app, "Welcome back"));
        }

        [Fact]
        public async Task ThePickerAssignsTheOperatorPickedInADepartment()
        {
            await using var app = await AppSession.Start();
            await OpenTicketPicker(await app.SignIn());

            app.Tap("textViewDepartmentName");
            await app.WaitFor(() => Shows(app, "Alex Agent"));
            app.Tap("Alex Agent");

            // Ticket 2, the one opened, must be assigned to operator 3, the agent picked.
            await app.WaitFor(() => app.Server.Store.FindTicket("2").AssignedToId == 3);
            // The picker closes once the assignment is done.
            await app.WaitFor(() => !Shows(app, "pickOperatorClose"));
        }

        [Fact]
        public async Task ClosingThePickerCancelsTheWaitingAssignment()
        {
            await using var app = await AppSession.Start();
            await OpenTicketPicker(await app.SignIn());
            // While the picker waits for a choice, a layer covers the screen.
            Assert.True(IsBlocked(app));

            app.Tap("pickOperatorClose");

            // Closing the picker removes both the picker and the covering layer.
            await app.WaitFor(() => !Shows(app, "pickOperatorClose") && !IsBlocked(app));
            // The ticket was not assigned to the agent who could have been picked.
            Assert.NotEqual(3, app.Server.Store.FindTicket("2").AssignedToId);
        }

        [Fact]
        public async Task TransferringAChatPicksAmongTheOnlineOperatorsOnly()
        {
            await using var app = await AppSession.Start();
            await app.SignIn();
            await app.WaitFor(() => Shows(app, "Maria Garcia"));
            app.Tap("Maria Garcia");
            await app.WaitFor(() => Shows(app, "ChatAcceptChat"));
            app.Tap("ChatAcceptChat");
            // A visitor's chat is accepted first, so that it can be transferred.
            await app.WaitFor(() => Shows(app, "Chat accepted."));
            // The signed-in operator goes offline on the server after accepting.
            app.Server.Store.FindOperator("1").Agent.IsOnline = false;

            // The same button, tapped again after accepting, opens the transfer picker.
            app.Tap("ChatAcceptChat");
            await app.WaitFor(() => Shows(app, "textViewDepartmentName"));
            // The second department entry is picked, which is Support here, as the agent that
            // follows belongs to it.
            app.Tap("textViewDepartmentName#2");

            await app.WaitFor(() => Shows(app, "Sam Support"));
            // The picker takes who is online from the server at that moment, so the operator now
            // offline is not offered.
            Assert.False(Shows(app, "Olivia Operator"));
        }

        /// <summary>
        /// A plain substring test on the whole dump, so a text also matches as part of a longer
        /// line.
        /// </summary>
        private static bool Shows(AppSession app, string text) => Screen.Describe(app.Host).Contains(text);

        /// <summary>
        /// Goes to a section of the main screen once its first one (the visitors) has come up.
        /// </summary>
        private static async Task Section(AppSession app, string item)
        {
            // Title, first visitor and the item's id must all be in the dump, so the menu exists
            // before the item is picked.
            await app.WaitFor(() => Shows(app, "toolbar_title: Visitor Activity") && Shows(app, "Maria Garcia") && Shows(app, item));
            Screen.PickMenuItem(app.Host, item);
        }

        private static async Task Send(AppSession app, string message)
        {
            app.Type("operatorChatMessage", message);
            app.Tap("operatorChatSend");
            // Waits until the input is cleared and the message is on screen, so a test's next step
            // starts only after that.
            await app.WaitFor(() => ((TextView)app.Find("operatorChatMessage")).Text == string.Empty && Shows(app, message));
        }

        private static async Task Search(AppSession app, string text)
        {
            // The search view can already be open (search_src_text shown) or still closed (only
            // search_button shown).
            await app.WaitFor(() => Shows(app, "search_button") || Shows(app, "search_src_text"));
            if (Shows(app, "search_button"))
            {
                // The button is tapped only while the search view is closed, so a second search
                // types into the open field.
                app.Tap("search_button");
            }

            app.Type("search_src_text", text);
        }

        private static async Task OpenDepartment(AppSession app, string department)
        {
            await Section(app, "navigation_item_agents");
            // The 'ListItemTextView: ' prefix makes sure the department appears as a list row, not
            // only somewhere else on screen.
            await app.WaitFor(() => Shows(app, "ListItemTextView: " + department));
            app.Tap(department);
            // Top can be null while activities change, hence the null-conditional; the wait ends
            // on the department's agent screen.
            await app.WaitFor(() => app.Host.Top?.GetType().Name == "AgentsForDepartmentActivity");
        }

        private static async Task OpenChatWithSam(AppSession app)
        {
            await OpenDepartment(app, "Support");
            await app.WaitFor(() => Shows(app, "Sam Support"));
            app.Tap("Sam Support");
            // The send button showing means the chat screen is up.
            await app.WaitFor(() => Shows(app, "operatorChatSend"));
        }

        private static async Task OpenTicketPicker(AppSession app)
        {
            await Section(app, "navigation_item_tickets");
            await app.WaitFor(() => Shows(app, "Invoice shows wrong amount"));
            app.Tap("Invoice shows wrong amount");
            // The ticket's details must be on top and show Assign before it is tapped.
            await app.WaitFor(() => app.Host.Top?.GetType().Name == "TicketDetailsActivity" && Shows(app, "Assign"));
            app.Tap("Assign");
            // The picker is open once a department name shows.
            await app.WaitFor(() => Shows(app, "textViewDepartmentName"));
        }

        /// <summary>
        /// Whether the message's row says it has been read.
        /// </summary>
        private static bool MarkedRead(AppSession app, string message)
        {
            // The Read label is a TextView in the same row as the message, so the row is the
            // parent of the message's view.
            var row = (ViewGroup)app.Find(message).Parent;
            // A Read label that exists but is not visible does not count.
            return row.Children.OfType<TextView>().Any(x => x.Text == "Read" && x.Visibility == ViewStates.Visible);
        }

        /// <summary>
        /// Whether a command still running covers the screen, so that nothing can be touched.
        /// </summary>
        private static bool IsBlocked(AppSession app)
        {
            // The covering layer is known as a child of main_content that is an empty, clickable
            // FrameLayout without an id.
            return ((ViewGroup)app.Find("main_content")).Children.Any(x => x is FrameLayout layer && layer.Clickable && layer.Id == View.NoId && layer.ChildCount == 0);
        }
    }
}
