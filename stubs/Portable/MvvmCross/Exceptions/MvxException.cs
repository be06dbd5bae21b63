// Stand-in for MvvmCross (MvvmCross.Exceptions): only the members WELVIZO calls.
using System;

namespace MvvmCross.Exceptions
{
    public class MvxException : Exception
    {
        public MvxException()
        {
        }

        public MvxException(string message)
            : base(message)
        {
        }

        public MvxException(string messageFormat, params object[] formatArguments)
            : base(string.Format(messageFormat, formatArguments))
        {
        }

        public MvxException(Exception innerException, string message)
            : base(message, innerException)
        {
        }
    }

    public static class MvxExceptionExtensions
    {
        public static Exception MvxWrap(this Exception exception, string message) => new MvxException(exception, message);
    }
}
