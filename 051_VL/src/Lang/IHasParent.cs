/*
 * Declares two navigation contracts: a covariant Parent whose type must itself expose a parent of
 * that type, so parent chains stay one kind, and lookup of a child by a numeric identity.
 */
using Microsoft.CodeAnalysis;
using System.Collections.Concurrent;
using System.Collections.Immutable;
using System.Reactive.Linq;
using System.Security.Cryptography;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Import;
using VL.Core.Utils;
using VL.Lang.PublicAPI;
using VL.Lang.Symbols;

namespace VL.Lang
{
    public interface IHasParent<out TParent> where TParent : IHasParent<TParent>
    {
        TParent Parent { get; }
    }

    public interface IHasChildren<out TChild>
    {
        TChild GetChild(uint identity);
    }
}
