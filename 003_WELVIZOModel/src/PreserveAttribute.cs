using System;

namespace WELVIZO.Model
{
    /// <summary>
    /// Tells the linker to keep the marked code.
    /// </summary>
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;

        public bool Conditional;
    }
}
