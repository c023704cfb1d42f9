/*
 * Declares a two-value ordering choice, ascending or descending, with no behavior of its own.
 */
using System.Collections.Concurrent;
using System.Collections.Immutable;
using System.Composition;
using System.Reflection.Metadata;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Lang.Symbols;

namespace VL.Lang
{
    public enum ExceptionOrder
    {
        Ascending,
        Descending,
    }
}
