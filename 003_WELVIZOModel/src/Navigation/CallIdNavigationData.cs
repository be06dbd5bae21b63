using System;

namespace WELVIZO.Model.Navigation
{
    /// <summary>
    /// A call-back's id with the duration of the call the note is about.
    /// </summary>
    public class CallIdNavigationData : IdNavigationData
    {
        public TimeSpan Duration { get; set; }
    }
}
