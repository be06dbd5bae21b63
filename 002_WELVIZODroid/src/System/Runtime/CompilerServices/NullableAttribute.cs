/*
 * Defines an internal, non-inherited, single-use attribute for classes, members, parameters,
 * generic parameters and return values, which stores a byte array of flags. The byte constructor
 * wraps its value in a one-element array, while the array constructor stores the given array
 * itself.
 */
#nullable enable
using System;

namespace System.Runtime.CompilerServices
{
    [System.AttributeUsage(
           System.AttributeTargets.Class |
           System.AttributeTargets.Event |
           System.AttributeTargets.Field |
           System.AttributeTargets.GenericParameter |
           System.AttributeTargets.Parameter |
           System.AttributeTargets.Property |
           System.AttributeTargets.ReturnValue,
           AllowMultiple = false,
           Inherited = false
           )]
    internal sealed class NullableAttribute : System.Attribute
    {
        public readonly byte[] NullableFlags;

        public NullableAttribute(byte a)
        {
            NullableFlags = new byte[] { a };
        }

        public NullableAttribute(byte[] a)
        {
            NullableFlags = a;
        }
    }
}
