/*
 * Covariant reference that resolves to possibly several symbols within a given resolver scope.
 */
using System.Collections.Generic;

namespace VL.Lang.Symbols
{
    public interface ISymbolReference<out T>
    {
        IEnumerable<T> ResolveMany(IResolver scope);
    }
}
