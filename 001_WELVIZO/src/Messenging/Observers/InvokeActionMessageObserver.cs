/*
 * Messenger observer that forwards each arriving message to the delegate given at construction.
 */
using System;
using WELVIZO.Messenging.Observers.Base;
using MvvmCross.Plugin.Messenger;

namespace WELVIZO.Messenging.Observers
{
    public class InvokeActionMessageObserver<TMessage> : MvxMessageObserver<TMessage> where TMessage : MvxMessage
    {
        readonly Action<TMessage> _actionToInvoke;

        public InvokeActionMessageObserver(Action<TMessage> actionToInvoke) : base(false)
        {
            _actionToInvoke = actionToInvoke;
        }

        protected override void OnMessageArrived(TMessage messageToHandle)
        {
            // A null delegate passed to the constructor is not rejected there; it fails here, when
            // the first message arrives.
            _actionToInvoke.Invoke(messageToHandle);
        }
    }
}
