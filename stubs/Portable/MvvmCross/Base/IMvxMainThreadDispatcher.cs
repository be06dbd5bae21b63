// Stand-in for MvvmCross (MvvmCross.Base): only the members WELVIZO calls.
using System;

namespace MvvmCross.Base
{
    public interface IMvxMainThreadDispatcher
    {
        bool RequestMainThreadAction(Action action, bool maskExceptions = true);
    }
}
