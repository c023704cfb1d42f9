/*
 * Looks up named symbols of type T by name or by substring.
 */
using System.Collections.Generic;

namespace VL.Lang.Symbols
{
    public interface IResolver
    {
        IEnumerable<T> ResolveByName<T>(string name, bool matchSubString = false) where T : NamedSymbol;
    }
}
