/*
 * Symbol reference to a type: its name, nested type arguments, categories and short text for
 * display.
 */
using System.Collections.Generic;
using System.Collections.Immutable;

namespace VL.Model
{
    public interface ITypeSymbolReference : ISymbolReference
    {
        NameAndVersion Name { get; }

        ImmutableArray<ITypeSymbolReference> TypeArguments { get; }

        IEnumerable<IContainerReference> Categories { get; }

        // For compact rendering in node library
        string CompactRendering { get; }
    }
}
