using System;
using System.Diagnostics;

namespace WELVIZO.Services.Exceptions
{
    /// <summary>
    /// Where the app's caught exceptions end: each is logged, then offered to the exception
    /// handlers.
    /// </summary>
    public class ExceptionGuard
    {
        private readonly IExceptionHandler _exceptionHandler;

        public ExceptionGuard(IExceptionHandler exceptionHandler)
        {
            _exceptionHandler = exceptionHandler;
        }

        public void OnException(Exception exception)
        {
            LogException(exception);
            _exceptionHandler.HandleException(exception);
        }

        public void LogException(Exception exception)
        {
            Trace.WriteLine(exception);
        }
    }
}
