// Stand-in for MvvmCross (MvvmCross.ViewModels.MvxNotifyTask): only the members WELVIZO calls.
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace MvvmCross.ViewModels
{
    // Watches a running task: Task completes when it does and never faults; the fault is kept in
    // Exception.
    public sealed class MvxNotifyTask
    {
        private MvxNotifyTask(Task task)
        {
            Task = Watch(task);
        }

        public Task Task { get; }

        public Exception Exception { get; private set; }

        public bool IsCompleted => Task.IsCompleted;

        public bool IsFaulted => Exception != null;

        public static MvxNotifyTask Create(Func<Task> asyncAction)
        {
            Task task;
            try
            {
                task = asyncAction() ?? Task.CompletedTask;
            }
            catch (Exception exception)
            {
                task = Task.FromException(exception);
            }

            return new MvxNotifyTask(task);
        }

        private async Task Watch(Task task)
        {
            try
            {
                await task.ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                Exception = exception;
                Trace.TraceError("View model initialization failed: " + exception);
            }
        }
    }
}
