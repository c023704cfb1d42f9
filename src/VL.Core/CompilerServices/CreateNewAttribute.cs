using System;

namespace VL.Core.CompilerServices
{
    /// <summary>
    /// Marks the static method that creates a new instance of a patched type (its Create operation).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor, AllowMultiple = false, Inherited = false)]
    public sealed class CreateNewAttribute : Attribute
    {
    }
}
