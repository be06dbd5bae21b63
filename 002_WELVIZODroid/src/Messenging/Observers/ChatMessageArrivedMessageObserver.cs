/*
 * Keeps the chat list scrolled to the newest message when one arrives; the recycler view is
 * fetched from a provider at message time and scrolled after a short delay.
 */
using System;
using WELVIZO.Messenging.Observers.Base;
using Android.Support.V7.Widget;
using WELVIZO.Messenging.Messages.Chat;
using MvvmCross.AdvancedRecyclerView;

namespace WELVIZO.Droid.Messenging.Observers
{
    public class ChatMessageArrivedMessageObserver : MvxMessageObserver<ChatMessageArrivedMvxMessage>
    {
        private Func<MvxAdvancedExpandableRecyclerView> _recyclerViewProvider;

        public ChatMessageArrivedMessageObserver(Func<MvxAdvancedExpandableRecyclerView> recyclerViewProvider) : base(false)
        {
            _recyclerViewProvider = recyclerViewProvider;
        }

        protected override void OnMessageArrived(ChatMessageArrivedMvxMessage messageToHandle)
        {
            var recyclerView = _recyclerViewProvider();
            // Upper bound on how far the smooth scroll has to travel; positions farther away are
            // reached by an instant jump first.
            var maxScroll = 10;
            // Only a linear layout manager offers the visible-position queries used below; with
            // any other manager the message is ignored.
            if (!(recyclerView.GetLayoutManager() is LinearLayoutManager layoutManager)) return;
            // Positions are read inside the delayed action, 50 ms later, not at the moment the
            // message arrives.
            recyclerView.PostDelayed(() =>
            {
                if (messageToHandle.ChatMessageArrivedType == ChatMessageArrivedType.Incoming)
                {
                    // Incoming messages are brought into view at position 0; from, say, position
                    // 40 the list jumps to 10 and then smooth-scrolls to 0.
                    if (layoutManager.FindFirstVisibleItemPosition() > maxScroll)
                    {
                        recyclerView.ScrollToPosition(maxScroll);
                    }
                    recyclerView.SmoothScrollToPosition(0);
                }
                else
                {
                    var firstVisibleItem = layoutManager.FindFirstVisibleItemPosition();
                    var itemsCount = layoutManager.ItemCount;

                    const int scrollValue = int.MaxValue;

                    // For example, with 100 items and position 20 first visible, 80 > 10, so the
                    // list jumps to 90 before the smooth scroll.
                    if (itemsCount - firstVisibleItem > maxScroll)
                    {
                        recyclerView.ScrollToPosition(itemsCount - maxScroll);
                    }

                    recyclerView.SmoothScrollToPosition(Math.Max(0, scrollValue));
                }
            }, 50);
        }
    }
}
