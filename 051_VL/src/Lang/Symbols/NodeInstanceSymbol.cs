/*
 * Presents one node of a patch instance as its own symbol by wrapping the node symbol it was
 * instantiated from and the containing PatchInstanceSymbol. Most answers forward to
 * OriginalSymbol. Child symbols, pins, control points and patches are mapped to their instance
 * counterparts through RootPatch.GetInstanceSymbol or built as new instance symbols owned by this
 * node. The node definition is cloned with the containing patch's TypeMap and NodeMap, so the
 * instance can differ in types and nodes from the original. Several results are computed on first
 * read and stored in the F-prefixed fields.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.CodeAnalysis.Shared.Extensions;
using VL.Model;

namespace VL.Lang.Symbols
{
    public sealed class NodeInstanceSymbol : NamedInstanceSymbol, INodeSymbol
    {
        /// <summary>
        /// Each of these arrays stays default until first read, which is what the IsDefault checks
        /// below test for.
        /// </summary>
        private ImmutableArray<ISymbol> FSymbols;
        private ImmutableArray<IPinSymbol> FInputs;
        private ImmutableArray<IPinSymbol> FOutputs;
        private ImmutableArray<ILinkSymbol> FIngoingLinks;
        private INodeDefinitionSymbol FNodeDefinition;
        private PatchInstanceSymbol containingPatch;

        public NodeInstanceSymbol(PatchInstanceSymbol containingPatch, INodeSymbol orginalSymbol)
            : base(orginalSymbol)
        {
            this.containingPatch = containingPatch;
        }

        new public INodeSymbol OriginalSymbol => FOriginalSymbol as INodeSymbol;
        new public VL.Model.INode Element => base.Element as VL.Model.INode;
        public PatchInstanceSymbol ContainingPatch => containingPatch;
        /// <summary>
        /// The root is taken from the containing patch, so every nested instance resolves pins and
        /// patches through one shared RootPatch.
        /// </summary>
        public override PatchInstanceSymbol RootPatch => containingPatch.RootPatch;
        public override ISymbol Parent => containingPatch;
        public bool IsAtomic => OriginalSymbol.IsAtomic;
        public bool IsRegion => OriginalSymbol.IsRegion;
        bool INodeSymbol.Skip => OriginalSymbol.Skip;

        /// <summary>
        /// Built once on first read: the original definition is cloned with the containing patch's
        /// type and node maps, and InterlockedHelper.Init stores the clone in FNodeDefinition.
        /// </summary>
        public INodeDefinitionSymbol NodeDefinition => FNodeDefinition ?? 
            InterlockedHelper.Init(ref FNodeDefinition, OriginalSymbol.NodeDefinition.CreateCloneBySubstitution(containingPatch.TypeMap, containingPatch.NodeMap));

        public IEnumerable<IPinSymbol> Pins => Inputs.Concat(Outputs);
        public ImmutableArray<IPinSymbol> Inputs => FInputs.IsDefault ? InterlockedHelper.Init(ref FInputs, OriginalSymbol.Inputs.Select(p => RootPatch.GetInstanceSymbol(p))) : FInputs;
        public ImmutableArray<IPinSymbol> Outputs => FOutputs.IsDefault ? InterlockedHelper.Init(ref FOutputs, OriginalSymbol.Outputs.Select(p => RootPatch.GetInstanceSymbol(p))) : FOutputs;
        /// <summary>
        /// Unlike Inputs and Outputs, the three control point sequences and Patches are not stored,
        /// so every read maps them again.
        /// </summary>
        public IEnumerable<IBorderControlPointSymbol> ControlPoints => OriginalSymbol.ControlPoints.Select(cp => RootPatch.GetInstanceSymbol(cp));
        public IEnumerable<IBorderControlPointSymbol> InputControlPoints => OriginalSymbol.InputControlPoints.Select(cp => RootPatch.GetInstanceSymbol(cp));
        public IEnumerable<IBorderControlPointSymbol> OutputControlPoints => OriginalSymbol.OutputControlPoints.Select(cp => RootPatch.GetInstanceSymbol(cp));
        public ImmutableArray<IPatchSymbol> Patches => (OriginalSymbol as ICompoundSymbol).Patches.Select(p => RootPatch.GetInstanceSymbol(p)).ToImmutableArray();
        public ImmutableArray<IFragmentSymbol> Fragments {
            get {
                // The property returns the empty array only when the original node has no
                // fragments.
                if (OriginalSymbol.Fragments.Any())
                    // would be "the same" as with pins. For pins we are currently only support unspecialized fragments. So providing things like "pin.Type" is not supported.
                    throw new NotImplementedException();
                return ImmutableArray<IFragmentSymbol>.Empty;
            }
        }
        /// <summary>
        /// Each ingoing link of the original is wrapped in a new LinkInstanceSymbol bound to the
        /// containing patch, not looked up in RootPatch.
        /// </summary>
        public IEnumerable<ILinkSymbol> IngoingLinks => FIngoingLinks.IsDefault ? InterlockedHelper.Init(ref FIngoingLinks, OriginalSymbol.IngoingLinks.Select(l => new LinkInstanceSymbol(containingPatch, l))) : FIngoingLinks;

        public ImmutableArray<ISymbol> Symbols => FSymbols.IsDefault ? InterlockedHelper.Init(ref FSymbols, CreateSymbols()) : FSymbols;

        private IEnumerable<ISymbol> CreateSymbols()
        {
            var typeMap = containingPatch.TypeMap;
            var nodeMap = containingPatch.NodeMap;
            // Maps each child symbol of the original to an instance symbol owned by this node or
            // by the containing patch.
            foreach (var i in (OriginalSymbol as ICompoundSymbol).Symbols)
            {
                var r = i.TypeSwitch<ISymbol, IBorderControlPointSymbol, IPinSymbol, IPatchSymbol, IPadSymbol, ISlotSymbol, InstanceSymbol>(
                    cp => new BorderControlPointInstanceSymbol(this, cp),
                    p => new NodePinInstanceSymbol(this, p),
                    p => new PatchInstanceSymbol(RootPatch, this, p, typeMap, nodeMap, containingPatch.InstantiateSlots),
                    p => new PadInstanceSymbol(containingPatch, p),
                    s => new SlotInstanceSymbol(containingPatch, s),
                    _ => default);

                if (r != null)
                    yield return r;
            }
        }

        IPatchSymbol INodeSymbol.TopPatch => RootPatch;

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public override int GetHashCode()
        {
            // Hashing by the original symbol makes instances created from the same node symbol
            // hash alike, whatever patch instance holds them.
            return OriginalSymbol.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (this == obj)
                return true;

            return Equals(obj as NodeInstanceSymbol);
        }
    }
}
