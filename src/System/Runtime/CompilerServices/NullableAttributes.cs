/*
 * Defines the nullable-annotation attributes in their standard namespaces, so nullable-annotated
 * code builds where the runtime library lacks them. Warning 1591, missing XML documentation, is
 * turned off here.
 */
#pragma warning disable 1591

namespace System.Runtime.CompilerServices
{
    using System;

    [AttributeUsage(
        AttributeTargets.Class
        | AttributeTargets.Event
        | AttributeTargets.Field
        | AttributeTargets.GenericParameter
        | AttributeTargets.Parameter
        | AttributeTargets.Property
        | AttributeTargets.ReturnValue, AllowMultiple = false, Inherited = false)]
    internal sealed class NullableAttribute : Attribute
    {
        /// <summary>
        /// One byte per type in the annotated signature: 0 oblivious, 1 not annotated, 2 annotated.
        /// </summary>
        public readonly byte[] NullableFlags;
        /// <summary>
        /// The single-byte form applies one flag to every type in the signature.
        /// </summary>
        public NullableAttribute(byte a) => NullableFlags = new byte[] { a };

        public NullableAttribute(byte[] a) => NullableFlags = a;
    }

    [AttributeUsage(
        AttributeTargets.Class
        | AttributeTargets.Struct
        | AttributeTargets.Method
        | AttributeTargets.Interface
        | AttributeTargets.Delegate, AllowMultiple = false, Inherited = false)]
    internal sealed class NullableContextAttribute : Attribute
    {
        /// <summary>
        /// The flag to use
        /// </summary>
        public readonly byte Flag;
        public NullableContextAttribute(byte a) => Flag = a;
    }
}

namespace Microsoft.CodeAnalysis
{
    /// <summary>
    /// Marks these types as embedded so other assemblies do not bind to them.
    /// </summary>
    internal sealed class EmbeddedAttribute : System.Attribute
    {
        public EmbeddedAttribute()
        {
        }
    }
}
