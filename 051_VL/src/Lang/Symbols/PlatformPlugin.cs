/*
 * Declares small symbol and model interfaces across three namespaces: container lookups by
 * category, patched patches or canvases with their definitions, subpatches exposing flooded
 * symbols, type references with candidate lists, info text with tags, and found results that
 * record the path they were reached through.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using VL.Core;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Symbols
{
    public interface IContainerReferenceSymbol
    {
        bool Matches(Category cat);
        bool ContainsSymbol(ICategorizableSymbol symbol);
        /// <summary>
        /// This overload also reports, through the out argument, whether a contained symbol sits
        /// directly under the container.
        /// </summary>
        bool ContainsSymbol(ICategorizableSymbol symbol, out bool symbolIsDirectChild);
    }
}

namespace VL.Lang.Symbols
{
    internal interface IPatchedPatchOrCanvasSymbol : IPatchedSymbol
    {
        ImmutableArray<IPatchedTopLevelDefinitionSymbol> Definitions { get; }
        ImmutableArray<CanvasSymbol> Canvases { get; }
    }
}

namespace VL.Lang.Symbols
{
    public interface ISubpatchSymbol : IPatchSymbol, ICompoundSymbol
    {
        IReadOnlyCollection<ISymbol> FloodedSymbols { get; }
    }
}

namespace VL.Lang.Symbols
{
    public interface ITypeReferenceSymbol<out T> : IReferenceSymbol<T>, IResolveResult<T>
        where T : ITypeSymbol
    {
        bool Matches(ITypeSymbol typeSymbol);
        IReadOnlyList<IFound<T>> DefinitionCandidates { get; }
    }
}

namespace VL.Core
{
    public interface IInfo
    {
        string Summary { get; }
        string Remarks { get; }
    }

    public interface ITaggedInfo : IInfo
    {
        ImmutableArray<string> Tags { get; }
    }
}

namespace VL.Model
{
    public interface IPatchOrCanvas : ICompound, IElement
    {
        IEnumerable<INodeDefinition> Definitions { get; }
        IEnumerable<ICanvas> Canvases { get; }
    }

    /// <summary>
    /// The out modifier makes this covariant, so an IFound of a derived symbol type can be used
    /// where an IFound of its base is expected.
    /// </summary>
    public interface IFound<out T> where T : ICategorizableSymbol
    {
        T Symbol { get; }
        ImmutableStack<string> FoundVia { get; }

        IFound<T> Push(string symbolSource);
    }
}
