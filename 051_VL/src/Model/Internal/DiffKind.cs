/*
 * Internal change kinds, where Added is the default zero value, and a contract exposing a
 * restored-state flag.
 */
using System.Collections.Immutable;
using VL.Model;

namespace VL.Model.Internal
{
    internal enum DiffKind
    {
        Added,
        Removed,
        Modified,
        ChildrenOrderChanged,
    }

    internal interface IRestoreAware
    {
        bool IsRestored { get; }
    }
}
