using System;

namespace VL.Core.Import
{
    /// <summary>
    /// Marks a member of a process node class as one of the node's operations.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public sealed class FragmentAttribute : Attribute
    {
        /// <summary>Position of the operation among the node's operations.</summary>
        public int Order { get; set; }

        /// <summary>Not shown as a pin group of the node.</summary>
        public bool IsHidden { get; set; }

        /// <summary>The operation that runs by default (e.g. Update).</summary>
        public bool IsDefault { get; set; }
    }
}
