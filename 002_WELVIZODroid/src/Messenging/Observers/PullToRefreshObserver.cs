/*
 * When a refresh-finished message arrives, first runs the message's AfterRefreshAnimationFinished
 * callback. It then turns off the refreshing state of the pull-to-refresh layout returned by the
 * provider at that moment.
 */
using System;
using Com.Baoyz.Widget;
using WELVIZO.Messenging.Messages;
using WELVIZO.Messenging.Observers.Base;

namespace WELVIZO.Droid.Messenging.Observers
{
    internal class PullToRefreshObserver : MvxMessageObserver<RefreshFinishedMvxMessage>
    {
        private readonly Func<PullRefreshLayout> _pullRefreshLayout;

        public PullToRefreshObserver(Func<PullRefreshLayout> pullRefreshLayout) : base(false)
        {
            _pullRefreshLayout = pullRefreshLayout;
        }

        protected override void OnMessageArrived(RefreshFinishedMvxMessage messageToHandle)
        {
            messageToHandle.AfterRefreshAnimationFinished();
            // The layout is fetched on each message, so the observer follows whichever layout the
            // provider currently returns.
            _pullRefreshLayout.Invoke().SetRefreshing(false);
        }
    }
}
