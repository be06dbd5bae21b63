/*
 * Timer contract: Start takes the tick duration, Stop ends it, IsRunning reports state.
 */
using System;

namespace WELVIZO.Services.Timer
{
    public interface ITimer
    {
        void Start(TimeSpan tickDuration);
        void Stop();
        event Action Tick;
        bool IsRunning { get; }
    }
}
