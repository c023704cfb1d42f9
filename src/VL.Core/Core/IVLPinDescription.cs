using System;

namespace VL.Core
{
    /// <summary>
    /// A pin of a node description: its name, its type and its default value.
    /// </summary>
    public interface IVLPinDescription
    {
        string Name { get; }

        Type Type { get; }

        object DefaultValue { get; }
    }
}
