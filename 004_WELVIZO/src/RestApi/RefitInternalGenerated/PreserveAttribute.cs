/*
 * Declares an internal sealed attribute with two public boolean flags, which default to false,
 * usable on classes, structs, interfaces, enums, delegates and most member kinds; compiler
 * warnings are switched off for the file, and the class is excluded from code coverage.
 */
#pragma warning disable
namespace WELVIZO.RestApi.RefitInternalGenerated {
    using System;

    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Delegate | AttributeTargets.Enum | AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Struct)]
    sealed class PreserveAttribute : Attribute {
        public bool AllMembers;
        public bool Conditional;
    }
}
