/*
 * Android screen for a chat with a visitor, bound to ChatViewModel and opened with
 * ChatNavigationData. OnCreateView finds the message box, creates the tutorial and add-note
 * controllers, and wires the send button to SendMessage with the box's text. The message observers
 * added to the base ones keep the screen in step with the messenger: they fill or clear the box,
 * show the tutorial, finish adding a note and react to arriving messages. ShowAddNote passes note
 * requests to the add-note controller, so it depends on OnCreateView having run first.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using WELVIZO.Droid.Activities.Base;
using WELVIZO.Droid.Messenging.Observers;
using WELVIZO.Droid.ViewControllers;
using WELVIZO.Droid.ViewControllers.Tutorial;
using WELVIZO.Messenging.Messages;
using WELVIZO.Messenging.Messages.Chat;
using WELVIZO.Messenging.Observers;
using WELVIZO.Messenging.Observers.Base;
using WELVIZO.Model;
using WELVIZO.Model.Navigation;
using WELVIZO.Resources;
using WELVIZO.RestApi.Model.Navigation;
using WELVIZO.ViewModels.Base.Note;
using WELVIZO.ViewModels.Chat;
using MvvmCross.AdvancedRecyclerView;

namespace WELVIZO.Droid.Activities
{
    /// <summary>
    /// The chat with a website visitor: its messages, the box to write in, and the chat's actions.
    /// </summary>
    [Register("com.melnetra.welvizo.activities.ChatActivity")]
    [Activity(
        WindowSoftInputMode = SoftInput.AdjustResize,
        Theme = "@style/mainActivityTheme",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class ChatActivity : BaseApplicationMvxActivity<ChatViewModel, ChatNavigationData>, IElementWithAddNote
    {
        /// <summary>
        /// Created in OnCreateView; the tutorial observer checks it for null before using it.
        /// </summary>
        private ChatTutorialController _chatTutorialController;
        private AddNoteController _addNoteController;
        /// <summary>
        /// The box shared by the send button and by the observers that fill or clear it.
        /// </summary>
        private EditText _messageBox;

        public ChatActivity()
        {
        }

        public ChatActivity(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership)
        {
        }

        public override int LayoutId => Resource.Layout.activity_chat;

        protected override void OnCreateView(Bundle bundle)
        {
            base.OnCreateView(bundle);
            _messageBox = FindViewById<EditText>(Resource.Id.chatMessageBox);
            _chatTutorialController = new ChatTutorialController(this);
            // The controller reaches the activity only through a weak reference, and it receives
            // the localised label for adding a note.
            _addNoteController = new AddNoteController(new WeakReference<AppCompatActivity>(this), UserInterface.ChatMoreMenu_AddNote);
            // The box's text is read each time the button is pressed, not when the handler is
            // attached.
            FindViewById(Resource.Id.chatSend).Click += (sender, args) => ViewModel.SendMessage.Execute(_messageBox.Text);
        }

        protected override IEnumerable<IMvxMessageObserver> GetMessageObservers()
        {
            // The base observers are kept and come first; this iterator then adds the chat's own
            // observers after them.
            foreach (var observer in base.GetMessageObservers())
            {
                yield return observer;
            }

            // A canned response or a shared article link is put into the message box to be sent.
            yield return new InvokeActionMessageObserver<CannedResponseRequestMvxMessage>(msg => _messageBox.Text = msg.Content);
            // The box is cleared only when a sent-success message arrives, not when the button is
            // pressed.
            yield return new InvokeActionMessageObserver<ChatMessageSentSuccessMvxMessage>(msg => _messageBox.Text = string.Empty);
            yield return new InvokeActionMessageObserver<RequestChatTutorialMessage>(msg =>
            {
                if (_chatTutorialController != null)
                {
                    // The tutorial knows a chat awaiting acceptance as pending and the operator's
                    // own chat as accepted.
                    var state = ViewModel.OperatorChatState;
                    // AwaitingAccept becomes PendingAccepted and AssignedCurrentOperator becomes
                    // Accepted. Any other state passes through unchanged.
                    _chatTutorialController.ChatState = state == OperatorChatState.AwaitingAccept ? OperatorChatState.PendingAccepted
                        : state == OperatorChatState.AssignedCurrentOperator ? OperatorChatState.Accepted
                        : state;
                    // The returned task is discarded, so the observer returns without waiting for
                    // the tutorial.
                    _ = _chatTutorialController.ShowTutorialIfRequired();
                }
            });
            // The dialog is looked up through a function each time a message arrives. The observer
            // therefore sees whatever dialog the controller holds at that moment, or null if there
            // is no controller.
            yield return new AddingNoteFinishedMessageObserver<AddNoteResult>(() => _addNoteController?.AddNoteDialog);
            // The message list is also found only when a message arrives, not when the observer is
            // created.
            yield return new ChatMessageArrivedMessageObserver(() => FindViewById<MvxAdvancedExpandableRecyclerView>(Resource.Id.chatMessages));
        }

        /// <summary>
        /// OnCreateView must have run first, because that is where _addNoteController is created.
        /// </summary>
        public void ShowAddNote(AddNoteViewModel<IdNavigationData> model) => _addNoteController.HandleAddNoteRequest(model);
    }
}
