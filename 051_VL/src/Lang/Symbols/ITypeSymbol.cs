using System.Collections.Generic;
using System.Collections.Immutable;
using VL.Core;
using VL.Model;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// The base for concrete types and type parameters alike.
    /// </summary>
    public interface ITypeSymbol : IDefinitionSymbol
    {
        ImmutableArray<IConcreteTypeSymbol> DirectSuperTypes { get; }

        IEnumerable<IConcreteTypeSymbol> Interfaces { get; }

        /// <summary>
        /// Defaults to None for types with no special meaning.
        /// </summary>
        SpecialType SpecialType { get; }
    }

    /// <summary>
    /// The default bodies of ITypeSymbol's members (net48 has no default interface members: implementers that
    /// had no own member forward to these).
    /// </summary>
    public static class ITypeSymbolDefaults
    {
        public static SpecialType SpecialType(ITypeSymbol self) => VL.Lang.Symbols.SpecialType.None;
    }
}
