/*
 * Wraps a canvas element (a category or group inside a patch) as a compound symbol and works out
 * the category its nodes fall under. The category comes from the canvas type combined with the
 * nearest categorizable ancestor. Both category values are computed on first read and cached in
 * fields. Symbols is built once from the enclosing patch's local symbol map and stored through
 * InterlockedHelper.Init. Message collection gathers the children's messages in a sub-context and,
 * if any of them flow to the parent, adds one summary message on the canvas itself.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.CodeAnalysis;
using VL.Core;
using VL.Core.Import;
using VL.Core.Utils;
using VL.Model;

namespace VL.Lang.Symbols
{
    sealed class CanvasSymbol : PatchedCompoundSymbol, ICanvasSymbol
    {
        /// <summary>
        /// Cache for ParentCategory, null until first read.
        /// </summary>
        CategoryAndSmell FParentCategory;
        /// <summary>
        /// Cache for DefaultCategoryForNodes, which also supplies Smell.
        /// </summary>
        CategoryAndSmell FDefaultCategory;
        ImmutableArray<ISymbol> FSymbols;

        public CanvasSymbol(DocSymbols document, PatchedSymbol parent, ICanvas canvas) : base(parent, canvas)
        {
            DocSymbols = document;
        }

        public override DocSymbols DocSymbols { get; }

        public new ICanvas Element => FElement as ICanvas;

        public override string Name => Element.Name;

        public SymbolSmell Smell => DefaultCategoryForNodes.Smell;

        public CategoryAndSmell ParentCategory => FParentCategory ?? (FParentCategory = GetParentCategory());

        public CategoryAndSmell DefaultCategoryForNodes => FDefaultCategory ?? (FDefaultCategory = GetDefaultCategory());

        public CategoryAndSmell OriginalCategory => ParentCategory;

        public Category MetadataCategory => null;

        public override ElementKind Kind => Element.Kind;

        /// <summary>
        /// Expects every child canvas to have an entry in the document's CanvasMap, keyed by the
        /// child's identity.
        /// </summary>
        public System.Collections.Generic.IEnumerable<CanvasSymbol> Canvases => Element.Children.OfType<ICanvas>().Select(d => DocSymbols.CanvasMap[d.Identity]);

        public override ImmutableArray<ISymbol> Symbols
        {
            get
            {
                ImmutableArray<ISymbol> Compute()
                {
                    // The pooled map is released when the using block ends. Children with no entry
                    // in it are skipped, and the rest keep the order of Element.Children.
                    using (var symbols = GetLocalSymbolMap())
                    {
                        var builder = Pooled.GetArrayBuilder<ISymbol>();
                        // Add valid nodes
                        foreach (var element in Element.Children)
                        {
                            if (symbols.Value.TryGetValue(element.Identity, out var symbol))
                            {
                                builder.Value.Add(symbol);
                            }
                        }
                        return builder.ToImmutableAndFree();
                    }
                }

                // A default (uninitialized) array means the list has not been built yet.
                return this.FSymbols.IsDefault ? InterlockedHelper.Init(ref this.FSymbols, Compute()) : this.FSymbols;
            }
        }

        internal override Pooled<System.Collections.Generic.Dictionary<uint, PatchedSymbol>> GetLocalSymbolMap()
        {
            // A canvas has no symbol map of its own. It borrows the map of the patch referenced by
            // the nearest ancestor with a patch, resolved against the document's compilation, and
            // falls back to the nearest root PatchSymbol ancestor; one of the two has to exist.
            var ancestorPatch = this.GetAncestor<ISymbolWithPatch>()?.PatchReference?.Dereference(DocSymbols.Compilation) as PatchSymbol;
            ancestorPatch ??= this.GetAncestor<PatchSymbol>(p => p.IsRoot);
            return ancestorPatch.GetLocalSymbolMap();
        }

        NameAndVersion ICategorizableSymbol.Name => Name;

        NameAndVersion ICategorizableSymbol.OriginalName => ((ICategorizableSymbol)this).Name;

        string ICategorizableSymbol.FilePath => ICategorizableSymbolDefaults.FilePath(this);

        string ICategorizableSymbol.LookupKey => ICategorizableSymbolDefaults.LookupKey(this);

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit((ICanvasSymbol)this);
        }

        CategoryAndSmell GetParentCategory()
        {
            // Uses the default node category of the nearest categorizable ancestor, or Root when
            // there is none.
            return (this.GetAncestor<ICategorizableSymbol>()?.DefaultCategoryForNodes) ?? CategoryAndSmell.Root;
        }

        /// <summary>
        /// A Category canvas named "Math" nests a "Math" category under the parent category, and a
        /// blank name just passes the parent through. FullCategory takes ManualCategory (or Root)
        /// as given and keeps only the parent's smell. A Group does not change the category, and
        /// any other canvas type throws.
        /// </summary>
        CategoryAndSmell GetDefaultCategory()
        {
            switch (Element.CanvasType)
            {
                case CanvasType.Category:
                    // Ignore empty names
                    if (string.IsNullOrWhiteSpace(Name))
                        return ParentCategory;

                    return Category.GetCategoryAndSmell(Name, ParentCategory);
                case CanvasType.FullCategory:
                    return Category.GetCategoryAndSmell(Element.ManualCategory ?? Category.Root, ParentCategory.Smell);
                case CanvasType.Group:
                    return ParentCategory;
                default:
                    throw new NotImplementedException();
            }
        }

        internal override void CollectMessages(MessageCollectionContext context)
        {
            // Collect all messages below to see whether we want them shown at this level
            var messages = context.CollectMessagesInSubContext(c =>
            {
                base.CollectMessages(c);
            });

            // Don't fail, if the group only contains errors of child patches (they are already flowing up)
            if (messages.Any(m => m.FlowToParent))
            {
                // Push an error closer to where the error happened
                var kind = Element.CanvasType == CanvasType.Group ? "group" : "category";
                // The summary takes the highest severity among the messages that flow to the
                // parent.
                context.Report(NewMessage(Element, messages.Where(m => m.FlowToParent).MaxSeverity(), $"The {kind} {Element.Name} contains errors.", "", Properties.M.RightClickOpen, "", true));
            }
        }
    }
}
