using System.Collections.Immutable;
using VL.Core;
using VL.Model;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// The base of every symbol; Dispatch calls the visitor overload that matches the symbol's
    /// kind.
    /// </summary>
    public interface ISymbol
    {
        uint TracingId { get; }

        UniqueId UniqueId { get; }

        IElement? Element { get; }

        bool IsUnused { get; }

        Model.ElementKind Kind { get; }

        ISymbol? Parent { get; }

        ISymbolSource SymbolSource { get; }

        /// <summary>
        /// The visitor pattern
        /// </summary>
        T Dispatch<T>(ISymbolVisitor<T> visitor);

        ImmutableArray<AttributeData> Attributes { get; }

        /// <summary>
        /// Defaults to null, meaning the symbol is not assigned to any patch.
        /// </summary>
        IPatchSymbol? AssignedTo { get; }
    }

    /// <summary>
    /// The default bodies of ISymbol's members (net48 has no default interface members: implementers that
    /// had no own member forward to these).
    /// </summary>
    public static class ISymbolDefaults
    {
        public static IPatchSymbol? AssignedTo(ISymbol self) => null;
    }
}
