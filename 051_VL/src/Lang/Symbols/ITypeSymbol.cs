using System.Collections.Generic;
using System.Collections.Immutable;
using VL.Core;
using VL.Lang.Utils;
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
        SpecialType SpecialType => SpecialType.None;
    }
}
