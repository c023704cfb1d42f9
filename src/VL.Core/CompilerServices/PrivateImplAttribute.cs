using System;

namespace VL.Core.CompilerServices
{
    /// <summary>
    /// Marks the Impl class (the state) of a node type of the Impl/Proxy code generation.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class PrivateImplAttribute : Attribute
    {
    }
}
