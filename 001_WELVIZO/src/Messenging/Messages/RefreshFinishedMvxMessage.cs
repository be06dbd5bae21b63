using System;
using MvvmCross.Plugin.Messenger;

namespace WELVIZO.Messenging.Messages
{
    /// <summary>
    /// A pull-to-refresh has finished; the view ends its animation and then runs the action.
    /// </summary>
    public class RefreshFinishedMvxMessage : MvxMessage
    {
        private readonly Action _afterRefreshAnimationFinished;

        public RefreshFinishedMvxMessage(object sender, Action afterRefreshAnimationFinished) : base(sender)
        {
            _afterRefreshAnimationFinished = afterRefreshAnimationFinished;
        }

        public void AfterRefreshAnimationFinished()
        {
            _afterRefreshAnimationFinished?.Invoke();
        }
    }
}
