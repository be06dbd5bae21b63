/*
 * Android screen for a chat between operators, bound to OperatorChatViewModel. OnCreateView titles
 * the toolbar with the other operator's name and wires the send button. It also hooks the outer
 * list of minute groups, so that binding a group marks its messages read through ReadMessage. Each
 * group's inner list then marks its rows read as it binds them. The only extra message observer
 * empties the text field after a successful send.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using WELVIZO.Droid.Activities.Base;
using WELVIZO.Droid.Extensions;
using WELVIZO.Messenging.Messages.Chat;
using WELVIZO.Messenging.Observers;
using WELVIZO.Messenging.Observers.Base;
using WELVIZO.Model;
using WELVIZO.Model.WebSockets;
using WELVIZO.RestApi.Model.Navigation;
using WELVIZO.ViewModels.Chat;
using MvvmCross.Droid.Support.V7.RecyclerView;

namespace WELVIZO.Droid.Activities
{
    /// <summary>
    /// The chat with another operator: messages grouped by minute, older ones on request, a field
    /// to write in; a message shown on the screen counts as read.
    /// </summary>
    [Activity(Theme = "@style/mainActivityTheme", WindowSoftInputMode = SoftInput.AdjustResize, ScreenOrientation = ScreenOrientation.Portrait)]
    public class OperatorChatActivity : BaseApplicationMvxActivity<OperatorChatViewModel, OperatorChatNavigationData>
    {
        /// <summary>
        /// Holds the inner-list adapters that already have a read handler. When a group view is
        /// rebound with the same inner adapter, it must not subscribe again, or each row bind would
        /// report its message twice more.
        /// </summary>
        private readonly HashSet<IMvxRecyclerAdapterBindableHolder> _readingAdapters = new HashSet<IMvxRecyclerAdapterBindableHolder>();

        public OperatorChatActivity()
        {
        }

        public OperatorChatActivity(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership)
        {
        }

        public override int LayoutId => Resource.Layout.activity_operator_chat;

        protected override void OnCreateView(Bundle bundle)
        {
            base.OnCreateView(bundle);
            this.SetupToolbar(ViewModel.FullNameOfTargetOperator, Resource.Id.toolbar);

            var messageText = FindViewById<EditText>(Resource.Id.operatorChatMessage);
            // messageText is captured once, and its Text is read on every press.
            FindViewById<Button>(Resource.Id.operatorChatSend).Click += (s, e) => ViewModel.SendMessage.Execute(messageText.Text);

            // Each minute's group holds its own list: the messages it shows when bound, and those
            // its list shows later, are read.
            var groups = FindViewById<MvxRecyclerView>(Resource.Id.operatorChatMessages);
            ((IMvxRecyclerAdapterBindableHolder)groups.Adapter).MvxViewHolderBound += args =>
            {
                var messages = args.Holder.ItemView.FindViewById<MvxRecyclerView>(Resource.Id.operatorChatGroupMessages);
                var adapter = (IMvxRecyclerAdapterBindableHolder)messages.Adapter;
                // HashSet.Add returns false for an adapter it has already seen, so the handler is
                // attached only once per adapter. Nothing in this class ever removes an entry.
                if (_readingAdapters.Add(adapter))
                {
                    // Each inner row's data context is cast to ChatMessageChannelResponse, so any
                    // other type there would throw.
                    adapter.MvxViewHolderBound += row => ViewModel.ReadMessage.Execute((ChatMessageChannelResponse)row.DataContext);
                }

                // Every message of the group is reported at once, whether or not its inner row has
                // been bound yet. Together with the row handler, ReadMessage can receive the same
                // message more than once; a group of three messages gives three calls here plus
                // one for each inner row bound.
                foreach (var message in ((ChatMessageGroupedData)args.DataContext).Messages)
                {
                    ViewModel.ReadMessage.Execute(message);
                }
            };
        }

        protected override IEnumerable<IMvxMessageObserver> GetMessageObservers()
        {
            foreach (var observer in base.GetMessageObservers())
            {
                yield return observer;
            }

            // The field is looked up again here instead of reusing the reference from
            // OnCreateView. Only a successful send clears it.
            yield return new InvokeActionMessageObserver<ChatMessageSentSuccessMvxMessage>(msg => FindViewById<EditText>(Resource.Id.operatorChatMessage).Text = string.Empty);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The up arrow is handled as a back press and consumed by returning true.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                OnBackPressed();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
