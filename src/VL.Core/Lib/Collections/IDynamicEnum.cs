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

        /// <summary>
        /// Whether the definition still holds the entry.
        /// </summary>
        bool IsValid();

        /// <summary>
        /// The default value of the enum type.
        /// </summary>
        IDynamicEnum Default { get; }

        /// <summary>
        /// A value of the same enum type for the given entry.
        /// </summary>
        IDynamicEnum CreateValue(string value);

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

        /// <summary>
        /// Fires when the entries change.
        /// </summary>
        System.IObservable<object> OnChange { get; }

        /// <summary>
        /// Whether the entries hold the given one.
        /// </summary>
        bool IsValid(string value);
    }
}
