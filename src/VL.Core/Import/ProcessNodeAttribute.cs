using System;

namespace VL.Core.Import
{
    /// <summary>
    /// Imports a class as a process node: its constructor creates the node, the members chosen by
    /// FragmentSelection become the node's operations.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
    public sealed class ProcessNodeAttribute : Attribute
    {
        public string Name { get; set; }

        public string Category { get; set; }

        public bool HasStateOutput { get; set; }

        public FragmentSelection FragmentSelection { get; set; }

        public bool StateOutputNotVisibleByDefault { get; set; }

        public string Summary { get; set; }

        public string Remarks { get; set; }

        public string Tags { get; set; }
    }
}
