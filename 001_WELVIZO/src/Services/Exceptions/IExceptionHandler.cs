/*
 * Contract for handling an exception, with the outcome reported as a bool.
 */
using System;

namespace WELVIZO.Services.Exceptions
{
    public interface IExceptionHandler
    {
        bool HandleException(Exception e);
    }
}
