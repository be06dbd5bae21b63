// Stand-in for Fenix (Phoenix channels client): only the members WELVIZO calls.
using System;

namespace Fenix
{
    public class Settings
    {
        public TimeSpan HeartbeatInterval { get; set; } = TimeSpan.FromSeconds(30);

        public TimeSpan HeartbeatTimeout { get; set; } = TimeSpan.FromSeconds(10);

        // How often pushes still waiting for their reply are checked against their deadline.
        public TimeSpan OperationTimeoutCheckPeriod { get; set; } = TimeSpan.FromSeconds(1);

        // The deadline of a push made without an explicit timeout.
        public TimeSpan OperationTimeout { get; set; } = TimeSpan.FromSeconds(10);
    }

    public enum ConnectionState
    {
        Disconnected,
        Connecting,
        Connected
    }

    public class ClientErrorEventArgs : EventArgs
    {
        public ClientErrorEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }
    }
}
