/*
 * End-to-end tests that drive the chat screen through an AppSession against the stub server's
 * in-memory store, then check both the screen description and what the store recorded. Every test
 * starts with OpenChat, which signs in, opens a visitor and waits until the ChatActivity's view
 * model has settled. Tests change the store either before opening, to set up a case, or
 * afterwards, to act as the visitor or as another operator. Menu and Shows are the helpers for
 * dialogs and screen text.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Support.Design.Widget;
using Android.Widget;
using Com.Wooplr.Spotlight.Utils;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using WELVIZO.Droid.Activities;
using WELVIZO.Example;
using WELVIZO.Model;
using WELVIZO.Model.ServiceObjects.People;
using WELVIZO.Services.Chat;
using WELVIZO.StubServer.Data;
using WELVIZO.ViewModels.Chat;
using Xunit;

namespace WELVIZO.Tests
{
    /// <summary>
    /// The visitor chat: Maria Garcia (101) is in chat 501, which nobody has accepted; Tom Baker
    /// (102) browses without a chat.
    /// </summary>
    public class ChatTests
    {
        /// <summary>
        /// The visitor row may not be listed right after sign-in, so the tap sits inside WaitFor
        /// with a lambda that always returns true. The wait ends with the first tap that completes.
        /// </summary>
        internal static async Task<ChatViewModel> OpenChat(AppSession app, string visitor, string user = "operator", string password = "secret")
        {
            await app.SignIn(user, password);
            await app.WaitFor(() =>
            {
                app.Tap(visitor);
                return true;
            });
            // Ready means loaded exactly when there is an active chat, and not mid-join. For
            // visitor 501 this waits for HasChatLoaded to become true. For visitor 102
            // HasActiveChat is false, so the condition already holds with nothing loaded.
            await app.WaitFor(() => app.Host.Top is ChatActivity chat && chat.ViewModel.HasChatLoaded == chat.ViewModel.HasActiveChat && !chat.ViewModel.IsJoiningToChat);
            return ((ChatActivity)app.Host.Top).ViewModel;
        }

        /// <summary>
        /// The description holds element ids as well as texts, so this also finds ids such as
        /// "ChatAcceptChat" or "chatMore".
        /// </summary>
        internal static bool Shows(AppSession app, string text) => Screen.Describe(app.Host).Contains(text);

        private static string MessageBox(AppSession app) => ((TextView)app.Find("chatMessageBox")).Text;

        /// <summary>
        /// Reads the server-side record that the assertions compare with; the default is the seeded
        /// chat 501.
        /// </summary>
        private static ChatSession Chat(AppSession app, string id = "501") => app.Server.Store.FindChat(id);

        /// <summary>
        /// Dialogs whose Items are null count as no match, so the wait ends only when an alert
        /// dialog lists the wanted item. That item is then pressed by its text.
        /// </summary>
        private static async Task Menu(AppSession app, string button, string item)
        {
            app.Tap(button);
            await app.WaitFor(() => Dialog.Showing.OfType<AlertDialog>().Any(x => x.Items?.Contains(item) == true));
            Screen.PressDialog(item);
        }

        [Fact]
        public async Task OpeningAChatJoinsItAndMessagesGoBothWaysOverTheSocket()
        {
            await using var app = await AppSession.Start();
            await OpenChat(app, "Maria Garcia");
            // The seeded chat history has to be on screen before the live traffic starts.
            await app.WaitFor(() => Shows(app, "Is there a discount for yearly plans?"));

            // Posting through the store stands in for the visitor; the text can only reach the
            // screen through the socket.
            app.Server.Store.Chat.PostVisitorMessage("501", "Hello, anybody there?");
            await app.WaitFor(() => Shows(app, "Hello, anybody there?"));

            app.Type("chatMessageBox", "Yes, I am here.");
            app.Tap("chatSend");
            // An emptied message box shows the send went through. The store then has to hold the
            // message under operator "1", the signed-in user.
            await app.WaitFor(() => Shows(app, "Yes, I am here.") && MessageBox(app) == string.Empty);
            Assert.Contains(Chat(app).Messages, x => x.Message == "Yes, I am here." && x.OperatorId == "1");
        }

        [Fact]
        public async Task AChatWithoutSessionIsJoinedOnceThePollingSeesOne()
        {
            await using var app = await AppSession.Start();
            var chat = await OpenChat(app, "Tom Baker");
            // OpenChat returned with nothing loaded, as its readiness check allows.
            Assert.False(chat.HasActiveChat);

            app.Server.Store.Chat.StartChat("102", "Do you have this in blue?");
            // The chat state is polled every 10 s.
            await app.WaitFor(() => chat.HasActiveChat && Shows(app, "Do you have this in blue?"), 10000 + AppSession.Room);
        }

        [Fact]
        public async Task AJoinTheServerRefusesIsRetriedUntilTheChatIsThere()
        {
            await using var app = await AppSession.Start();
            var store = app.Server.Store;
            // The extra chat 777 is added before sign-in so that the list shows visitor 101 as
            // having it. Every direct edit of the store's lists is done under store.Sync.
            var chat = new ChatSession { Id = "777", VisitorId = "101" };
            lock (store.Sync)
            {
                store.ChatSessions.Add(chat);
                store.FindVisitor("101").ChatSessionId = "777";
            }

            await app.SignIn();
            await app.WaitFor(() => Shows(app, "Maria Garcia"));
            lock (store.Sync)
            {
                // The visitor keeps ChatSessionId 777 while the session itself is gone, so opening
                // the chat tries a join the server refuses.
                store.ChatSessions.Remove(chat);
            }

            await app.WaitFor(() =>
            {
                app.Tap("Maria Garcia");
                return true;
            });
            // Connected, and the channel of the refused join gone.
            var sockets = MvvmCross.Mvx.IoCProvider.Resolve<ChatMessengingService>();
            // Connected with no channel for 777 means the refused join was dropped rather than
            // left half open.
            await app.WaitFor(() => app.Host.Top is ChatActivity && sockets.IsConnectedToTheSocketApi && !sockets.HasChannel("777"));
            lock (store.Sync)
            {
                // Once the session is back, the next join retry can succeed; the visitor message
                // then proves the channel is live.
                store.ChatSessions.Add(chat);
            }

            store.Chat.PostVisitorMessage("777", "Are you there now?");
            // The join is retried after at most 8 s.
            await app.WaitFor(() => Shows(app, "Are you there now?"), 8000 + AppSession.Room);
        }

        [Fact]
        public async Task OlderMessagesAreLoadedOnRequest()
        {
            await using var app = await AppSession.Start();
            // Added to the two seeded messages, this makes 27, more than the first page holds.
            for (var i = 1; i <= 25; i++)
            {
                app.Server.Store.Chat.PostVisitorMessage("501", "Line " + i + ".");
            }

            var chat = await OpenChat(app, "Maria Garcia");
            // The first page ends at the newest lines, so the oldest seeded question is not shown
            // yet and more are reported.
            await app.WaitFor(() => Shows(app, "Line 25.") && chat.HasMoreMessages);
            Assert.False(Shows(app, "Hi, I have a question about your pricing."));

            app.Tap("chatLoadMore");
            await app.WaitFor(() => Shows(app, "Hi, I have a question about your pricing.") && !chat.HasMoreMessages);
            // Messages is a list of groups, so the count sums the groups: 25 added plus 2 seeded
            // gives 27.
            Assert.Equal(27, chat.Messages.Sum(x => x.Messages.Count));
        }

        [Fact]
        public async Task AVisitorWithoutChatIsInvitedAfterTheOperatorAgreesToGoOnline()
        {
            await using var app = await AppSession.Start();
            await OpenChat(app, "Tom Baker");
            // Visitor 102 has no chat, so sending asks first with the "Chat Invitation" dialog.
            app.Type("chatMessageBox", "Can I help you with product 42?");
            app.Tap("chatSend");
            await app.WaitFor(() => Dialog.Showing.OfType<AlertDialog>().Any(x => x.Title == "Chat Invitation"));
            Screen.PressDialog("positive");

            var visitor = app.Server.Store.FindVisitor("102");
            // An empty ChatSessionId means no chat. It changes only after the operator agrees, and
            // the message box clears once the text went out.
            await app.WaitFor(() => visitor.ChatSessionId != "" && MessageBox(app) == string.Empty);
            // Agreeing also set the operator online on the server. The text then appears in the
            // new chat under operator "1".
            Assert.True(app.Server.Store.FindOperator("1").Agent.IsOnline);
            Assert.Contains(Chat(app, visitor.ChatSessionId).Messages, x => x.Message == "Can I help you with product 42?" && x.OperatorId == "1");
            Assert.True(Shows(app, "Can I help you with product 42?"));
        }

        [Fact]
        public async Task AcceptingAssignsTheChatToTheOperator()
        {
            await using var app = await AppSession.Start();
            var chat = await OpenChat(app, "Maria Garcia");
            // A fresh chat with no operator waits to be accepted.
            Assert.Equal(OperatorChatState.AwaitingAccept, chat.OperatorChatState);

            app.Tap("ChatAcceptChat");
            await app.WaitFor(() => chat.OperatorChatState == OperatorChatState.AssignedCurrentOperator);
            Assert.Equal("1", Chat(app).OperatorId);
        }

        [Fact]
        public async Task TransferHandsTheChatToAnOnlineOperatorPicked()
        {
            await using var app = await AppSession.Start();
            var chat = await OpenChat(app, "Maria Garcia");
            // The chat is accepted first, and the transfer starts only once it is assigned.
            app.Tap("ChatAcceptChat");
            await app.WaitFor(() => chat.OperatorChatState == OperatorChatState.AssignedCurrentOperator);
            await Menu(app, "chatMore", "Transfer");
            await app.WaitFor(() =>
            {
                // A department row is tapped first and then an operator row in it, each retried
                // until it is on screen.
                app.Tap("Support");
                return true;
            });
            await app.WaitFor(() =>
            {
                app.Tap("Sam Support");
                return true;
            });

            // After a transfer the screen returns to MainActivity and the store names operator
            // "2".
            await app.WaitFor(() => app.Host.Top is MainActivity && Chat(app).OperatorId == "2");
        }

        [Fact]
        public async Task EndingNowClosesTheChatAndEndingIn30SecondsPlansIt()
        {
            await using var app = await AppSession.Start();
            await OpenChat(app, "Maria Garcia");
            app.Tap("chat_details_timer");
            // The timer plans an end in about 30 s. Checking for more than 20 s ahead leaves
            // margin for the time the wait takes, and the chat must still be open.
            await app.WaitFor(() => Chat(app).EndsAt > DateTime.UtcNow.AddSeconds(20));
            Assert.False(Chat(app).IsClosed);

            // Ending from the menu closes at once and leaves the chat screen.
            await Menu(app, "chatMore", "End chat");
            await app.WaitFor(() => Chat(app).IsClosed && app.Host.Top is MainActivity);
        }

        [Fact]
        public async Task ATranscriptIsEmailedToTheAddressGiven()
        {
            await using var app = await AppSession.Start();
            await OpenChat(app, "Maria Garcia");
            await Menu(app, "chatMore", "E-mail transcript");
            // The dialog opens filled with the operator's own address.
            await app.WaitFor(() => ((TextView)app.Find("editText")).Text == "operator@welvizo.test");
            app.Type("editText", "not-an-address");
            app.Tap("buttonPositive");
            // A malformed address is rejected with a snackbar and nothing is sent.
            await app.WaitFor(() => Snackbar.Shown.Any(x => x.Text == "A valid e-mail address is needed."));

            await Menu(app, "chatMore", "E-mail transcript");
            await app.WaitFor(() => Dialog.Showing.Any());
            app.Type("editText", "boss@example.test");
            // Snackbar.Shown keeps every snackbar of the run. Only those after this count are
            // searched, so an earlier success message cannot match.
            var shown = Snackbar.Shown.Count;
            app.Tap("buttonPositive");
            // The store must list the address among the chat's transcripts, and a new confirmation
            // snackbar must appear.
            await app.WaitFor(() => Chat(app).Transcripts.Contains("boss@example.test") && Snackbar.Shown.Skip(shown).Any(x => x.Text == "We have just sent you chat transcription."));
        }

        [Fact]
        public async Task TranslationSetsTheLanguagesMessagesGoTranslatedAndResetClearsThem()
        {
            await using var app = await AppSession.Start();
            var chat = await OpenChat(app, "Maria Garcia");
            await Menu(app, "chatTranslate", "Select translation");
            await app.WaitFor(() =>
            {
                // The language picker opens as a dialog, in which a language is then pressed by
                // name.
                app.Tap("translateOperatorLanguage");
                return true;
            });
            Screen.PressDialog("German");
            app.Tap("Translate");
            // The customer language comes out as "en" without being picked, and the operator
            // language is the one chosen.
            await app.WaitFor(() => Chat(app).CustomerLanguage == "en" && Chat(app).OperatorLanguage == "de" && chat.IsTranslationEnabled);

            app.Type("chatMessageBox", "Ja, es gibt einen Rabatt.");
            app.Tap("chatSend");
            // The store keeps the text as the operator typed it.
            await app.WaitFor(() => Chat(app).Messages.Any(x => x.Message == "Ja, es gibt einen Rabatt."));

            await Menu(app, "chatTranslate", "Reset translation");
            // Reset empties both languages and turns translation off in the view model.
            await app.WaitFor(() => Chat(app).CustomerLanguage == "" && Chat(app).OperatorLanguage == "" && !chat.IsTranslationEnabled);
        }

        [Fact]
        public async Task ANoteAddedFromTheChatGoesToTheVisitor()
        {
            await using var app = await AppSession.Start();
            await OpenChat(app, "Maria Garcia");
            await Menu(app, "chatMore", "Add note");
            await app.WaitFor(() =>
            {
                app.Type("editText", "Prefers yearly billing");
                return true;
            });
            app.Tap("buttonPositive");

            // The note lands on the visitor's record, not on the chat, and the dialog closes.
            await app.WaitFor(() => app.Server.Store.FindVisitor("101").Notes.Any(x => x.Note == "Prefers yearly billing") && Dialog.Showing.Count == 0);
        }

        [Fact]
        public async Task AFileAPhotoAndAFileRequestGoIntoTheChat()
        {
            await using var app = await AppSession.Start();
            await OpenChat(app, "Maria Garcia");
            // NextPicks queues the file that the picker returns next, so no picker UI is involved.
            FilePickerImplementation.NextPicks.Enqueue(new FileData("pricelist.txt", new byte[] { 1, 2, 3 }));
            await Menu(app, "chatFile", "Send file");
            await app.WaitFor(() => Shows(app, "pricelist.txt"));

            // The photo chooser takes its picture from NextPictures the same way.
            MvvmCross.Platforms.Android.Views.MvxPictureChooserTask.NextPictures.Enqueue(new System.IO.MemoryStream(new byte[] { 4, 5, 6 }));
            await Menu(app, "chatFile", "Send photo");
            // Both the file and the photo are stored as messages starting with a link tag, so two
            // are expected.
            await app.WaitFor(() => Chat(app).Messages.Count(x => x.Message.StartsWith("<a href=")) == 2);

            await Menu(app, "chatFile", "Request file");
            await app.WaitFor(() => Shows(app, "File request sent"));
            // The file's link message carries its name as the link text.
            Assert.Contains(Chat(app).Messages, x => x.Message.Contains(">pricelist.txt</a>"));
        }

        [Fact]
        public async Task ACannedResponsePickedFromItsSetGoesIntoTheMessageBox()
        {
            await using var app = await AppSession.Start();
            await OpenChat(app, "Maria Garcia");
            await Menu(app, "chatCanned", "Canned response");
            // The set, the subset and the response are tapped in turn, each retried until its row
            // is shown.
            foreach (var row in new[] { "Sales", "Discounts", "Yearly plans come with two months free." })
            {
                await app.WaitFor(() =>
                {
                    app.Tap(row);
                    return true;
                });
            }

            // The response is placed in the message box, not sent, and the screen returns to the
            // chat.
            await app.WaitFor(() => app.Host.Top is ChatActivity && MessageBox(app) == "Yearly plans come with two months free.");
        }

        [Fact]
        public async Task AKnowledgeBaseLinkSharedGoesIntoTheMessageBox()
        {
            await using var app = await AppSession.Start();
            await OpenChat(app, "Maria Garcia");
            await Menu(app, "chatCanned", "Share knowledge base article");
            foreach (var row in new[] { "Refund policy", "Share article" })
            {
                await app.WaitFor(() =>
                {
                    app.Tap(row);
                    return true;
                });
            }

            // The box must hold exactly the article's link from the store.
            await app.WaitFor(() => app.Host.Top is ChatActivity && MessageBox(app) == app.Server.Store.Articles.Single(x => x.Title == "Refund policy").Link);
        }

        [Fact]
        public async Task TheChatTutorialIsShownOnce()
        {
            await using var app = await AppSession.Start();
            // SpotlightSequence.Shown collects across the run, so only entries after this count
            // belong to this test.
            var before = SpotlightSequence.Shown.Count;
            await OpenChat(app, "Maria Garcia");
            // Both tutorial flows are matched by name prefix.
            await app.WaitFor(() => SpotlightSequence.Shown.Skip(before).Any(x => x.StartsWith("ChatAcceptFlow")) && SpotlightSequence.Shown.Skip(before).Any(x => x.StartsWith("ChatInfoFlow")));

            app.Host.Back();
            before = SpotlightSequence.Shown.Count;
            await app.WaitFor(() =>
            {
                app.Tap("Maria Garcia");
                return true;
            });
            // Reopening waits for the load only, and no spotlight entry may be added.
            await app.WaitFor(() => app.Host.Top is ChatActivity chat && chat.ViewModel.HasChatLoaded);
            Assert.Equal(before, SpotlightSequence.Shown.Count);
        }

        [Fact]
        public async Task TheChatDropsItsSocketInTheBackgroundAndRejoinsInFront()
        {
            await using var app = await AppSession.Start();
            await OpenChat(app, "Maria Garcia");
            var sockets = MvvmCross.Mvx.IoCProvider.Resolve<ChatMessengingService>();
            // After OpenChat the socket is already connected.
            Assert.True(sockets.IsConnectedToTheSocketApi);

            app.Host.MoveToBackground();
            // In the background the socket closes and every channel goes, so this message cannot
            // arrive live.
            await app.WaitFor(() => !sockets.IsConnectedToTheSocketApi && !sockets.HasAnyChannel);
            app.Server.Store.Chat.PostVisitorMessage("501", "Written while you were away.");

            app.Host.MoveToForeground();
            // Coming back rejoins channel 501. The message written meanwhile must show, which the
            // socket alone could not deliver.
            await app.WaitFor(() => sockets.HasChannel("501") && Shows(app, "Written while you were away."));
        }

        [Fact]
        public async Task MessagesAreGroupedByMinuteAndDay()
        {
            await using var app = await AppSession.Start();
            // The seeded messages are cleared so that only the four below are grouped.
            Chat(app).Messages.Clear();
            // Message 1 is late on one day. Messages 2 and 3 fall on the next day within the same
            // minute, and message 4 comes four minutes later.
            foreach (var (id, time) in new[] { (1, "2026-12-13T23:59:10Z"), (2, "2026-12-14T09:01:00Z"), (3, "2026-12-14T09:01:30Z"), (4, "2026-12-14T09:05:10Z") })
            {
                Chat(app).Messages.Add(new ChatMessage { Id = id, FromName = "Maria Garcia", Message = "Text " + id, CreatedTime = DateTime.Parse(time).ToUniversalTime() });
            }

            var chat = await OpenChat(app, "Maria Garcia");
            // Four messages make three groups, which is the sign the grouping ran.
            await app.WaitFor(() => chat.Messages?.Count == 3);

            var groups = chat.Messages.ToList();
            // Messages 2 and 3 share a group (sizes 1, 2, 1), and that group's time is on their
            // whole minute.
            Assert.Equal(new[] { 1, 2, 1 }, groups.Select(x => x.Messages.Count));
            Assert.Equal(new[] { "Text 2", "Text 3" }, groups[1].Messages.Select(x => x.MessageContent.TextContent));
            Assert.Equal(new DateTime(2026, 12, 14, 9, 1, 0), groups[1].MessagesForDate);
            // The first two groups each start a new day; the third is on the same day as the
            // second. Only the first group in the list is flagged as the last group.
            Assert.Equal(new[] { true, true, false }, groups.Select(x => x.IsDaySection()));
            Assert.Equal(new[] { true, false, false }, groups.Select(x => x.IsLastMessageGroup()));
        }

        [Theory]
        [InlineData("operator", "secret", "0", PersonStatus.Chatting, OperatorChatState.AwaitingAccept, true)]
        [InlineData("operator", "secret", "1", PersonStatus.Chatting, OperatorChatState.AssignedCurrentOperator, true)]
        [InlineData("operator", "secret", "2", PersonStatus.Chatting, OperatorChatState.AssignedOtherOperator, true)]
        [InlineData("sam", "secret2", "1", PersonStatus.Chatting, OperatorChatState.AssignedOtherOperator, false)]
        [InlineData("operator", "secret", "0", PersonStatus.Browsing, OperatorChatState.AssignedOtherOperator, false)]
        public async Task TheChatStateFollowsWhoHasTheChat(string user, string password, string chatOperator, PersonStatus visitorStatus, OperatorChatState state, bool canTakeIt)
        {
            await using var app = await AppSession.Start();
            // The chat's OperatorId and the visitor's status are set before opening, so the first
            // state the view model computes is already determined by them.
            Chat(app).OperatorId = chatOperator;
            app.Server.Store.FindVisitor("101").Status = visitorStatus;

            // With OperatorId "0" and a chatting visitor the state is AwaitingAccept. With "1",
            // the chat belongs to the "operator" user but to another operator when "sam" signs in.
            // A browsing visitor gives AssignedOtherOperator even with "0".
            var chat = await OpenChat(app, "Maria Garcia", user, password);
            Assert.Equal(state, chat.OperatorChatState);
            Assert.Equal(canTakeIt, chat.CanAssignReassignChat);
            // The accept button is found by its id exactly when the chat can be taken.
            Assert.Equal(canTakeIt, Shows(app, "ChatAcceptChat"));
        }

        [Fact]
        public async Task TheChatStateFollowsTheSocketsNewsOfAnotherOperatorAndOfTheEnd()
        {
            await using var app = await AppSession.Start();
            var chat = await OpenChat(app, "Maria Garcia");
            Assert.Equal(OperatorChatState.AwaitingAccept, chat.OperatorChatState);

            // Transfer on the server must reach the open chat screen as news from the socket.
            app.Server.Store.Chat.Transfer("501", "2", null);
            await app.WaitFor(() => chat.OperatorId == "2" && chat.OperatorChatState == OperatorChatState.AssignedOtherOperator);

            app.Server.Store.Chat.End("501");
            // Ending on the server clears the active chat and its state, and hides the more menu.
            await app.WaitFor(() => !chat.HasActiveChat && chat.OperatorChatState == OperatorChatState.NotAssigned && !Shows(app, "chatMore"));
        }
    }
}
