using System;

namespace VL.Core.Import
{
    /// <summary>
    /// Marks a member of a process node class as one of the node's operations.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public sealed class FragmentAttribute : Attribute
    {
    }
}
