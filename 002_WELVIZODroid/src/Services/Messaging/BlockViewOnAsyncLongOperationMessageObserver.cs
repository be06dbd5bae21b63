/*
 * The private constructor makes BuildObservers the only way to get an observer: a null root yields
 * none and any other root yields one. Incoming messages whose sender has an ignored type are
 * dropped before the base class sees them. The field _blockingLayer is the state that start and
 * finish share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Widget;
using WELVIZO.Messenging.Messages;
using WELVIZO.Messenging.Observers;

namespace WELVIZO.Services.Messaging
{
    /// <summary>
    /// While a long operation runs, covers the screen's root with a layer that takes every touch,
    /// so nothing else can be started. Senders of the ignored types do not block.
    /// </summary>
    public class BlockViewOnAsyncLongOperationMessageObserver : LongRunningAsyncOperationMessageObserver
    {
        private readonly ViewGroup _root;
        private View _blockingLayer;

        private BlockViewOnAsyncLongOperationMessageObserver(ViewGroup root)
        {
            _root = root;
        }

        /// <summary>
        /// The match is on the sender's exact runtime type, so a subclass of a listed type still
        /// blocks. A null sender yields a null type, which matches only if null is in the list.
        /// </summary>
        public List<Type> SenderTypesThatShouldBeIgnored { get; set; } = new List<Type>();

        public static IEnumerable<BlockViewOnAsyncLongOperationMessageObserver> BuildObservers(ViewGroup root)
        {
            if (root != null)
            {
                yield return new BlockViewOnAsyncLongOperationMessageObserver(root);
            }
        }

        protected override void OnMessageArrived(LongRunningAsyncOperationMvxMessage messageToHandle)
        {
            if (!SenderTypesThatShouldBeIgnored.Contains(messageToHandle.Sender?.GetType()))
            {
                base.OnMessageArrived(messageToHandle);
            }
        }

        protected override void OnAsyncOperationStarted()
        {
            base.OnAsyncOperationStarted();
            // The null check stops a second start from stacking a second layer.
            if (_blockingLayer == null)
            {
                // Clickable makes the layer consume touches. It is added as the last child, so it
                // draws above the root's other children.
                _blockingLayer = new FrameLayout(_root.Context) { Clickable = true };
                _root.AddView(_blockingLayer, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
            }
        }

        protected override void OnAsyncOperationFinished()
        {
            base.OnAsyncOperationFinished();
            if (_blockingLayer != null)
            {
                // The field is cleared so the next start builds a fresh layer.
                _root.RemoveView(_blockingLayer);
                _blockingLayer = null;
            }
        }
    }
}
