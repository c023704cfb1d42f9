using System;
using System.Collections.Generic;

namespace VL.Core
{
    /// <summary>
    /// What the runtime knows of a type: its CLR type and the name and category it is listed under.
    /// </summary>
    public interface IVLTypeInfo
    {
        Type ClrType { get; }

        string Name { get; }

        string Category { get; }

        string FullName { get; }

        /// <summary>
        /// The properties of the type (its public fields and properties of its own, not the
        /// runtime part of a patched object).
        /// </summary>
        IReadOnlyList<IVLPropertyInfo> Properties { get; }

        IVLPropertyInfo GetProperty(string name);

        /// <summary>
        /// The generic type definition closed over the given type arguments.
        /// </summary>
        IVLTypeInfo MakeGenericType(IReadOnlyList<IVLTypeInfo> arguments);

        /// <summary>
        /// A new instance of the type (properties, where given, are set on it).
        /// </summary>
        object CreateInstance(NodeContext context, IReadOnlyDictionary<string, object> properties = null);
    }
}
