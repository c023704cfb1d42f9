using System.Collections.Generic;

namespace VL.Lib.Collections
{
    /// <summary>
    /// A value of an enum whose entries are known only at run time (a string, checked against the
    /// entries of its definition).
    /// </summary>
    public interface IDynamicEnum
    {
        string Value { get; }

        IDynamicEnumDefinition Definition { get; }

        bool IsValid { get; }

        /// <summary>
        /// The value the entry stands for (e.g. a number), where the enum gives one.
        /// </summary>
        object Tag { get; }
    }

    /// <summary>
    /// The entries a dynamic enum may take.
    /// </summary>
    public interface IDynamicEnumDefinition
    {
        IReadOnlyList<string> Entries { get; }
    }
}
