/*
 * Base class and pin wrappers for data hubs seen through a patch instance. Flags and values are
 * forwarded to the original symbol, while links, types and related patches are rebuilt for the
 * instance. Types are cloned with the containing patch's TypeMap, and patches are resolved through
 * the root patch's symbol map. Derived results are built on first read, stored through
 * InterlockedHelper.Init and returned from the field afterwards. Each concrete subclass supplies
 * ContainingPatch, which every lazy member depends on.
 */
using System.Linq;
using System.Collections.Immutable;
using VL.Model;

namespace VL.Lang.Symbols
{
    public abstract class DataHubInstanceSymbol : NamedInstanceSymbol, IDataHubSymbol
    {
        bool global::VL.Lang.Symbols.IDataHubSymbol.IsUserConnected => global::VL.Lang.Symbols.IDataHubSymbolDefaults.IsUserConnected(this);

        public DataHubInstanceSymbol(IDataHubSymbol orginalSymbol)
            : base(orginalSymbol)
        {
        }

        public new IDataHubSymbol OriginalSymbol => 
            FOriginalSymbol as IDataHubSymbol;

        /// <summary>
        /// Sealed, so every data hub uses its patch's root and therefore that root's single symbol
        /// map.
        /// </summary>
        public sealed override PatchInstanceSymbol RootPatch => ContainingPatch.RootPatch;

        public abstract PatchInstanceSymbol ContainingPatch { get; }

        public CompileTimeValue DefaultValue => OriginalSymbol.DefaultValue;

        public bool CanBeSink => OriginalSymbol.CanBeSink;

        public bool CanBeSource => OriginalSymbol.CanBeSource;

        public bool IsSynchronous => OriginalSymbol.IsSynchronous;

        public bool IsConnected => OriginalSymbol.IsConnected;

        public abstract CompileTimeValue Value { get; }

        IDataHub IDataHubSymbol.Element =>
            this.Element as IDataHub;

        ImmutableArray<ILinkSymbol> FIncomingLinks;
        /// <summary>
        /// Each original link is wrapped in a new LinkInstanceSymbol for the containing patch.
        /// These are separate objects from the link instances the patch itself creates. The array
        /// is built once and reused.
        /// </summary>
        public ImmutableArray<ILinkSymbol> IncomingLinks => 
            FIncomingLinks.IsDefault ? 
            InterlockedHelper.Init(ref FIncomingLinks, OriginalSymbol.IncomingLinks.Select(l => new LinkInstanceSymbol(ContainingPatch, l))) :
            FIncomingLinks;

        ImmutableArray<ILinkSymbol> FOutgoingLinks;
        public ImmutableArray<ILinkSymbol> OutgoingLinks =>
            FOutgoingLinks.IsDefault ? 
            InterlockedHelper.Init(ref FOutgoingLinks, OriginalSymbol.OutgoingLinks.Select(l => new LinkInstanceSymbol(ContainingPatch, l))) :
            FOutgoingLinks;

        ITypeSymbol FSourceType;
        /// <summary>
        /// FSourceType holds the sink type, and FSinkeType below holds the source type. Each is a
        /// clone of the original type with replacements from the containing patch's TypeMap.
        /// </summary>
        public ITypeSymbol SinkType =>
            FSourceType ?? 
            InterlockedHelper.Init(ref FSourceType, OriginalSymbol.SinkType.CreateCloneBySubstitution(ContainingPatch.TypeMap));

        ITypeSymbol FSinkeType;
        public ITypeSymbol SourceType =>
            FSinkeType ??
            InterlockedHelper.Init(ref FSinkeType, OriginalSymbol.SourceType.CreateCloneBySubstitution(ContainingPatch.TypeMap));

        /// <summary>
        /// Resolved through the root map on each read and not cached; null when the original patch
        /// has no instance in the map.
        /// </summary>
        public IPatchSymbol SourcePatch => RootPatch.GetInstanceSymbol(OriginalSymbol.SourcePatch);

        public IPatchSymbol SinkPatch => RootPatch.GetInstanceSymbol(OriginalSymbol.SinkPatch);

        public string FragmentId => OriginalSymbol.FragmentId;
    }

    public sealed class PatchPinInstanceSymbol : DataHubInstanceSymbol, IPinSymbol
    {
        bool global::VL.Lang.Symbols.IPinSymbol.IsVisible => global::VL.Lang.Symbols.IPinSymbolDefaults.IsVisible(this);

