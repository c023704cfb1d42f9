/*
 * Symbol reference to a type, described by its name, version, type arguments, enclosing categories
 * and a compact textual rendering.
 */
using System.Collections.Generic;

namespace VL.Lang.Symbols
{
	public interface ITypeReference<out T> : ISymbolReference<T>
    {
        string Name { get; }
        string Version { get; }
        IEnumerable<ITypeReference<Type>> TypeArguments { get; }
        IEnumerable<IContainerReference> Categories { get; }
        string CompactRendering { get; }
    }
}
