/*
 * Raises Tick on the UI thread at a fixed interval. The System.Timers.Timer fires on a background
 * thread, and each Elapsed is forwarded through the MvvmCross view dispatcher.
 */
using WELVIZO.Services.Timer;
using MvvmCross;
using MvvmCross.Views;
using System;

namespace WELVIZO.Droid.Services.Timer
{
    class AndroidTimer : ITimer
    {
        private readonly System.Timers.Timer _timer;

        public AndroidTimer()
        {
            _timer = new System.Timers.Timer();
        }

        public void Start(TimeSpan tickDuration)
        {
            // Interval is in milliseconds, so 1.5 s becomes 1500, and the timer rejects a zero or
            // negative interval.
            _timer.Interval = tickDuration.TotalMilliseconds;
            _timer.Elapsed += _timer_Elapsed;
            _timer.Start();
            IsRunning = true;
        }

        private void _timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            Mvx.Resolve<IMvxViewDispatcher>().RequestMainThreadAction(OnTick);
        }

        public void Stop()
        {
            _timer.Elapsed -= _timer_Elapsed;
            _timer.Stop();
            IsRunning = false;
        }

        public event Action Tick;

        public bool IsRunning { get; private set; }

        protected virtual void OnTick()
        {
            Tick?.Invoke();
        }
    }
}
