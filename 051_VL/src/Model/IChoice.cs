using System;

namespace VL.Model
{
    /// <summary>
    /// Finds symbols by name; with matchSubString a partial match also counts.
    /// </summary>
    public interface IResolver
    {
        // the list of resolved symbols
        System.Collections.Generic.IEnumerable<VL.Lang.Symbols.INamedSymbol> ResolveByName(string name, bool matchSubString = false);
    }

    /// <summary>
    /// A choice that expands into further choices.
    /// </summary>
    public interface IActivateableChoice : IChoice
    {
        System.Collections.Generic.IEnumerable<IChoice> Unfold();
        // Choices the reference drops before the unfolded ones are added (the node browser's category choices)
        System.Collections.Generic.IEnumerable<IChoice> ToBeRemoved { get; }
    }

    [Flags]
    public enum PatchContext
    {
        None = 0,

        /// <summary>
        /// DataflowFlag is the sign bit, int.MinValue. Stateless is int.MinValue|1 and Stateful is
        /// int.MinValue|2, so both test true against the flag.
        /// </summary>
        DataflowFlag = int.MinValue,
        Stateless = DataflowFlag | 1,
        Stateful = DataflowFlag | 2,
    }

    public enum TypeReferenceKind
    {
        App = 1,
        Def = 2,
        Any = 3,
    }
}
