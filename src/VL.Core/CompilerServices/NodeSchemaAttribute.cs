using System;

namespace VL.Core.CompilerServices
{
    /// <summary>
    /// Marks a class whose nodes are described by a node schema rather than by its members.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class NodeSchemaAttribute : Attribute
    {
    }
}
