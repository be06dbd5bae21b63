/*
 * Base for self-rescheduling timer jobs. A tick stops the timer and runs OnExecuted, and only the
 * completion callback starts the timer again. Runs therefore never overlap, and each wait begins
 * after the work finishes. ExecutePeriod is read at every Start, so a subclass can change it
 * before invoking the callback.
 */
using System;
using WELVIZO.Services.Timer;

namespace WELVIZO.Services.Jobs
{
    public abstract class Job
    {
        private readonly ITimer _timer;

        private bool isForcedStop;

        protected abstract void OnExecuted(Action completionHandler);

        public Job(ITimer timer)
        {
            _timer = timer;
        }

        private void _timer_Tick()
        {
            StopTimer();

            if (!isForcedStop)
                OnExecuted(() =>
                {
                    if (!isForcedStop)
                        Start();
                });
        }

        public TimeSpan ExecutePeriod { get; set; } = TimeSpan.FromSeconds(30);

        public void Start()
        {
            if (IsRunning)
                return;


            IsRunning = true;
            isForcedStop = false;

            _timer.Start(ExecutePeriod);
            _timer.Tick += _timer_Tick;

            OnStarted();
        }

        public void Stop()
        {
            StopTimer();
            // A job in the middle of OnExecuted is not running, so StopTimer does nothing for it.
            // This flag is what stops its pending completion callback from restarting it.
            isForcedStop = true;
        }

        private void StopTimer()
        {
            if (!IsRunning)
                return;

            _timer.Tick -= _timer_Tick;
            _timer.Stop();

            IsRunning = false;

            OnStopped();
        }

        protected virtual void OnStarted()
        {
        }

        protected virtual void OnStopped()
        {
        }

        public bool IsRunning { get; private set; }
    }
}
