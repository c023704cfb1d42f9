using System.Collections.Generic;

namespace VL.Core
{
    /// <summary>
    /// An instance of a patched type: its context and identity, its type info, and reading or
    /// replacing its properties (an immutable object answers With with a copy).
    /// </summary>
    public interface IVLObject
    {
        NodeContext Context { get; }

        uint Identity { get; }

        IVLTypeInfo Type { get; }

        object ReadProperty(string key);

        IVLObject With(IReadOnlyDictionary<string, object> values);
    }
}
