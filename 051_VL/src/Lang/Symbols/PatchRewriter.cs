/*
 * Walks a symbol tree and updates it in place, separating owned children from plain references.
 * Rewrite(Symbol) lets the symbol dispatch to a typed Rewrite, which takes the symbol returned by
 * FetchSymbolToRewrite, rewrites its children and returns it. Lists of owned children go through
 * the list Rewrite, which can replace, expand or drop entries. Symbols owned elsewhere go only
 * through RewriteReference. Each RewriteChildren overload calls the one for its more general kind
 * first, and the base hooks return their input, so subclasses supply the actual change.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// In-place rewrites patch on Symbol level.
    /// A rewrite is either a replacement or an removal (indicated by null).
    /// </summary>
    public class PatchRewriter
    {
        readonly Dispatcher FDispatcher;

        public PatchRewriter()
        {
            FDispatcher = new Dispatcher(this);
        }

        public object Rewrite(Symbol symbol)
        {
            // This is double dispatch: the symbol's Dispatch calls the Dispatcher's Visit for its
            // concrete kind, which lands on the matching typed Rewrite overload.
            return symbol.Dispatch(FDispatcher);
        }

        /// <summary>
        /// This hook runs first in every typed Rewrite. The symbol it returns, not the argument, is
        /// the one whose children are rewritten and which is returned.
        /// </summary>
        public virtual T FetchSymbolToRewrite<T>(T symbol) where T : Symbol
        {
            return symbol;
        }

        public virtual object Rewrite(Constant constant)
        {
            constant = FetchSymbolToRewrite(constant);
            RewriteChildren(constant);
            return constant;
        }

        public virtual object Rewrite(Pad pad)
        {
            pad = FetchSymbolToRewrite(pad);
            RewriteChildren(pad);
            return pad;
        }

        public virtual object Rewrite(ProcessApplication process)
        {
            process = FetchSymbolToRewrite(process);
            RewriteChildren(process);
            return process;
        }

        public virtual object Rewrite(OperationApplication operation)
        {
            operation = FetchSymbolToRewrite(operation);
            RewriteChildren(operation);
            return operation;
        }

        public virtual object Rewrite(Pin pin)
        {
            pin = FetchSymbolToRewrite(pin);
            RewriteChildren(pin);
            return pin;
        }

        public virtual object Rewrite(Region region)
        {
            region = FetchSymbolToRewrite(region);
            RewriteChildren(region);
            return region;
        }

        public virtual object Rewrite(ForLoopRegion region)
        {
            region = FetchSymbolToRewrite(region);
            RewriteChildren(region);
            return region;
        }

        public virtual object Rewrite(ForEachLoopRegion region)
        {
            region = FetchSymbolToRewrite(region);
            RewriteChildren(region);
            return region;
        }

        public virtual object Rewrite(VectorRegion region)
        {
            region = FetchSymbolToRewrite(region);
            RewriteChildren(region);
            return region;
        }

        public virtual object Rewrite(IfElseRegion region)
        {
            region = FetchSymbolToRewrite(region);
            RewriteChildren(region);
            return region;
        }

        public virtual object Rewrite(HigherOrderRegion region)
        {
            region = FetchSymbolToRewrite(region);
            RewriteChildren(region);
            return region;
        }

        public virtual object Rewrite(Link link)
        {
            link = FetchSymbolToRewrite(link);
            RewriteChildren(link);
            return link;
        }

        public virtual object Rewrite(Layer layer)
        {
            layer = FetchSymbolToRewrite(layer);
            RewriteChildren(layer);
            return layer;
        }

        /// <summary>
        /// Returns Patch rather than object, so callers such as the region rewrite can call it
        /// directly and assign the result without a cast.
        /// </summary>
        public virtual Patch Rewrite(Patch patch)
        {
            patch = FetchSymbolToRewrite(patch);
            RewriteChildren(patch);
            return patch;
        }

        public virtual IList<T> Rewrite<T>(IList<T> symbols) where T : Symbol
        {
            // Walks backwards so that removing entry i does not shift the entries still waiting
            // below it, and so that entries appended by an expansion are never rewritten again.
            // With [a, b, c] where b rewrites to null, c is kept, b is dropped, and a is then
            // visited at index 0.
            for (int i = symbols.Count - 1; i >= 0; i--)
            {
                // Because symbols[i] has the static type T, this call resolves to Rewrite(Symbol)
                // and dispatches on the runtime kind.
                var rewritten = Rewrite(symbols[i]);
                if (rewritten != null)
                {
                    // A result that is a sequence of T replaces the single entry with several
                    // symbols. They are added at the end of the list, not at position i.
                    var enumerable = rewritten as IEnumerable<T>;
                    if (enumerable != null)
                    {
                        symbols.RemoveAt(i);
                        symbols.AddRange(enumerable);
                    }
                    else
                    {
                        symbols[i] = (T)rewritten;
                    }
                }
                else
                {
                    symbols.RemoveAt(i);
                }
            }
            return symbols;
        }

        /// <summary>
        /// The base leaves references unchanged, and subclasses map them, for example to copies.
        /// </summary>
        public virtual T RewriteReference<T>(T symbol) where T : Symbol
        {
            return symbol;
        }

        /// <summary>
        /// Edits the given list in place and returns that same list.
        /// </summary>
        public virtual IList<T> RewriteReferences<T>(IList<T> symbols) where T : Symbol
        {
            var count = symbols.Count;
            for (var i = 0; i < count; i++)
            {
                symbols[i] = RewriteReference(symbols[i]);
            }
            return symbols;
        }

        public virtual Dictionary<TKey, TValue> RewriteReferences<TKey, TValue>(Dictionary<TKey, TValue> dictionary) where TKey : Symbol where TValue : Symbol
        {
            // Builds a new dictionary instead of editing the given one. If two keys rewrite to the
            // same symbol, Add throws ArgumentException.
            var result = new Dictionary<TKey, TValue>(dictionary.Count);
            foreach (var pair in dictionary)
            {
                result.Add(RewriteReference(pair.Key), RewriteReference(pair.Value));
            }
            return result;
        }

        public virtual void RewriteChildren(Constant constant)
        {
            // Constants take the pad path, so their owner, related pin and pad, and layer
            // references are rewritten as well.
            RewriteChildren((Pad)constant);
        }

        public virtual void RewriteChildren(Pad pad)
        {
            RewriteChildren((DataHub)pad);
            // These pad references are optional, so only the ones that are set are passed to
            // RewriteReference.
            if (pad.Owner != null)
                pad.Owner = RewriteReference(pad.Owner);
            if (pad.RelatedPin != null)
                pad.RelatedPin = RewriteReference(pad.RelatedPin);
            if (pad.RelatedPad != null)
                pad.RelatedPad = RewriteReference(pad.RelatedPad);
            if (pad.Layer != null)
                pad.Layer = RewriteReference(pad.Layer);
            if (pad.StyleDefiningLayer != null)
                pad.StyleDefiningLayer = RewriteReference(pad.StyleDefiningLayer);
        }

        public virtual void RewriteChildren(DataHub dataHub)
        {
            RewriteChildren((Symbol)dataHub);
            // A source hub owns its connections, so they are fully rewritten and may be replaced
            // or dropped, while a sink only remaps its references. Each link is therefore
            // rewritten once, from its source side. Under a mapping subclass such as the deep
            // copier's Substitutor, the sink then points at the same copy.
            if (dataHub.IsSource)
                dataHub.Connections.AssignFrom(Rewrite(dataHub.Connections));
            else
                dataHub.Connections.AssignFrom(RewriteReferences(dataHub.Connections));
        }

        public virtual void RewriteChildren(Symbol symbol)
        {
            if (symbol.Origins != null)
                symbol.Origins = RewriteReferences(symbol.Origins.ToList());
        }

        public virtual void RewriteChildren(NodeInNode node)
        {
            RewriteChildren((Symbol)node);
            node.Owner = RewriteReference(node.Owner);
            // A node that owns its pins rewrites them fully, just as a source hub does with its
            // links. Otherwise the pins belong elsewhere and only the references are updated.
            if (node.OwnsPins)
            {
                node.Inputs.AssignFrom(Rewrite(node.Inputs));
                node.Outputs.AssignFrom(Rewrite(node.Outputs));
            }
            else
            {
                node.Inputs.AssignFrom(RewriteReferences(node.Inputs));
                node.Outputs.AssignFrom(RewriteReferences(node.Outputs));
            }
        }

        public virtual void RewriteChildren(OperationApplication operation)
        {
            RewriteChildren((NodeInNode)operation);
            if (operation.ProcessApplication != null)
                operation.ProcessApplication = RewriteReference(operation.ProcessApplication);
            if (operation.HigherOrderRegion != null)
                operation.HigherOrderRegion = RewriteReference(operation.HigherOrderRegion);
            if (operation.Layer != null)
                operation.Layer = RewriteReference(operation.Layer);
            if (operation.StyleDefiningLayer != null)
                operation.StyleDefiningLayer = RewriteReference(operation.StyleDefiningLayer);
        }

        public virtual void RewriteChildren(ProcessApplication process)
        {
            // The process's operations are owned by it and are rewritten as whole symbols before
            // the shared node part.
            process.Operations.AssignFrom(Rewrite(process.Operations));
            RewriteChildren((NodeInNode)process);
        }

        public virtual void RewriteChildren(Pin pin)
        {
            RewriteChildren((DataHub)pin);
            pin.Owner = RewriteReference(pin.Owner);
            pin.RelatedPads.AssignFrom(RewriteReferences(pin.RelatedPads));
            if (pin.RelatedPin != null)
                pin.RelatedPin = RewriteReference(pin.RelatedPin);
        }

        public virtual void RewriteChildren(Region region)
        {
            RewriteChildren((NodeInNode)region);
            if (region.Patch != null)
                region.Patch = Rewrite(region.Patch);
            if (region.Layer != null)
                region.Layer = RewriteReference(region.Layer);
            if (region.StyleDefiningLayer != null)
                region.StyleDefiningLayer = RewriteReference(region.StyleDefiningLayer);
        }

        public virtual void RewriteChildren(LoopRegion region)
        {
            RewriteChildren((Region)region);
        }

        public virtual void RewriteChildren(ForLoopRegion region)
        {
            RewriteChildren((LoopRegion)region);
            region.IterationCountPin = RewriteReference(region.IterationCountPin);
        }

        public virtual void RewriteChildren(ForEachLoopRegion region)
        {
            RewriteChildren((LoopRegion)region);
        }

        public virtual void RewriteChildren(VectorRegion region)
        {
            RewriteChildren((Region)region);
            region.SplitAndJoinNodes = RewriteReferences(region.SplitAndJoinNodes);
        }

        public virtual void RewriteChildren(IfElseRegion region)
        {
            RewriteChildren((Region)region);
            region.ConditionPin = RewriteReference(region.ConditionPin);
            region.TrueLayer = RewriteReference(region.TrueLayer);
        }

        public virtual void RewriteChildren(HigherOrderRegion region)
        {
            // The higher-order operation is owned by the region and rewritten through dispatch
            // before the region part. The cast requires the result to remain an
            // OperationApplication.
            region.HigherOrderOperation = (OperationApplication)Rewrite(region.HigherOrderOperation);
            RewriteChildren((Region)region);
        }

        public virtual void RewriteChildren(Layer layer)
        {
            RewriteChildren((Symbol)layer);
            layer.Owner = RewriteReference(layer.Owner);
        }

        public virtual void RewriteChildren(Link link)
        {
            RewriteChildren((Symbol)link);
            // A link only references its hubs, which are owned and rewritten elsewhere.
            link.DataSource = RewriteReference(link.DataSource);
            link.DataSink = RewriteReference(link.DataSink);
        }

        public virtual void RewriteChildren(Patch patch)
        {
            RewriteChildren((Symbol)patch);
            patch.Owner = RewriteReference(patch.Owner);
            // Everything the patch lists is owned by it and fully rewritten; Owner is its only
            // reference.
            patch.Layers.AssignFrom(Rewrite(patch.Layers));
            patch.Constants.AssignFrom(Rewrite(patch.Constants));
            patch.Inlets.AssignFrom(Rewrite(patch.Inlets));
            patch.Outlets.AssignFrom(Rewrite(patch.Outlets));
            patch.Nodes.AssignFrom(Rewrite(patch.Nodes));
        }

        /// <summary>
        /// Bridges Symbol.Dispatch to the rewriter's typed overloads. Each Visit forwards to the
        /// Rewrite for its kind, so any subclass overrides are honoured.
        /// </summary>
        class Dispatcher : IPatchVisitor<object>
        {
            readonly PatchRewriter FRewriter;

            public Dispatcher(PatchRewriter rewriter)
            {
                FRewriter = rewriter;
            }

            public object Visit(Constant constant)
            {
                return FRewriter.Rewrite(constant);
            }

            public object Visit(Pad pad)
            {
                return FRewriter.Rewrite(pad);
            }

            public object Visit(OperationApplication operation)
            {
                return FRewriter.Rewrite(operation);
            }

            public object Visit(Pin pin)
            {
                return FRewriter.Rewrite(pin);
            }

            public object Visit(ForLoopRegion region)
            {
                return FRewriter.Rewrite(region);
            }

            public object Visit(ForEachLoopRegion region)
            {
                return FRewriter.Rewrite(region);
            }

            public object Visit(VectorRegion region)
            {
                return FRewriter.Rewrite(region);
            }

            public object Visit(IfElseRegion region)
            {
                return FRewriter.Rewrite(region);
            }

            public object Visit(Region region)
            {
                return FRewriter.Rewrite(region);
            }

            public object Visit(Patch patch)
            {
                return FRewriter.Rewrite(patch);
            }

            public object Visit(Link link)
            {
                return FRewriter.Rewrite(link);
            }

            public object Visit(ProcessApplication process)
            {
                return FRewriter.Rewrite(process);
            }

            public object Visit(HigherOrderRegion region)
            {
                return FRewriter.Rewrite(region);
            }

            public object Visit(Layer layer)
            {
                return FRewriter.Rewrite(layer);
            }

            public object Visit(ProductTypeField productTypeField)
            {
                throw new System.NotImplementedException();
            }

            public object Visit(Type type)
            {
                throw new System.NotImplementedException();
            }
        }
    }
}
