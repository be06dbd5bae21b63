/*
 * Wraps command delegates so that any exception they throw, whether synchronously or from an
 * awaited task, goes to ExceptionGuard.OnException instead of out of Execute. The non-generic and
 * parameterised commands each offer a synchronous constructor and a task-returning one.
 */
using static WELVIZO.Services.ServicesLocation;
using System;
using System.Threading.Tasks;
using MvvmCross.Commands;

namespace WELVIZO.Commands
{
    public class MvxExceptionGuardedCommand : MvxCommand
    {
        public MvxExceptionGuardedCommand(Action execute) : base(() =>
        {
            try
            {
                execute();
            }
            catch (Exception exception)
            {
                ExceptionGuard.OnException(exception);
            }
        })
        { }
        /// <summary>
        /// The async lambda is converted to the base command's Action, so Execute starts the task
        /// and returns at its first await without waiting for it. Because the await sits inside the
        /// try, a fault in the returned task is still caught here rather than escaping an async
        /// void method.
        /// </summary>
        public MvxExceptionGuardedCommand(Func<Task> toExecute) : base(async () =>
        {
            try
            {
                await toExecute();
            }
            catch (Exception exception)
            {
                ExceptionGuard.OnException(exception);
            }
        })
        { }
    }

    public class MvxExceptionGuardedCommand<TItem> : MvxCommand<TItem>
    {
        public MvxExceptionGuardedCommand(Action<TItem> execute) : base((TItem item) =>
        {
            try
            {
                execute(item);
            }
            catch (Exception exception)
            {
                ExceptionGuard.OnException(exception);
            }
        })
        { }

        /// <summary>
        /// Works like the non-generic task overload, passing the command parameter through as item.
        /// </summary>
        public MvxExceptionGuardedCommand(Func<TItem, Task> toExecute) : base(async (TItem item) =>
        {
            try
            {
                await toExecute(item);
            }
            catch (Exception exception)
            {
                ExceptionGuard.OnException(exception);
            }
        })
        { }
    }
}