        public PatchPinInstanceSymbol(PatchInstanceSymbol containingPatch, IPinSymbol orginalSymbol)
            : base(orginalSymbol)
        {
            ContainingPatch = containingPatch;
        }
        public new IPinSymbol OriginalSymbol => FOriginalSymbol as IPinSymbol;

        public override PatchInstanceSymbol ContainingPatch { get; }

        public override ISymbol Parent => this.ContainingPatch;

        public override CompileTimeValue Value => OriginalSymbol.Value;

        public bool IsInput => OriginalSymbol.IsInput;

        public bool IsOutput => OriginalSymbol.IsOutput;

        public bool IsState => OriginalSymbol.IsState;

        public bool IsPinGroupPin => OriginalSymbol.IsPinGroupPin;

        ITypeSymbol FType;
        /// <summary>
        /// A patch pin clones its own type with the TypeMap, whereas a node pin takes its type from
        /// its resolved definition.
        /// </summary>
        public ITypeSymbol Type => FType ?? InterlockedHelper.Init(ref FType, OriginalSymbol.Type.CreateCloneBySubstitution(ContainingPatch.TypeMap));

        public IPinDefinitionSymbol Definition => OriginalSymbol.Definition;

        public PinVisibility Visibility => OriginalSymbol.Visibility;

        public PinExpositionMode Exposition => OriginalSymbol.Exposition;

        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit(this);

        public override int GetHashCode() => OriginalSymbol.GetHashCode();

        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(this, obj))
                return true;
            return Equals(obj as PatchPinInstanceSymbol);
        }
    }
    
    public sealed class NodePinInstanceSymbol : DataHubInstanceSymbol, IPinSymbol
    {
        bool global::VL.Lang.Symbols.IPinSymbol.IsVisible => global::VL.Lang.Symbols.IPinSymbolDefaults.IsVisible(this);

        public NodePinInstanceSymbol(NodeInstanceSymbol containingNode, IDataHubSymbol orginalSymbol)
            : base(orginalSymbol)
        {
            ContainingNode = containingNode;
        }

        public new IPinSymbol OriginalSymbol => FOriginalSymbol as IPinSymbol;

        public NodeInstanceSymbol ContainingNode { get; }

        public override PatchInstanceSymbol ContainingPatch => ContainingNode.ContainingPatch;

        public override ISymbol Parent => ContainingNode;

        public override CompileTimeValue Value => OriginalSymbol.Value;

        public bool IsInput => OriginalSymbol.IsInput;

        public bool IsOutput => OriginalSymbol.IsOutput;

        /// <summary>
        /// IsState, Kind and Type come from the resolved Definition rather than the original pin,
        /// so they follow the containing node's definition.
        /// </summary>
        public bool IsState => Definition.IsState;

        public bool IsPinGroupPin => OriginalSymbol.IsPinGroupPin;

        public override ElementKind Kind => Definition.Kind;

        public ITypeSymbol Type => Definition.Type;

        IPinDefinitionSymbol FDefinition;
        public IPinDefinitionSymbol Definition => 
            FDefinition ?? InterlockedHelper.Init(ref FDefinition, Compute());

        IPinDefinitionSymbol Compute()
        {
            // Chooses the inputs or outputs of the node's definition according to IsInput. An
            // apply pin keeps its original definition. Any other pin is matched by name with
            // Single, which throws when no entry or more than one entry has that name. For
            // example, an input whose original definition is named Value maps to the one entry
            // named Value in NodeDefinition.Inputs.
            var pinDefinitionSymbols = IsInput ? ContainingNode.NodeDefinition.Inputs : ContainingNode.NodeDefinition.Outputs;
            if (PatchAndDataflowHelpers.IsApplyPin(OriginalSymbol))
                return OriginalSymbol.Definition;
      
            return pinDefinitionSymbols.Single(p => p.Name == OriginalSymbol.Definition.Name);
        }

        public PinVisibility Visibility => OriginalSymbol.Visibility;

        public PinExpositionMode Exposition => OriginalSymbol.Exposition;

        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit(this);

        public override int GetHashCode() => OriginalSymbol.GetHashCode();

        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(this, obj))
                return true;
            return Equals(obj as NodePinInstanceSymbol);
        }
    }
}
