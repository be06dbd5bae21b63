/*
 * Turns a subclass's async action into an MvvmCross command. Each builder owns one AsyncGuard.
 * BuildCommand wires the guard's Run into the command's execute delegate and its IsRunning into
 * the can-execute delegate. Subclasses supply ExecuteCommandAction and may queue follow-up
 * actions. On each run the guard sets its running flag, may publish a start message, awaits the
 * action and reports any exception to the exception guard. It then clears the flag, publishes the
 * matching finish message and drains the queue.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WELVIZO.Messenging.Messages;
using WELVIZO.Services;
using MvvmCross.Commands;

namespace WELVIZO.Commands
{
    /// <summary>
    /// Builds a command that runs an asynchronous action once at a time: while it runs the command
    /// cannot start again, the start and end are announced (unless ShouldNotifyAboutProgress is
    /// off), an exception goes to the exception guard, and the actions enqueued during the run
    /// execute after it, in order.
    /// </summary>
    public abstract class AsyncGuardedCommandBuilder
    {
        private readonly AsyncGuard _guard;

        protected AsyncGuardedCommandBuilder()
        {
            // The lambda reads the virtual property at each run, not once here, so a subclass
            // override is honoured even though this constructor runs before the subclass's
            // constructor body.
            _guard = new AsyncGuard(this, () => ShouldNotifyAboutProgress);
        }

        protected virtual bool ShouldNotifyAboutProgress => true;

        protected abstract Task ExecuteCommandAction();

        protected void EnqueueAfterCommandExecuted(Action action)
        {
            _guard.Enqueue(action);
        }

        public MvxCommand BuildCommand()
        {
            // Every command built by one builder shares the same guard, so two such commands block
            // each other while either is running.
            return new MvxCommand(() => _guard.Run(ExecuteCommandAction), () => !_guard.IsRunning);
        }
    }

    /// <summary>
    /// The same for a command that takes a parameter.
    /// </summary>
    public abstract class AsyncGuardedCommandBuilder<T>
    {
        private readonly AsyncGuard _guard;

        protected AsyncGuardedCommandBuilder()
        {
            _guard = new AsyncGuard(this, () => ShouldNotifyAboutProgress);
        }

        protected virtual bool ShouldNotifyAboutProgress => true;

        protected abstract Task ExecuteCommandAction(T parameter);

        protected void EnqueueAfterCommandExecuted(Action action)
        {
            _guard.Enqueue(action);
        }

        public MvxCommand<T> BuildCommand()
        {
            // The parameter is captured in a closure so the guard's parameterless Run can carry it
            // through.
            return new MvxCommand<T>(parameter => _guard.Run(() => ExecuteCommandAction(parameter)), _ => !_guard.IsRunning);
        }
    }

    internal class AsyncGuard
    {
        private readonly object _sender;
        private readonly Func<bool> _shouldNotifyAboutProgress;
        private readonly Queue<Action> _afterExecuted = new Queue<Action>();

        public AsyncGuard(object sender, Func<bool> shouldNotifyAboutProgress)
        {
            _sender = sender;
            _shouldNotifyAboutProgress = shouldNotifyAboutProgress;
        }

        public bool IsRunning { get; private set; }

        public void Enqueue(Action action)
        {
            lock (_afterExecuted)
            {
                _afterExecuted.Enqueue(action);
            }
        }

        /// <summary>
        /// Being async void, this returns to the caller at the first await, and callers cannot
        /// observe completion or failure; that is why every exception is handled inside.
        /// </summary>
        public async void Run(Func<Task> action)
        {
            // A second invocation while one is pending is dropped, not queued.
            if (IsRunning)
            {
                return;
            }

            IsRunning = true;
            // Read once so that a finish message is published exactly when a start message was,
            // even if the property changes during the run.
            var notify = _shouldNotifyAboutProgress();
            try
            {
                if (notify)
                {
                    ServicesLocation.Messenger.Publish(LongRunningAsyncOperationMvxMessage.BuildOperationStartedMessage(_sender));
                }

                await action();
            }
            catch (Exception exception)
            {
                ServicesLocation.ExceptionGuard.OnException(exception);
            }
            finally
            {
                // Cleared before the queued actions run, so one of them can start the command
                // again.
                IsRunning = false;
                if (notify)
                {
                    ServicesLocation.Messenger.Publish(LongRunningAsyncOperationMvxMessage.BuildOperationFinishedMessage(_sender));
                }

                RunEnqueued();
            }
        }

        /// <summary>
        /// Takes one action per lock and runs it outside the lock, so an action may enqueue more
        /// actions, and those run in the same drain. Queued actions run whether the command
        /// succeeded or threw, and a failing action is reported while the rest still run.
        /// </summary>
        private void RunEnqueued()
        {
            while (true)
            {
                Action next;
                lock (_afterExecuted)
                {
                    if (_afterExecuted.Count == 0)
                    {
                        return;
                    }

                    next = _afterExecuted.Dequeue();
                }

                try
                {
                    next();
                }
                catch (Exception exception)
                {
                    ServicesLocation.ExceptionGuard.OnException(exception);
                }
            }
        }
    }
}
