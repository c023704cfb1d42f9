/*
 * Wraps original patch, pin and node symbols in instance symbols that stand for their use inside
 * one containing patch or node, forming a tree of instances. An operation patch instance is the
 * root of that tree. It holds the type and node maps and answers ContainingDefinitionPatch with
 * itself. Anonymous patch and subpatch instances obtain the maps, the containing type and the
 * definition patch by walking up through their containing node or patch. Pin types are specialized
 * by substituting through the containing patch's TypeMap. Each Dispatch casts to the interface the
 * instance stands in for, so the matching visitor overload runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Model;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// Describes the usage of a public operation definition in a patch.
    /// </summary>
    sealed internal class OperationPatchInstanceSymbol : PatchInstanceSymbol
    {
        /// <summary>
        /// The maps are stored as given, and every anonymous instance nested below reads these same
        /// maps through its chain of parents.
        /// </summary>
        public OperationPatchInstanceSymbol(IOperationDefinitionSymbol containingOperation, IPatchSymbol orginalSymbol, 
            IReadOnlyDictionary<ITypeSymbol, ITypeSymbol> typeMap,
            IReadOnlyDictionary<INodeDefinitionSymbol, INodeDefinitionSymbol> nodeMap) : base(orginalSymbol)
        {
            ContainingOperation = containingOperation;
            TypeMap = typeMap;
            NodeMap = nodeMap;
        }

        public IOperationDefinitionSymbol ContainingOperation { get; }

        /// <summary>
        /// Returning itself ends the ContainingDefinitionPatch chain that nested anonymous
        /// instances follow upward.
        /// </summary>
        public override PatchInstanceSymbol ContainingDefinitionPatch => this;

        public override IConcreteTypeSymbol ContainingType => ContainingOperation.ContainingType;

        public override ISymbol Parent => ContainingOperation;

        /// <summary>
        /// Pins come from the containing operation rather than from the wrapped patch, as they do
        /// in the anonymous instances. Cast throws if any pin is not an IPinSymbol.
        /// </summary>
        public override IEnumerable<IPinSymbol> Pins => ContainingOperation.GetPins().Cast<IPinSymbol>();

        public override IReadOnlyDictionary<ITypeSymbol, ITypeSymbol> TypeMap { get; }

        public override IReadOnlyDictionary<INodeDefinitionSymbol, INodeDefinitionSymbol> NodeMap { get; }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            // The cast to IPatchSymbol selects the patch overload of Visit.
            return visitor.Visit((IPatchSymbol)this);
        }
    }

    sealed internal class AnonymousPatchInstanceSymbol : PatchInstanceSymbol
    {
        private ImmutableArray<IPinSymbol> FPins;

        public AnonymousPatchInstanceSymbol(NodeInstanceSymbol containingNode, IPatchSymbol orginalSymbol) : base(orginalSymbol)
        {
            ContainingNode = containingNode;
        }

        public NodeInstanceSymbol ContainingNode { get; }

        public override PatchInstanceSymbol ContainingDefinitionPatch
        {
            get
            {
                // Example: a patch inside a node that sits in an operation patch resolves through
                // ContainingNode.ContainingPatch to that operation patch, which returns itself.
                return ContainingNode.ContainingPatch.ContainingDefinitionPatch;
            }
        }

        public override IConcreteTypeSymbol ContainingType => ContainingNode.ContainingPatch.ContainingType;

        public override ISymbol Parent => ContainingNode;

        public override IEnumerable<IPinSymbol> Pins
        {
            // The pin list is kept in FPins through InterlockedHelper.CacheNoLock, with CreatePins
            // supplying the values.
            get { return InterlockedHelper.CacheNoLock(ref FPins, CreatePins); }
        }

        public override IReadOnlyDictionary<INodeDefinitionSymbol, INodeDefinitionSymbol> NodeMap
        {
            get { return ContainingNode.ContainingPatch.NodeMap; }
        }

        private IEnumerable<IPinSymbol> CreatePins()
        {
            // Yields one PatchPinInstanceSymbol per pin of the original patch, in the same order,
            // each pointing back to this instance as its patch. Being an iterator, the wrapping
            // runs only when the sequence is enumerated.
            foreach (var orgPin in OriginalSymbol.Pins)
                yield return new PatchPinInstanceSymbol(this, orgPin);
        }

        public override IReadOnlyDictionary<ITypeSymbol, ITypeSymbol> TypeMap
        {
            get { return ContainingNode.ContainingPatch.TypeMap; }
        }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit((IPatchSymbol)this);
        }
    }

    sealed internal class AnonymousSubPatchInstanceSymbol : PatchInstanceSymbol
    {
        private ImmutableArray<IPinSymbol> FPins;

        /// <summary>
        /// A subpatch instance hangs directly under another patch instance, whereas
        /// AnonymousPatchInstanceSymbol hangs under a node. Both take their maps and containing
        /// type from the patch above them.
        /// </summary>
        public AnonymousSubPatchInstanceSymbol(PatchInstanceSymbol containingPatch, IPatchSymbol orginalSymbol) : base(orginalSymbol)
        {
            ContainingPatch = containingPatch;
        }

        public PatchInstanceSymbol ContainingPatch { get; }

        public override PatchInstanceSymbol ContainingDefinitionPatch
        {
            get
            {
                return ContainingPatch.ContainingDefinitionPatch;
            }
        }

        public override IConcreteTypeSymbol ContainingType => ContainingPatch.ContainingType;

        public override IReadOnlyDictionary<INodeDefinitionSymbol, INodeDefinitionSymbol> NodeMap => ContainingPatch.NodeMap;

        public override ISymbol Parent => ContainingPatch;

        public override IEnumerable<IPinSymbol> Pins
        {
            get { return InterlockedHelper.CacheNoLock(ref FPins, CreatePins); }
        }

        public override IReadOnlyDictionary<ITypeSymbol, ITypeSymbol> TypeMap => ContainingPatch.TypeMap;

        private IEnumerable<IPinSymbol> CreatePins()
        {
            foreach (var orgPin in OriginalSymbol.Pins)
                yield return new PatchPinInstanceSymbol(this, orgPin);
        }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit((IPatchSymbol)this);
        }
    }

    sealed public class PatchPinAndDefinitionInstanceSymbol : DataHubInstanceSymbol, IPatchPinSymbol
    {
        private ITypeSymbol FType;

        public PatchPinAndDefinitionInstanceSymbol(PatchInstanceSymbol containingPatch, IPatchPinSymbol orginalSymbol)
            : base(orginalSymbol)
        {
            ContainingPatch = containingPatch;
        }

        /// <summary>
        /// Gives the wrapped symbol its pin-typed view. The constructor accepts only an
        /// IPatchPinSymbol, so the as-cast finds one.
        /// </summary>
        public new IPatchPinSymbol OriginalSymbol
        {
            get
            {
                return base.OriginalSymbol as IPatchPinSymbol;
            }
        }

        public override PatchInstanceSymbol ContainingPatch { get; }

        public override ISymbol Parent => ContainingPatch;

        public int DefaultPinCount => OriginalSymbol.DefaultPinCount;

        public object DefaultValue => OriginalSymbol.DefaultValue;

        public bool IsInput => OriginalSymbol.IsInput;

        public bool IsOutput => OriginalSymbol.IsOutput;

        public bool IsState => OriginalSymbol.IsState;

        public ITypeSymbol Type
        {
            get
            {
                // The pin type is the original type with its types substituted according to the
                // containing patch's TypeMap, and the result is held in FType through CacheNoLock.
                return InterlockedHelper.CacheNoLock(ref FType, () => OriginalSymbol.Type.CreateCloneBySubstitution(ContainingPatch.TypeMap));
            }
        }
        public IPinDefinitionSymbol Definition => OriginalSymbol.Definition;

        public INodeDefinitionSymbol ContainingNode
        {
            get
            {
                // Returns the nearest ancestor that is a node definition, or null if no ancestor
                // is one.
                return this.GetAncestors().OfType<INodeDefinitionSymbol>().FirstOrDefault();
            }
        }

        /// <summary>
        /// The unspecialized version is the wrapped original pin, while FragmentPin is always null
        /// for this instance.
        /// </summary>
        public IPinDefinitionSymbol UnspecializedVersion => OriginalSymbol;

        public IPinDefinitionSymbol FragmentPin => null;

        public VL.Core.PinVisibility Visibility => ((IPinDefinitionSymbol)OriginalSymbol).Visibility;

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            // Dispatches as a pin definition, not as a patch pin, so visitors handle it through
            // the IPinDefinitionSymbol overload.
            return visitor.Visit((IPinDefinitionSymbol)this);
        }
    }

    sealed public class AtomicNodeIntanceSymbol : NodeInstanceSymbol
    {
        public AtomicNodeIntanceSymbol(PatchInstanceSymbol containingPatch, INodeSymbol orginalSymbol) : base(orginalSymbol)
        {
            ContainingPatch = containingPatch;
        }

        public override PatchInstanceSymbol ContainingPatch { get; }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit((INodeSymbol)this);
        }
    }

    sealed public class ProcessNodeInstanceSymbol : NodeInstanceSymbol
    {
        public ProcessNodeInstanceSymbol(PatchInstanceSymbol containingPatch, INodeSymbol orginalSymbol) : base(orginalSymbol)
        {
            ContainingPatch = containingPatch;
        }

        public override PatchInstanceSymbol ContainingPatch { get; }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit((INodeSymbol)this);
        }
    }

    sealed public class FragmentInstanceSymbol : NodeInstanceSymbol, IFragmentSymbol
    {
        /// <summary>
        /// A fragment must sit inside a process node instance, and its patch and definition patch
        /// are derived from that node.
        /// </summary>
        public FragmentInstanceSymbol(ProcessNodeInstanceSymbol containingNode, IFragmentSymbol orginalSymbol) : base(orginalSymbol)
        {
            ContainingNode = containingNode;
        }

        public new IFragmentSymbol OriginalSymbol
        {
            get
            {
                return base.OriginalSymbol as IFragmentSymbol;
            }
        }

        public ProcessNodeInstanceSymbol ContainingNode { get; }

        public override PatchInstanceSymbol ContainingPatch => ContainingNode.ContainingPatch;

        public PatchInstanceSymbol ContainingDefinitionPatch => ContainingPatch.ContainingDefinitionPatch;

        public bool IsDefault => OriginalSymbol.IsDefault;

        public override ISymbol Parent => ContainingNode;

        /// <summary>
        /// The explicit interface member returns the same containing node, typed as INodeSymbol.
        /// </summary>
        INodeSymbol IFragmentSymbol.Parent => ContainingNode;

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit((IFragmentSymbol)this);
        }

        /// <summary>
        /// A fragment shares the private helper type of its containing process node instead of
        /// having its own.
        /// </summary>
        protected override IConcreteTypeSymbol GetPrivateHelperType()
        {
            return ContainingNode.PrivateHelperType;
        }
    }
}
