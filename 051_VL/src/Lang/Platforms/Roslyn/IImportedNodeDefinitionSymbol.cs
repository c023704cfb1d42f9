/*
 * Adds TypesAreResolveable to imported node definition symbols. The flag tells whether the
 * definition's types can be resolved.
 */
using Microsoft.CodeAnalysis;
using Stride.Core.Mathematics;
using System.Collections.Concurrent;
using System.Reactive.Disposables;
using System.Collections.Immutable;
using VL.Lang.Symbols;
using VL.Lang.Packages;
using VL.Model;

namespace VL.Lang.Platforms.Roslyn
{
    internal partial interface IImportedNodeDefinitionSymbol : INodeDefinitionSymbol
    {
        bool TypesAreResolveable { get; }
    }    
}
