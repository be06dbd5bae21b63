/*
 * Declares an attribute for classes, constructors, delegates, enums, events, fields, interfaces,
 * methods, properties and structs. It carries two boolean flags and is excluded from code
 * coverage. Compiler warnings are switched off around it and restored afterwards.
 */
#pragma warning disable
namespace WELVIZO.RefitInternalGenerated
{
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [global::System.AttributeUsage (global::System.AttributeTargets.Class | global::System.AttributeTargets.Constructor | global::System.AttributeTargets.Delegate | global::System.AttributeTargets.Enum | global::System.AttributeTargets.Event | global::System.AttributeTargets.Field | global::System.AttributeTargets.Interface | global::System.AttributeTargets.Method | global::System.AttributeTargets.Property | global::System.AttributeTargets.Struct)]
    sealed class PreserveAttribute : global::System.Attribute
    {
        public bool AllMembers;

        public bool Conditional;
    }
}
#pragma warning restore
