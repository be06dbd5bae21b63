// Stand-in for Fenix (Fenix.Exceptions): only the members WELVIZO calls.
using System;

namespace Fenix.Exceptions
{
    // The connection could not be opened, or closed while an operation needed it.
    public class ConnectionClosedException : Exception
    {
        public ConnectionClosedException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}
