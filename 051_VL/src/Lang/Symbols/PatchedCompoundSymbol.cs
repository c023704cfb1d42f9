/*
 * Base for named symbols backed by a compound model element that hold child symbols. Message
 * collection, child lookup and the identity map all walk those children. Derived classes supply
 * Symbols and may override GetSymbols to serve children in other states. Patches are empty unless
 * GetPatchesExplicit is overridden.
 */
using System.Collections.Generic;
using System;
using System.Collections.Immutable;
using System.Linq;
using VL.Core.Utils;
using VL.Model;
using System.Diagnostics.CodeAnalysis;
using VL.Core.Diagnostics;

#nullable enable
namespace VL.Lang.Symbols
{
    public abstract class PatchedCompoundSymbol : PatchedNamedSymbol, ICompoundSymbol, IHasChildren<PatchedSymbol>
    {
        /// <summary>
        /// Optionally sets the underlying model element. Used for the actual
        /// instance of a generic type so that FElement is never null in such.
        /// </summary>
        public PatchedCompoundSymbol(PatchedSymbol parent, ICompound element) : base(parent, element)
        {
        }

        /// <summary>
        /// Gets the underlying <see cref="ICompound"/> element from
        /// which this symbol was created.
        /// </summary>
        public new ICompound? Element => base.FElement as ICompound;

        public abstract ImmutableArray<ISymbol> Symbols { get; }

        /// <summary>
        /// Reached only through ICompoundSymbol.Patches; it returns an empty array unless
        /// overridden.
        /// </summary>
        protected virtual ImmutableArray<IPatchSymbol> GetPatchesExplicit() => ImmutableArray<IPatchSymbol>.Empty;

        ImmutableArray<IPatchSymbol> ICompoundSymbol.Patches => GetPatchesExplicit();

        /// <summary>
        /// Overridden by PatchedBodyCompoundSymbol so children can be read before Freeze.
        /// </summary>
        internal virtual ReadOnlySpan<ISymbol> GetSymbols() => Symbols.AsSpan();

        /// <summary>
        /// Reads Symbols, which on a PatchedBodyCompoundSymbol throws until it is frozen. Children
        /// report their messages before this symbol does.
        /// </summary>
        internal override void CollectMessages(MessageCollectionContext context)
        {
            // Collect from children
            foreach (var symbol in Symbols)
                if (symbol is PatchedSymbol s)
                    s.CollectMessages(context);

            base.CollectMessages(context);
        }

        /// <summary>
        /// A linear scan that returns the first child with a matching identity, or null if none
        /// matches.
        /// </summary>
        public PatchedSymbol? GetChild(uint identity)
        {
            foreach (var symbol in Symbols)
            {
                if (symbol is PatchedSymbol ps && ps.Identity == identity)
                    return ps;
            }
            return null;
        }

        /// <summary>
        /// Uses GetSymbols, so it also works on unfrozen body compounds. When two children share an
        /// identity, the first one wins. The caller receives the pooled dictionary.
        /// </summary>
        internal virtual Pooled<Dictionary<uint, PatchedSymbol>> GetLocalSymbolMap()
        {
            var pooled = Pooled.GetDictionary<uint, PatchedSymbol>();
            var dict = pooled.Value;
            var symbols = GetSymbols();
            for (int i = 0; i < symbols.Length; i++)
            {
                if (symbols[i] is PatchedSymbol symbol)
                {
                    var id = symbol.Identity;
                    if (!dict.ContainsKey(id))
                        dict.Add(id, symbol);
                }
            }
            return pooled;
        }
    }
}
