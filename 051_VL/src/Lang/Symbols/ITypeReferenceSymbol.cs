/*
 * A type reference that also serves as a resolve result, with candidate definitions, type-argument
 * references and a match test against a type symbol.
 */
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;

using VL.Core;
using VL.Model;

namespace VL.Lang.Symbols
{
    public interface ITypeReferenceSymbol : IReferenceSymbol<ITypeSymbol>, IResolveResult<ITypeSymbol>
    {
        bool Matches(ITypeSymbol typeSymbol);
        ImmutableArray<Found<ITypeSymbol>> DefinitionCandidates { get; }
        /// <summary>
        /// Each type argument is itself an ITypeReferenceSymbol, so references can nest to any
        /// depth.
        /// </summary>
        ImmutableArray<ITypeReferenceSymbol> ArgumentSymbols { get; }
    }
}
