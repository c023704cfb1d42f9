/*
 * Resolves a symbol source from a location string and exposes the platform types.
 */
using System.Diagnostics.CodeAnalysis;
using VL.Lang.Packages;

namespace VL.Lang.Symbols
{
    public interface ISymbolSourceProvider
    {
        IPlatformTypes PlatformTypes { get; }
        ISymbolSource GetSymbolSource(string location);
    }
}
