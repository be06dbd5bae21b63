using System;

namespace WELVIZO.Services.Exceptions
{
    /// <summary>
    /// Marks an exception handler with the exception type it handles (derived types included).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class HandlesExceptionAttribute : Attribute
    {
        public HandlesExceptionAttribute(Type exceptionType)
        {
            ExceptionType = exceptionType;
        }

        public Type ExceptionType { get; }
    }
}
