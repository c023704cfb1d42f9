/*
 * Represents patch elements that point at a canvas, node definition or patch by identity, and
 * resolves them against a compilation only when needed. RefSymbol records the element's Identity.
 * Its Dispatch resolves the target through the visitor's compilation, falls back to
 * DocSymbols.Compilation, and forwards the visitor to whatever it finds. The generic layer fetches
 * the DocSymbols of the reference's own document from the compilation and lets each subclass
 * search the map that fits its element type. Messages are collected only when the target resolves,
 * and each subclass chooses which of the target's messages appear on the reference.
 */
using System.Collections.Immutable;
using System.Linq;

using VL.Core;
using VL.Model;

namespace VL.Lang.Symbols
{
    abstract class RefSymbol : PatchedSymbol
    {
        internal RefSymbol(PatchedSymbol parentSymbol, IElement element) : base(parentSymbol, element)
        {
            // The id is captured once at construction, and every later lookup uses it.
            ReferencedSymbolId = element.Identity;
        }

        public uint ReferencedSymbolId { get; }

        public abstract PatchedSymbol? Dereference(PreCompilation compilation);

        public override ElementKind Kind => ElementKind.None;

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            // Without a compilation on the visitor, or when neither compilation resolves the
            // target, default(T) is returned.
            if (visitor.Compilation != null)
            {
                var dereferenced = Dereference(visitor.Compilation) ?? Dereference(DocSymbols.Compilation);
                if (dereferenced != null)
                    return dereferenced.Dispatch(visitor);
            }
            return default;
        }
    }

    abstract class RefSymbol<TModel, TSymbol> : RefSymbol 
        where TModel : class, IElement 
        where TSymbol : PatchedSymbol
    {
        internal RefSymbol(PatchedSymbol parentSymbol, TModel element) : base(parentSymbol, element)
        {
        }

        /// <summary>
        /// The base element is cast with as, so this is null if it is not a TModel.
        /// </summary>
        public new TModel Element => base.Element as TModel;

        public sealed override PatchedSymbol? Dereference(PreCompilation compilation) => Dereference_Typed(compilation);

        public TSymbol? Dereference_Typed(PreCompilation compilation)
        {
            // If the compilation holds no symbols for this document, the result is null and
            // DereferenceCore is not called.
            var docSymbols = compilation.GetDocSymbols(DocSymbols.Document);
            return docSymbols == null ? null : DereferenceCore(docSymbols);
        }

        protected abstract TSymbol DereferenceCore(DocSymbols document);

        internal sealed override void CollectMessages(MessageCollectionContext context)
        {
            // An unresolved reference reports no messages.
            if (Dereference(context.Compilation) is TSymbol target)
            {
                CollectMessages(context, target);
            }
        }

        protected abstract void CollectMessages(MessageCollectionContext context, TSymbol s);
    }

    sealed class CanvasReferenceSymbol : RefSymbol<ICanvas, CanvasSymbol>
    {
        public CanvasReferenceSymbol(PatchedSymbol parentSymbol, ICanvas element) : base(parentSymbol, element)
        {
        }

        protected override CanvasSymbol DereferenceCore(DocSymbols document)
        {
            // An id missing from CanvasMap yields null.
            if (document.CanvasMap.TryGetValue(ReferencedSymbolId, out var canvas))
            {
                return canvas;
            }
            return null;
        }

        protected override void CollectMessages(MessageCollectionContext context, CanvasSymbol canvas)
        {
            // The loop stops at the first child with a message of Error severity or above. It then
            // reports one error on the reference, naming the container "group" for group canvases
            // and "category" otherwise.
            foreach (var child in canvas.Symbols)
            {
                if (child is PatchedSymbol s)
                {
                    if (context.GetMessages(s).Any(m => m.Severity >= MessageSeverity.Error))
                    {
                        var containerName = canvas.Element.CanvasType == CanvasType.Group ? "group" : "category";
                        context.Report(
                            NewMessage(
                                Element,
                                MessageSeverity.Error,
                                $"The {containerName} {Element.Name} contains errors.",
                                "",
                                Properties.M.RightClickOpen));
                        // we're done here
                        return;
                    }
                }
            }
        }
    }

    sealed class DefinitionReferenceSymbol : RefSymbol<INodeDefinition, PatchedCategorizableSymbol>
    {
        public DefinitionReferenceSymbol(PatchedSymbol parentSymbol, INodeDefinition element) : base(parentSymbol, element)
        {
        }

        protected override PatchedCategorizableSymbol DereferenceCore(DocSymbols document)
        {
            // An id missing from DefinitionMap yields null. Otherwise the definition is taken from
            // the build item.
            if (document.DefinitionMap.TryGetValue(ReferencedSymbolId, out BuildItem buildItem))
            {
                return buildItem.Definition;
            }
            return null;
        }

        protected override void CollectMessages(MessageCollectionContext context, PatchedCategorizableSymbol s)
        {
            var messages = context.GetMessages(s);
            // For region operation definitions every message of the target is passed on. For any
            // other definition, only messages located at the target's UniqueId are passed on.
            if (s is RegionOperationDefinitionSymbol)
            {
                // collect all recursive messages from the process
                context.ReportRange(messages);
            }
            else
            {
                // filter messages to the ones for this node
                var id = s.UniqueId;
                context.ReportRange(messages.Where(m => m.Location == id));
            }
        }
    }

    sealed class PatchReferenceSymbol : RefSymbol<IPatch, PatchSymbol>
    {
        /// <summary>
        /// mainPatchId stays zero when no main patch is given, which turns off the name-based
        /// fallback in DereferenceCore.
        /// </summary>
        private readonly uint mainPatchId;

        public PatchReferenceSymbol(PatchedSymbol parentSymbol, IPatch element, IPatch? mainPatch = null) : base(parentSymbol, element)
        {
            if (mainPatch != null)
                this.mainPatchId = mainPatch.Identity;
        }

        protected override PatchSymbol DereferenceCore(DocSymbols document)
        {
            // A document without a patch map resolves no patch references.
            if (document.PatchMap is null)
                return null;

            if (document.PatchMap.TryGetValue(ReferencedSymbolId, out var patch))
                return patch;

            // When the id is not in PatchMap, the lookup searches the main patch's child patches.
            // It takes the first child whose element name equals this reference's name, or null if
            // none does.
            if (mainPatchId > 0 && document.PatchMap.TryGetValue(mainPatchId, out var mainPatch))
            {
                // Patch definition is used by another patch - find the reference within the main patch
                return mainPatch.Patches.FirstOrDefault(p => p.Element.Name == Element!.Name);
            }

            return null;
        }

        protected override void CollectMessages(MessageCollectionContext context, PatchSymbol patch)
        {
            // All of the target patch's messages are collected without filtering.
            patch.CollectMessages(context);
        }
    }
}
