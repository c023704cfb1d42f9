using System;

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
    }
}
