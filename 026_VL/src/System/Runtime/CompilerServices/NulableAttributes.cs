using System;
using Microsoft.CodeAnalysis;

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// When some type is marked with this attribute
    /// all nested reference types should be considered to be not nullable.
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Class
        | AttributeTargets.Struct
        | AttributeTargets.Method
        | AttributeTargets.Interface
        | AttributeTargets.Delegate,
        AllowMultiple = false,
        Inherited = false)]
    [Embedded]
    internal sealed partial class NullableContextAttribute : Attribute
    {
        /// <summary>
        /// The flag sets the default nullability inside the marked member: 0 oblivious, 1 not
        /// nullable, 2 nullable. A NullableAttribute closer in scope overrides it.
        /// </summary>
        public NullableContextAttribute(byte a)
        {
            Flag = a;
        }
    }

    /// <summary>
    ///     When some type is marked with this attribute
    /// all reference types should be considered to be not nullable.
    /// Otherwise nullability tag is specified with an array of nullability tags placed in strict order:
    /// - member type or parameter type ,
    /// - generic type reference elements
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Class
        | AttributeTargets.Property
        | AttributeTargets.Field
        | AttributeTargets.Event
        | AttributeTargets.Parameter
        | AttributeTargets.ReturnValue
        | AttributeTargets.GenericParameter,
        AllowMultiple = false,
        Inherited = false)]
    [Embedded]
    internal sealed partial class NullableAttribute : Attribute
    {
        /// <summary>
        /// A single byte applies to the whole type, including its generic arguments.
        /// </summary>
        public NullableAttribute(byte x)
        {
            NullableFlags = new byte[] { x };
        }

        /// <summary>
        /// The array holds one flag per reference in declaration order. For example,
        /// Dictionary&lt;string, string?&gt; gives { 1, 1, 2 }.
        /// </summary>
        public NullableAttribute(byte[] x)
        {
            NullableFlags = x;
        }
    }   

    [AttributeUsage(
        AttributeTargets.Module,
        AllowMultiple = false,
        Inherited = false)]
    [Embedded]
    internal sealed partial class RefSafetyRulesAttribute : Attribute
    {
        /// <summary>
        /// Records which version of the ref safety rules the module was compiled under.
        /// </summary>
        public RefSafetyRulesAttribute(int version)
        {
            Version = version;
        }
    }
}
