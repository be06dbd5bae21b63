/*
 * A messenger message announcing that call list auto-refresh began. It carries the refresh
 * interval in seconds, passed through without any range check.
 */
using MvvmCross.Plugin.Messenger;

namespace WELVIZO.Messenging.Messages.Visitor
{
    public class CallListAutoRefreshStarted : MvxMessage
    {
        public CallListAutoRefreshStarted(object sender, int autoRefreshIntervalInSeconds) : base(sender)
        {
            AutoRefreshIntervalInSeconds = autoRefreshIntervalInSeconds;
        }

        public int AutoRefreshIntervalInSeconds { get; }
    }
}
