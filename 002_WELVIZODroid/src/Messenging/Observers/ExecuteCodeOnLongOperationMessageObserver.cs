/*
 * Runs two caller-supplied actions around a long asynchronous operation. It also exposes
 * IsProgressRunning, which is true between the start and finish callbacks. Either action may be
 * null and is then skipped.
 */
using System;
using WELVIZO.Messenging.Observers;

namespace WELVIZO.Droid.Messenging.Observers
{
    internal class ExecuteCodeOnLongOperationMessageObserver : LongRunningAsyncOperationMessageObserver
    {
        private readonly Action _actionToInvokeBefore;
        private readonly Action _actionToInvokeAfter;

        public ExecuteCodeOnLongOperationMessageObserver(Action actionToInvokeBefore, Action actionToInvokeAfter)
        {
            _actionToInvokeBefore = actionToInvokeBefore;
            _actionToInvokeAfter = actionToInvokeAfter;
        }

        public bool IsProgressRunning { get; private set; }

        protected override void OnAsyncOperationStarted()
        {
            base.OnAsyncOperationStarted();

            // The flag is set before the action runs, so the start action already reads true and
            // the finish action reads false.
            IsProgressRunning = true;
            _actionToInvokeBefore?.Invoke();
        }

        protected override void OnAsyncOperationFinished()
        {
            base.OnAsyncOperationFinished();

            IsProgressRunning = false;
            _actionToInvokeAfter?.Invoke();
        }
    }
}
