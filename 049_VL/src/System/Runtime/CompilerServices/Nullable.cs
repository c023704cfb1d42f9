/*
 * Two attribute types carry nullability data as bytes. NullableContextAttribute stores a single
 * Flag for a class, struct, method, interface or delegate, while NullableAttribute stores an array
 * of flags for a type reference such as a field, property, parameter or return value. Both allow
 * one use per target, are not inherited and carry EmbeddedAttribute.
 */
namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Holds the default nullability for the annotated scope.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Interface | AttributeTargets.Delegate, AllowMultiple = false, Inherited = false)]
    [global::Microsoft.CodeAnalysis.EmbeddedAttribute]
    internal sealed class NullableContextAttribute : Attribute
    {
        public readonly byte Flag;

        public NullableContextAttribute(byte b)
        {
            Flag = b;
        }
    }

    /// <summary>
    /// Holds the nullability annotations of the annotated type reference.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.GenericParameter, AllowMultiple = false, Inherited = false)]
    [global::Microsoft.CodeAnalysis.EmbeddedAttribute]
    internal sealed class NullableAttribute : Attribute
    {
        public readonly byte[] NullableFlags;

        public NullableAttribute(byte b)
        {
            // A single byte is wrapped in a one-element array, so readers always go through
            // NullableFlags whichever constructor was used.
            NullableFlags = new byte[] { b };
        }

        public NullableAttribute(byte[] b)
        {
            NullableFlags = b;
        }
    }
}
