/*
 * Deep-copies symbol trees in two passes. The Copier visitor goes over the tree and turns each
 * symbol into a fresh mutable copy. It records every original-to-copy pair in one dictionary, and
 * compound patches and nodes get their child lists replaced with copies. DeepCopy then merges any
 * caller substitutions into that dictionary and runs the Substitutor over the copied tree. The
 * Substitutor points the parents, link endpoints and data hub connections of mutable symbols at
 * the mapped copies. Copying must finish before substituting, because references to symbols not
 * yet copied can only be redirected once the dictionary is complete.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using VL.Model;

namespace VL.Lang.Symbols
{
    public static class Copiers
    {
        /// <summary>
        /// Traverses the given tree in a bottom-up fashion to make copies of all nodes that where passed in.
        /// Performs substitutions in the collected copies.
        /// </summary>
        /// <param name="copies">Pass in specific symbols to be copied. Only these symbols and their ancestors will be copied.</param>
        /// <param name="substitutions">Substitutes symbols after substitutions (e.g. for links to refer to copied pins).</param>
        public static TSymbol DeepCopy<TSymbol>(this TSymbol symbol, Dictionary<ISymbol, ISymbol> copies = null, Dictionary<ISymbol, ISymbol> substitutions = null) where TSymbol : class, ISymbol
        {
            // When the caller passes a dictionary, the Copier writes into that same instance, so
            // the caller's dictionary ends up holding every original-to-copy pair after the call.
            var copyVisitor = new Copier(copies ?? new Dictionary<ISymbol, ISymbol>());
            // The as cast yields null if dispatching returns a symbol that is not a TSymbol.
            var copy = symbol.Dispatch(copyVisitor) as TSymbol;
            copies = copyVisitor.Copies;
            if (substitutions != null)
            {
                foreach (var replacement in substitutions)
                {
                    // A caller substitution overwrites any copy recorded for the same key, so the
                    // supplied replacement wins over the freshly made copy.
                    copies[replacement.Key] = replacement.Value;
                }
            }
            return Substitute(copy, copies);
        }

        /// <summary>
        /// Substitutes symbols in this tree
        /// </summary>
        public static TSymbol Substitute<TSymbol>(this TSymbol symbol, Dictionary<ISymbol, ISymbol> substitutions) where TSymbol : class, ISymbol
        {
            var substitutor = new Substitutor(substitutions);
            return symbol.Dispatch(substitutor) as TSymbol;
        }

        /// <summary>
        /// Builds a new mutable model pin under the given parent with the same kind and name,
        /// carrying over value, tracing id, type annotation and visibility.
        /// </summary>
        public static VL.MutableModel.Pin Copy(this IPin pin, ICompound parent)
        {
            return new VL.MutableModel.Pin(pin.Kind, parent, pin.Name)
            {
                Value = pin.Value,
                TracingId = pin.TracingId,
                TypeAnnotation = pin.TypeAnnotation,
                Visibility = pin.Visibility
            };
        }

        sealed class Copier : SymbolVisitor<ISymbol>
        {
            public readonly Dictionary<ISymbol, ISymbol> Copies;

            public Copier(Dictionary<ISymbol, ISymbol> copies)
            {
                this.Copies = copies;
            }

            /// <summary>
            /// Dictionary.Add throws on a duplicate key. Each Visit checks TryGetValue first, so a
            /// symbol is normally recorded once.
            /// </summary>
            ISymbol CollectAndReturn(ISymbol original, ISymbol copy)
            {
                Copies.Add(original, copy);
                return copy;
            }

            public override ISymbol Visit(IPadSymbol pad)
            {
                ISymbol copy;

                // A symbol already present as a key is not copied again; the mapped value is
                // returned instead. This lets pre-seeded entries supply ready-made copies and
                // keeps a shared symbol from being copied twice.
                if (Copies.TryGetValue(pad, out copy))
                {
                    return copy;
                }

                // The copy is constructed with the original's parent. The Substitutor later
                // redirects Parent to the parent's copy.
                var cp = new Mutable.PadSymbol(pad.Parent, pad.Slot);
                cp.Copy(pad);

                return CollectAndReturn(pad, cp);
            }

            public override ISymbol Visit(IControlPointSymbol controlPoint)
            {
                ISymbol copy;

                if (Copies.TryGetValue(controlPoint, out copy))
                {
                    return copy;
                }

                // Border control points get their own mutable type so the border-specific state is
                // carried over by Copy; all other control points take the plain path.
                var bcp = controlPoint as IBorderControlPointSymbol;
                if (bcp != null)
                {
                    var cp = new Mutable.BorderControlPointSymbol(controlPoint.Kind, controlPoint.Parent, controlPoint.Name);
                    cp.Copy(bcp);
                    return CollectAndReturn(controlPoint, cp);
                }
                else
                {
                    var cp = new Mutable.ControlPointSymbol(controlPoint.Kind, controlPoint.Parent, controlPoint.Name);
                    cp.Copy(controlPoint);
                    return CollectAndReturn(controlPoint, cp);
                }
            }

            public override ISymbol Visit(ISlotSymbol slot)
            {
                ISymbol copy;

                if (Copies.TryGetValue(slot, out copy))
                {
                    return copy;
                }

                // The as cast passes null as the parent when the slot's parent is not a patch.
                var s = new Mutable.SlotSymbol(slot.Parent as IPatchSymbol, slot.Name, slot.Type);
                s.Copy(slot);

                return CollectAndReturn(slot, s);
            }

            public override ISymbol Visit(IPatchSymbol patch)
            {
                ISymbol copy;

                if (Copies.TryGetValue(patch, out copy))
                {
                    return copy;
                }

                var p = new Mutable.PatchSymbol(patch.Kind, patch.Parent, patch.Name);
                p.Copy(patch);

                // Each entry in the copy's Symbols list after Copy is replaced in place by the
                // result of dispatching it. The list therefore ends up holding the children's
                // copies.
                var children = p.Symbols;
                for (int i = 0; i < children.Count; i++)
                    children[i] = children[i].Dispatch(this);

                // The patch is recorded only after its children. This gives the bottom-up order,
                // and it is why children built earlier still name the original parent until
                // substitution.
                return CollectAndReturn(patch, p);
            }

            public override ISymbol Visit(ILinkSymbol link)
            {
                ISymbol copy;

                if (Copies.TryGetValue(link, out copy))
                {
                    return copy;
                }

                // The copy still refers to the original source and sink; they are swapped for
                // their copies during substitution.
                var l = new Mutable.LinkSymbol(link.Parent, link.DataSource, link.DataSink);
                l.Copy(link);
                return CollectAndReturn(link, l);
            }

            public override ISymbol Visit(INodeSymbol node)
            {
                ISymbol copy;

                if (Copies.TryGetValue(node, out copy))
                {
                    return copy;
                }

                var n = new Mutable.NodeSymbol(node.Parent, node.NodeDefinition);
                n.Copy(node);

                var children = n.Symbols;
                // Same in-place child replacement as for patches, so pins and other children of
                // the copied node become copies too.
                for (int i = 0; i < children.Count; i++)
                    children[i] = children[i].Dispatch(this);

                return CollectAndReturn(node, n);
            }

            public override ISymbol Visit(IPinSymbol pin)
            {
                ISymbol copy;

                if (Copies.TryGetValue(pin, out copy))
                {
                    return copy;
                }

                var p = new Mutable.PinSymbol(pin.Parent, pin.Definition);
                p.Copy(pin);
                return CollectAndReturn(pin, p);
            }

            public override ISymbol Visit(IPinDefinitionSymbol pin)
            {
                ISymbol copy;

                if (Copies.TryGetValue(pin, out copy))
                {
                    return copy;
                }

                // Copy is called through Mutable.NamedSymbol, so the member that runs is the one
                // that type exposes.
                var p = new Mutable.PinDefinitionSymbol(pin.ContainingNode, pin.Kind, pin.Name, pin.Type) { IsForeign = pin.IsForeign };
                ((Mutable.NamedSymbol)p).Copy(pin);
                return CollectAndReturn(pin, p);
            }

            /// <summary>
            /// Categories are returned as they are and never recorded in the dictionary.
            /// </summary>
            public override ISymbol Visit(Category category)
            {
                // Categories are immutable, no copy necessary
                return category;
            }
        }

        sealed class Substitutor : SymbolVisitor<ISymbol>
        {
            readonly Dictionary<ISymbol, ISymbol> Substitutions;

            public Substitutor(Dictionary<ISymbol, ISymbol> replacements)
            {
                this.Substitutions = replacements;
            }

            /// <summary>
            /// Only links that resolve to a Mutable.LinkSymbol are rewritten; other link kinds in
            /// the tree are left untouched.
            /// </summary>
            public override ISymbol Visit(ILinkSymbol link)
            {
                // Looking up a copied link normally returns the link itself, because the keys are
                // originals. Its source and sink, which still name originals, are then mapped to
                // their copies.
                if (GetSubstitution(link) is Mutable.LinkSymbol mutableLink)
                {
                    mutableLink.DataSource = GetSubstitution(mutableLink.DataSource);
                    mutableLink.DataSink = GetSubstitution(mutableLink.DataSink);
                }
                return base.Visit(link);
            }

            public override ISymbol Visit(IDataHubSymbol dataHub)
            {
                if (GetSubstitution(dataHub) is Mutable.DataHubSymbol mutableDataHub)
                {
                    // Each connection is replaced by its mapped copy, or left as is when it has no
                    // entry.
                    for (int i = 0; i < mutableDataHub.Connections.Count; i++)
                    {
                        mutableDataHub.Connections[i] = GetSubstitution(mutableDataHub.Connections[i]);
                    }
                }
                return base.Visit(dataHub);
            }

            public override ISymbol Visit(ICompoundSymbol symbol)
            {
                // Children are visited before the compound's own base handling, so the whole
                // subtree gets substituted.
                foreach (var child in symbol.Symbols)
                    child.Dispatch(this);
                return base.Visit(symbol);
            }

            public override ISymbol Visit(ISymbol symbol)
            {
                if (GetSubstitution(symbol) is Mutable.Symbol mutableLink)
                {
                    // Symbols built before their parent still point at the original parent. This
                    // redirects them to the parent's copy.
                    mutableLink.Parent = GetSubstitution(mutableLink.Parent);
                }
                return symbol;
            }

            /// <summary>
            /// Returns null for null input and the symbol itself when it has no entry. It also
            /// returns null when the mapped value is not a TSymbol. Example: with {A→A'}, A gives
            /// A' and B gives B.
            /// </summary>
            TSymbol GetSubstitution<TSymbol>(TSymbol symbol) where TSymbol : class, ISymbol
            {
                if (symbol == null)
                    return null;
                return Substitutions.ValueOrDefault(symbol, symbol) as TSymbol;
            }
        }
    }
}
