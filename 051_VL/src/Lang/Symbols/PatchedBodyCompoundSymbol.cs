/*
 * Collects a compound's child symbols in a pooled array builder while compiling, then freezes them
 * into an immutable array. Before Freeze, Symbols throws and children are read through GetBuilder,
 * GetSymbols or GetSymbolsAsEnumerable. After Freeze, GetBuilder throws and Symbols works. Freeze
 * recurses into nested body compounds, so freezing one symbol freezes its whole subtree.
 * GetUpdatedElement rebuilds the model compound by swapping in updated elements from the build
 * context's symbol map.
 */
using VL.Core.Utils;
using VL.Model;
using VL.Model.Internal;
using System.Collections.Generic;
using System.Collections.Immutable;
using System;
using Canvas = VL.Model.Internal.Canvas;
using Compound = VL.Model.Internal.Compound;

#nullable enable
namespace VL.Lang.Symbols
{
    public abstract class PatchedBodyCompoundSymbol : PatchedCompoundSymbol
    {
        /// <summary>
        /// Holds children until Freeze, then is reset to default; its null Value is what IsFrozen
        /// tests.
        /// </summary>
        private Pooled<ImmutableArray<ISymbol>.Builder> symbolsBuilder;

        /// <summary>
        /// Stays default until Freeze, which is why the Symbols getter checks IsDefault.
        /// </summary>
        private ImmutableArray<ISymbol> FSymbols;

        public PatchedBodyCompoundSymbol(PatchedCompoundSymbol parent, ICompound element) : base(parent, element)
        {
            this.symbolsBuilder = Pooled.GetArrayBuilder<ISymbol>();
        }

        public override ImmutableArray<ISymbol> Symbols
        {
            get
            {
                if (!FSymbols.IsDefault)
                    return FSymbols;
                throw new InvalidOperationException("Use GetSymbols() while compiling");
            }
        }

        internal bool IsFrozen => symbolsBuilder.Value is null;

        internal void Freeze()
        {
            // The guard makes repeated calls no-ops; without it the cleared builder would be read
            // again.
            if (IsFrozen)
                return;

            // Nested body compounds are frozen before this one, so no descendant keeps a live
            // builder.
            foreach (var symbol in GetBuilder())
            {
                if (symbol is PatchedBodyCompoundSymbol pc)
                    pc.Freeze();
            }

            // ToImmutableAndFree hands the builder back to the pool; clearing the field next stops
            // any later use of it and flips IsFrozen to true.
            FSymbols = symbolsBuilder.ToImmutableAndFree();
            this.symbolsBuilder = default;
        }

        internal ImmutableArray<ISymbol>.Builder GetBuilder() => symbolsBuilder.Value ?? throw new InvalidOperationException("The symbol has been frozen already.");

        /// <summary>
        /// Usable in both states, unlike Symbols, which throws before Freeze.
        /// </summary>
        internal override ReadOnlySpan<ISymbol> GetSymbols()
        {
            if (IsFrozen)
                return FSymbols.AsSpan();
            else
                return symbolsBuilder.Value.AsSpan();
        }

        internal IEnumerable<ISymbol> GetSymbolsAsEnumerable()
        {
            if (IsFrozen)
                return FSymbols;
            else
                return symbolsBuilder.Value;
        }

        internal override void ResolveReferences(Resolver resolver)
        {
            var symbols = GetSymbols();
            for (int i = 0; i < symbols.Length; i++)
            {
                if (symbols[i] is PatchedSymbol s)
                    s.ResolveReferences(resolver);
            }
            // Children resolve their references before this symbol's own, via the base.
            base.ResolveReferences(resolver);
        }

        internal override VL.Model.Internal.Element? GetUpdatedElement(BuildContext context)
        {
            if (Element is Compound compound)
                return UpdateChildrenRecursively(context, compound);

            return null;
        }

        /// <summary>
        /// Canvases are always descended into. Any other child whose identity maps to a
        /// PatchedSymbol is replaced by that symbol's update, or kept when that returns null.
        /// Unmatched children are kept unchanged.
        /// </summary>
        internal static VL.Model.Internal.Compound UpdateChildrenRecursively(BuildContext context, VL.Model.Internal.Compound compound)
        {
            return compound.UpdateChildren(e =>
            {
                // The children are potentially of different type - ensure we update any patched symbols recursively
                if (e is Canvas subC)
                    return UpdateChildrenRecursively(context, subC);

                if (context.SymbolMap.TryGetValue(e.Identity, out var s))
                    if (s is PatchedSymbol ps)
                        return ps.GetUpdatedElement(context) ?? e;

                return e;
            });
        }
    }
}
