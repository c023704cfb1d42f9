using System;

namespace VL.Core.CompilerServices
{
    /// <summary>
    /// Marks the static method or property that yields the default value of a type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public sealed class CreateDefaultAttribute : Attribute
    {
    }
}
