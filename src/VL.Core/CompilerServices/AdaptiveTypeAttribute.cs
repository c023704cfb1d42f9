using System;

namespace VL.Core.CompilerServices
{
    /// <summary>
    /// Names the generic implementation type that closes an adaptive type over its witness.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface, AllowMultiple = false, Inherited = false)]
    public sealed class AdaptiveTypeAttribute : Attribute
    {
        public AdaptiveTypeAttribute(Type implementationType)
        {
            ImplementationType = implementationType;
        }

        public Type ImplementationType { get; }
    }
}
