/*
 * A messenger message announcing that visitor list auto-refresh began. It carries the refresh
 * interval in seconds, passed through without any range check.
 */
using MvvmCross.Plugin.Messenger;

namespace WELVIZO.Messenging.Messages.Visitor
{
    public class VisitorListAutoRefreshStarted : MvxMessage
    {
        public VisitorListAutoRefreshStarted(object sender, int autoRefreshIntervalInSeconds) : base(sender)
        {
            AutoRefreshIntervalInSeconds = autoRefreshIntervalInSeconds;
        }

        public int AutoRefreshIntervalInSeconds { get; }
    }
}
