using System;
using System.Collections.Generic;

namespace WELVIZO.Services.Exceptions
{
    /// <summary>
    /// An exception with the properties that tell where it happened, for the crash log.
    /// </summary>
    public class AppCenterLogWrappedException : Exception
    {
        public AppCenterLogWrappedException(Exception innerException, Dictionary<string, string> properties)
            : base(innerException.Message, innerException)
        {
            Properties = properties;
        }

        public Dictionary<string, string> Properties { get; }
    }
}
