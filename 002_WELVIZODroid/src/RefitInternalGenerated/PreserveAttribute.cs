using System;

namespace WELVIZO.Droid.RefitInternalGenerated
{
    /// <summary>
    /// Marks code the linker must keep even though nothing references it statically.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Struct | System.AttributeTargets.Enum | System.AttributeTargets.Constructor | System.AttributeTargets.Method | System.AttributeTargets.Property | System.AttributeTargets.Field | System.AttributeTargets.Event | System.AttributeTargets.Interface | System.AttributeTargets.Delegate)]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal sealed class PreserveAttribute : System.Attribute
    {
        /// <summary>
        /// Whether to preserve all members of the type.
        /// </summary>
        public bool AllMembers;
        /// <summary>
        /// Whether to preserve for conditional registration.
        /// </summary>
        public bool Conditional;
    }
}
