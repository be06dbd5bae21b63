using System;
using WELVIZO.Droid.Extensions.ActionWrappers;

namespace WELVIZO.Droid.Common.Views
{
    /// <summary>
    /// A click listener running an action, as ViewClickActionWrapper.
    /// </summary>
    internal class ActionBasedOnClickListener : ViewClickActionWrapper
    {
        public ActionBasedOnClickListener() : base((Action)null)
        {
        }

        public ActionBasedOnClickListener(Action action) : base(action)
        {
        }
    }
}
