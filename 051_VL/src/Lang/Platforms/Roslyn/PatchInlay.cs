/*
 * Holds one patched node symbol that is fixed when the object is created.
 */
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.Operations;
using VL.Lang.Symbols;
using IOperation = Microsoft.CodeAnalysis.IOperation;

namespace VL.Lang.Platforms.Roslyn;

internal class PatchInlay
{
    /// <summary>
    /// Required and init-only, so every object initializer must set it and it cannot be reassigned
    /// afterwards.
    /// </summary>
    public required PatchedNodeSymbol Node { get; init; }
}
