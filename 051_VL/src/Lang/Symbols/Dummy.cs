/*
 * Supplies shared, inert placeholder objects for the symbol layer and the model layer, exposed as
 * static readonly fields of Dummy plus two factory methods. Every nested placeholder class derives
 * from Dummy, and the placeholders point at one another through those fields: pin symbols lead to
 * the shared pin definition, pin definitions to the shared operation definition and pin symbol,
 * nodes and data hubs to the shared patch symbol, and typed members to the shared type symbol.
 * Most members answer with an empty collection, null, false, zero or a fixed name, and the
 * invalidation streams complete without items, so code that walks or subscribes to a placeholder
 * finds nothing further. Members written as explicit interface implementations hand the
 * placeholder to the matching Defaults helper. No placeholder has state that changes after
 * construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// Abstract, so only the nested placeholder classes below are instantiated; C# runs the static
    /// field initializers in declaration order the first time the type is used.
    /// </summary>
    public abstract class Dummy
    {
        /// <summary>
        /// The one source every dummy symbol reports through ISymbol.SymbolSource; its FilePath and
        /// Description keep their empty-string defaults.
        /// </summary>
        public static readonly ISymbolSource SymbolSource = new DummySymbolSource();

        /// <summary>
        /// Returned as TopPatch and StatefulPatch of node placeholders and as SinkPatch and
        /// SourcePatch of data-hub placeholders.
        /// </summary>
        public static readonly IPatchSymbol PatchSymbol = new DummyPatchSymbol();

        /// <summary>
        /// The pin definition placeholder returns this as PinInPatch, and its Definition returns
        /// that pin definition again, so following the two in turn never reaches null.
        /// </summary>
        public static readonly IPinSymbol PinSymbol = new DummyPinSymbol();

        /// <summary>
        /// Several other placeholders point back to this field, such as pin containing node and node
        /// definition. It is declared before them so they see it set when they
        /// read it.
        /// </summary>
        public static readonly IOperationDefinitionSymbol OperationDefinitionSymbol = new DummyOperationDefinitionSymbol();
        public static readonly IProcessDefinitionSymbol ProcessDefinitionSymbol = new DummyProcessDefinitionSymbol();

        /// <summary>
        /// Selects the shared placeholder by kind: true yields ProcessDefinitionSymbol, false
        /// yields OperationDefinitionSymbol; no new object is created.
        /// </summary>
        public static INodeDefinitionSymbol GetDummyNode(bool isProcess)
        {
            if (isProcess)
                return ProcessDefinitionSymbol;
            else
                return OperationDefinitionSymbol;
        }

        /// <summary>
        /// Creates a new source on each call instead of returning the shared SymbolSource, so two
        /// calls with the same arguments give distinct objects. FileNameWithExtension stays empty
        /// even when filePath contains a file name.
        /// </summary>
        public static ISymbolSource GetSymbolSource(string filePath, string description)
        {
            return new DummySymbolSource() { FilePath = filePath, Description = description };
        }

        /// <summary>
        /// Returned by the pin symbol as Definition, InstancedDefinition, RawDefinition and
        /// UnifiedDefinition, so that pin's input, output, state, type and visibility answers come
        /// from here.
        /// </summary>
        public static readonly IPinDefinitionSymbol PinDefinitionSymbol = new DummyPinDefinitionSymbol();

        /// <summary>
        /// Serves as pin type, containing type of node definitions, state and target type of the
        /// process placeholder, and sink and source type of data hubs.
        /// </summary>
        public static readonly IConcreteTypeSymbol TypeSymbol = new DummyConcreteTypeSymbol();

        /// <summary>
        /// Model-side pin: hidden, neither input nor output nor state pin, with no links.
        /// </summary>
        public static readonly VL.Model.IPin Pin = new DummyPin();

        /// <summary>
        /// Returned by PatchSymbol.PatchDescription; has no pins, children or sub patches.
        /// </summary>
        public static readonly VL.Model.IPatch Patch = new DummyPatch();

        /// <summary>
        /// Model-side canvas of type Group named "Dummy", with no definitions, canvases or
        /// children.
        /// </summary>
        public static readonly VL.Model.ICanvas Canvas = new DummyCanvas();

        sealed class DummySymbolSource : Dummy, ISymbolSource
        {
            /// <summary>
            /// Each explicit implementation here passes this placeholder to ISymbolSourceDefaults,
            /// so these answers come from that helper rather than from this class.
            /// </summary>
            global::System.Collections.Immutable.ImmutableArray<global::VL.Lang.Message> global::VL.Lang.Symbols.ISymbolSource.Messages => global::VL.Lang.Symbols.ISymbolSourceDefaults.Messages(this);

            global::System.Collections.Immutable.ImmutableArray<global::VL.Lang.Symbols.SymbolSourceReference> global::VL.Lang.Symbols.ISymbolSource.AllReferences => global::VL.Lang.Symbols.ISymbolSourceDefaults.AllReferences(this);

            global::System.Reflection.Assembly? global::VL.Lang.Symbols.ISymbolSource.InitializerAssembly => global::VL.Lang.Symbols.ISymbolSourceDefaults.InitializerAssembly(this);

            global::VL.Lang.Symbols.ISymbolSource? global::VL.Lang.Symbols.ISymbolSource.Parent => global::VL.Lang.Symbols.ISymbolSourceDefaults.Parent(this);

            string global::VL.Lang.Symbols.ISymbolSource.Identifier => global::VL.Lang.Symbols.ISymbolSourceDefaults.Identifier(this);

            /// <summary>
            /// Init-only, so FilePath and Description can be given only when the object is created,
            /// as GetSymbolSource does.
            /// </summary>
            public string FilePath { get; init; } = string.Empty;

            /// <summary>
            /// Fixed empty string; it is not derived from FilePath.
            /// </summary>
            public string FileNameWithExtension => string.Empty;

            public string Description { get; init; } = string.Empty;

            public VL.Lang.Packages.PackageInfo? Package => null;

            public bool IsForeign => false;

            /// <summary>
            /// Observable.Empty completes immediately without emitting, so subscribers get
            /// OnCompleted and never an invalidation.
            /// </summary>
            public IObservable<ICategorizableSymbol> SymbolInvalidated => Observable.Empty<ICategorizableSymbol>();

            public IObservable<ISymbolSource> SymbolSourceInvalidated => Observable.Empty<ISymbolSource>();

            /// <summary>
            /// Builds a new empty lookup on each access; indexing it with any key gives an empty
            /// sequence rather than throwing.
            /// </summary>
            public ILookup<string, ICategorizableSymbol> DefinedSymbols => System.Collections.Immutable.ImmutableArray<ICategorizableSymbol>.Empty.ToLookup(d => d.LookupKey);

            public System.Collections.Immutable.ImmutableArray<SymbolSourceReference> References => System.Collections.Immutable.ImmutableArray<SymbolSourceReference>.Empty;

            public VL.Core.SymbolSourceKind Kind => VL.Core.SymbolSourceKind.VisualLispCode;

            public ISymbolSourceProvider? SymbolSourceProvider => null;

            /// <summary>
            /// Returns null for every path, including empty or null.
            /// </summary>
            public ISymbolSource? SymbolSourceForPath(string path)
            {
                return null;
            }

            /// <summary>
            /// Writes nothing, whatever the export context holds.
            /// </summary>
            public void Export(VL.Core.ExportContext exportContext)
            {
            }
        }

        /// <summary>
        /// Common base of the symbol placeholders: no model element, tracing id 0, default unique
        /// id, marked unused, and owned by the shared SymbolSource.
        /// </summary>
        abstract class DummySymbol : Dummy, ISymbol
        {
            global::VL.Lang.Symbols.IPatchSymbol? global::VL.Lang.Symbols.ISymbol.AssignedTo => global::VL.Lang.Symbols.ISymbolDefaults.AssignedTo(this);

            /// <summary>
            /// Each concrete placeholder implements this as visitor.Visit(this), so overload
            /// resolution picks the Visit overload for that class's own interface.
            /// </summary>
            public abstract T Dispatch<T>(ISymbolVisitor<T> visitor);

            public Model.IElement? Element => null;

            /// <summary>
            /// Always the shared static source, even for symbols handed out next to a source made
            /// by GetSymbolSource.
            /// </summary>
            ISymbolSource ISymbol.SymbolSource => SymbolSource;

            public uint TracingId => 0;

            public bool IsUnused => true;

            public virtual VL.Model.ElementKind Kind => VL.Model.ElementKind.None;

            public ISymbol? Parent => null;

            public System.Collections.Immutable.ImmutableArray<AttributeData> Attributes => System.Collections.Immutable.ImmutableArray<AttributeData>.Empty;

            VL.Core.UniqueId ISymbol.UniqueId => default;
        }

        /// <summary>
        /// Adds naming: no summary, remarks or tags, MetadataName fixed to "Dummy", and a Name that
        /// categorizable subclasses replace.
        /// </summary>
        abstract class DummyNamedSymbol : DummySymbol, INamedSymbol
        {
            public virtual string Name => VL.Model.NameAndVersion.Dummy;

            public string? Summary => null;

            public string? Remarks => null;

            public System.Collections.Immutable.ImmutableArray<string> Tags => System.Collections.Immutable.ImmutableArray<string>.Empty;

            public string MetadataName => "Dummy";

        }

        /// <summary>
        /// Places the placeholder at the root category with no smell; both
        /// ICategorizableSymbol.Name and OriginalName come from NameAndVersion.
        /// </summary>
        abstract class DummyCategorizableSymbol : DummyNamedSymbol, ICategorizableSymbol
        {
            string global::VL.Lang.Symbols.ICategorizableSymbol.FilePath => global::VL.Lang.Symbols.ICategorizableSymbolDefaults.FilePath(this);

            string global::VL.Lang.Symbols.ICategorizableSymbol.LookupKey => global::VL.Lang.Symbols.ICategorizableSymbolDefaults.LookupKey(this);

            /// <summary>
            /// Recomputed on every access from Name and the root category; it changes only when a
            /// subclass overrides NameAndVersion.
            /// </summary>
            public CategoryAndSmell DefaultCategoryForNodes => Category.GetCategoryAndSmell(Name, ParentCategory);

            public CategoryAndSmell ParentCategory => CategoryAndSmell.Root;

            public virtual VL.Model.NameAndVersion NameAndVersion => VL.Model.NameAndVersion.Dummy;

            /// <summary>
            /// Sealed so Name always follows NameAndVersion; DummyTypeSymbol overriding
            /// NameAndVersion therefore changes its Name as well.
            /// </summary>
            public sealed override string Name => NameAndVersion;

            public VL.Core.SymbolSmell Smell => VL.Core.SymbolSmell.None;

            public CategoryAndSmell OriginalCategory => ParentCategory;

            public Category MetadataCategory => Category.Root;

            VL.Model.NameAndVersion ICategorizableSymbol.Name => NameAndVersion;

            /// <summary>
            /// Reads the interface Name, which returns NameAndVersion, so the original name always
            /// equals the current name.
            /// </summary>
            VL.Model.NameAndVersion ICategorizableSymbol.OriginalName => ((ICategorizableSymbol)this).Name;
        }

        /// <summary>
        /// Definitions report no messages, no docs and no model node, and are neither patched nor
        /// foreign.
        /// </summary>
        abstract class DummyDefinitionSymbol : DummyCategorizableSymbol, IDefinitionSymbol
        {
            public DocSymbols? DocSymbols => null;

            /// <summary>
            /// Adds nothing to the context, matching the empty Messages array.
            /// </summary>
            public void CollectMessages(MessageCollectionContext context)
            {
            }

            public bool IsPatched => false;

            public bool IsForeign => false;

            public bool HasIndirectionInTargetCode => false;

            public VL.Model.INodeDefinition? Node => null;

            public System.Collections.Immutable.ImmutableArray<Message> Messages => System.Collections.Immutable.ImmutableArray<Message>.Empty;
        }

        /// <summary>
        /// Placeholder pin definition that claims no direction: IsInput, IsOutput and IsState are
        /// all false and IsValid is false.
        /// </summary>
        sealed class DummyPinDefinitionSymbol : DummyNamedSymbol, IPinDefinitionSymbol
        {
            global::VL.Model.PinGroupEditModes? global::VL.Lang.Symbols.IPinDefinitionSymbol.PinGroupEditMode => global::VL.Lang.Symbols.IPinDefinitionSymbolDefaults.PinGroupEditMode(this);

            /// <summary>
            /// Points at the shared operation definition, although that definition lists no inputs
            /// or outputs, so this pin is not found among its pins.
            /// </summary>
            public INodeDefinitionSymbol ContainingNode => OperationDefinitionSymbol;

            public VL.Model.CompileTimeValue? DefaultValue => null;

            public override T Dispatch<T>(ISymbolVisitor<T> visitor)
            {
                return visitor.Visit(this);
            }

            public bool IsInput => false;

            public bool IsOutput => false;

            public bool IsState => false;

            public bool IsSynchronous => true;

            public bool IsValid => false;

            /// <summary>
            /// -1 marks that the pin has no position among a node's pins.
            /// </summary>
            public int Ordinal => -1;

            public VL.Model.PinGroupKind PinGroupKind => VL.Model.PinGroupKind.None;

            public int PinGroupDefaultCount => 0;

            public ITypeSymbol Type => TypeSymbol;

            public IPinDefinitionSymbol? UnspecializedVersion => null;

            public VL.Model.PinVisibility Visibility => VL.Model.PinVisibility.Optional;

            public VL.Model.PinExpositionMode Exposition => VL.Model.PinExpositionMode.None;

            public ParameterModifier Modifier => ParameterModifier.None;

            /// <summary>
            /// Closes the loop with DummyPinSymbol.Definition; see the PinSymbol field.
            /// </summary>
            public IPinSymbol? PinInPatch => Dummy.PinSymbol;

            public string? FragmentId => null;
        }

        /// <summary>
        /// Empty patch placeholder: no pins, sub patches or symbols, an empty execution graph, and
        /// the model patch placeholder as its description.
        /// </summary>
        sealed class DummyPatchSymbol : DummyNamedSymbol, IPatchSymbol
        {
            public System.Collections.Immutable.ImmutableArray<IPinSymbol> Inputs => System.Collections.Immutable.ImmutableArray<IPinSymbol>.Empty;

            public System.Collections.Immutable.ImmutableArray<IPinSymbol> Outputs => System.Collections.Immutable.ImmutableArray<IPinSymbol>.Empty;

            public System.Collections.Immutable.ImmutableArray<IPatchSymbol> Patches => System.Collections.Immutable.ImmutableArray<IPatchSymbol>.Empty;

            public System.Collections.Immutable.ImmutableArray<ISymbol> Symbols => System.Collections.Immutable.ImmutableArray<ISymbol>.Empty;

            public bool IsStateful => false;

            public bool IsRequired => false;

            public bool IsDefault => false;

            public bool IsDebug => false;

            public VL.Model.IPatch PatchDescription => Dummy.Patch;

            public ExecutionGraph Graph => ExecutionGraph.Empty;

            /// <summary>
            /// Returns a new empty set on each access, so anything a caller adds is not seen by the
            /// next reader.
            /// </summary>
            public HashSet<ISymbol> FloodedSymbols => new HashSet<ISymbol>();

            public IConcreteTypeSymbol? DelegateType => null;

            public override T Dispatch<T>(ISymbolVisitor<T> visitor)
            {
                return visitor.Visit(this);
            }
        }

        /// <summary>
        /// Node placeholder whose definition is the operation placeholder and whose patches are the
        /// shared patch symbol; it lists no pins, links, control points or fragments.
        /// </summary>
        class DummyNodeSymbol : DummyNamedSymbol, INodeSymbol
        {
            public IEnumerable<IBorderControlPointSymbol> ControlPoints => Enumerable.Empty<IBorderControlPointSymbol>();

            public IEnumerable<ILinkSymbol> IngoingLinks => Enumerable.Empty<ILinkSymbol>();

            public IEnumerable<IBorderControlPointSymbol> InputControlPoints => Enumerable.Empty<IBorderControlPointSymbol>();

            public System.Collections.Immutable.ImmutableArray<IPinSymbol> Inputs => System.Collections.Immutable.ImmutableArray<IPinSymbol>.Empty;

            /// <summary>
            /// Hides the base Element with a narrower type; the base returns null, so this is null
            /// too.
            /// </summary>
            public new Model.INode? Element => base.Element as Model.INode;

            public bool IsRegion => false;

            public bool IsAtomic => false;

            public  INodeDefinitionSymbol NodeDefinition => Dummy.OperationDefinitionSymbol;

            public IEnumerable<IBorderControlPointSymbol> OutputControlPoints => Enumerable.Empty<IBorderControlPointSymbol>();

            public System.Collections.Immutable.ImmutableArray<IPinSymbol> Outputs => System.Collections.Immutable.ImmutableArray<IPinSymbol>.Empty;

            public System.Collections.Immutable.ImmutableArray<IPatchSymbol> Patches => System.Collections.Immutable.ImmutableArray<IPatchSymbol>.Empty;

            public IEnumerable<IPinSymbol> Pins => Enumerable.Empty<IPinSymbol>();

            public IPatchSymbol TopPatch => PatchSymbol;

            public IPatchSymbol StatefulPatch => PatchSymbol;

            public System.Collections.Immutable.ImmutableArray<ISymbol> Symbols => System.Collections.Immutable.ImmutableArray<ISymbol>.Empty;

            public System.Collections.Immutable.ImmutableArray<IFragmentSymbol> Fragments => System.Collections.Immutable.ImmutableArray<IFragmentSymbol>.Empty;

            bool INodeSymbol.Skip => false;

            public override T Dispatch<T>(ISymbolVisitor<T> visitor)
            {
                return visitor.Visit(this);
            }
        }

        /// <summary>
        /// Shared shape of both node definition placeholders: no pins, type parameters, node
        /// parameters or region, and pins reported as not ready.
        /// </summary>
        abstract class DummyNodeDefinitionSymbol : DummyDefinitionSymbol, INodeDefinitionSymbol
        {
            /// <summary>
            /// Passes this placeholder to INodeDefinitionSymbolDefaults for the editor action.
            /// </summary>
            global::System.Func<bool>? global::VL.Lang.Symbols.INodeDefinitionSymbol.OpenEditorAction => global::VL.Lang.Symbols.INodeDefinitionSymbolDefaults.OpenEditorAction(this);

            public abstract MemberType MemberType { get; }

            public System.Collections.Immutable.ImmutableArray<VL.Model.ElementKind> ApplicationKinds => System.Collections.Immutable.ImmutableArray<VL.Model.ElementKind>.Empty;

            public IConcreteTypeSymbol ContainingType => TypeSymbol;

            public System.Collections.Immutable.ImmutableArray<IPinDefinitionSymbol> Inputs => System.Collections.Immutable.ImmutableArray<IPinDefinitionSymbol>.Empty;

            /// <summary>
            /// Virtual so the operation placeholder can report true while the process placeholder
            /// keeps false.
            /// </summary>
            public virtual bool IsAtomic => false;

            public bool IsAdaptiveLeave => false;

            public bool IsBoundToType => false;

            public bool IsGeneric => false;

            public System.Collections.Immutable.ImmutableArray<INodeDefinitionSymbol> NodeParameters => System.Collections.Immutable.ImmutableArray<INodeDefinitionSymbol>.Empty;

            public System.Collections.Immutable.ImmutableArray<IPinDefinitionSymbol> Outputs => System.Collections.Immutable.ImmutableArray<IPinDefinitionSymbol>.Empty;

            public bool PinsAreReady => false;

            public bool ShowCategory => false;

            public System.Collections.Immutable.ImmutableArray<ITypeSymbol> TypeArguments => System.Collections.Immutable.ImmutableArray<ITypeSymbol>.Empty;

            public System.Collections.Immutable.ImmutableArray<ITypeParameterSymbol> TypeParameters => System.Collections.Immutable.ImmutableArray<ITypeParameterSymbol>.Empty;

            public IRegionDefinitionSymbol? Region => null;
        }

        /// <summary>
        /// Operation placeholder reached through OperationDefinitionSymbol, GetDummyNode(false),
        /// pin ContainingNode and node NodeDefinition.
        /// </summary>
        sealed class DummyOperationDefinitionSymbol : DummyNodeDefinitionSymbol, IOperationDefinitionSymbol
        {
            /// <summary>
            /// Implements nothing, so a loop that follows ImplementationOf until it reaches null
            /// ends on this placeholder.
            /// </summary>
            public IOperationDefinitionSymbol? ImplementationOf => null;

            public bool IsAbstract => false;

            public bool IsDefaultFragment => false;

            /// <summary>
            /// The one node-definition placeholder reported as atomic; GetDummyNode(true) still
            /// returns a non-atomic definition.
            /// </summary>
            public override bool IsAtomic => true;

            public bool IsOverride => false;

            public bool IsStatic => false;

            public bool IsTracingEnabled => false;

            public bool IsVirtual => false;

            public bool NeverInline => false;

            /// <summary>
            /// Method distinguishes it from the process placeholder, whose MemberType is None.
            /// </summary>
            public override MemberType MemberType => MemberType.Method;

            public override T Dispatch<T>(ISymbolVisitor<T> visitor)
            {
                return visitor.Visit(this);
            }

            /// <summary>
            /// Null for every compilation, including null.
            /// </summary>
            public IPatchSymbol? GetPatch(PreCompilation compilation) => null;
        }

        /// <summary>
        /// Process placeholder with no operations; its state and target types are both the shared
        /// type symbol.
        /// </summary>
        sealed class DummyProcessDefinitionSymbol : DummyNodeDefinitionSymbol, IProcessDefinitionSymbol
        {
            public override MemberType MemberType => MemberType.None;

            public IConcreteTypeSymbol StateType => TypeSymbol;

            public IConcreteTypeSymbol TargetType => TypeSymbol;

            public System.Collections.Immutable.ImmutableArray<IOperationDefinitionSymbol> Operations => System.Collections.Immutable.ImmutableArray<IOperationDefinitionSymbol>.Empty;

            public override T Dispatch<T>(ISymbolVisitor<T> visitor)
            {
                return visitor.Visit(this);
            }
        }

        /// <summary>
        /// Type placeholder named after NameAndVersion.NoType, with no supertypes or interfaces.
        /// </summary>
        abstract class DummyTypeSymbol : DummyDefinitionSymbol, ITypeSymbol
        {
            global::VL.Lang.Symbols.SpecialType global::VL.Lang.Symbols.ITypeSymbol.SpecialType => global::VL.Lang.Symbols.ITypeSymbolDefaults.SpecialType(this);

            /// <summary>
            /// Because Name is sealed to follow NameAndVersion, type placeholders are named NoType
            /// while other dummy symbols use NameAndVersion.Dummy.
            /// </summary>
            public override VL.Model.NameAndVersion NameAndVersion => VL.Model.NameAndVersion.NoType;

            public System.Collections.Immutable.ImmutableArray<IConcreteTypeSymbol> DirectSuperTypes => System.Collections.Immutable.ImmutableArray<IConcreteTypeSymbol>.Empty;

            public IEnumerable<IConcreteTypeSymbol> Interfaces => Enumerable.Empty<IConcreteTypeSymbol>();

            /// <summary>
            /// Compares by identity, so the shared TypeSymbol equals only itself and no real type
            /// symbol.
            /// </summary>
            public bool Equals(ITypeSymbol? other)
            {
                return this == other;
            }


        }

        /// <summary>
        /// Concrete type placeholder behind the TypeSymbol field: not generic, no members,
        /// supertypes, nested types or type parameters.
        /// </summary>
        class DummyConcreteTypeSymbol : DummyTypeSymbol, IConcreteTypeSymbol
        {
            /// <summary>
            /// These explicit members pass this placeholder to IConcreteTypeSymbolDefaults, so
            /// slots, properties and the enum underlying type come from that helper.
            /// </summary>
            global::System.Collections.Immutable.ImmutableArray<global::VL.Lang.Symbols.ISlotSymbol> global::VL.Lang.Symbols.IConcreteTypeSymbol.Slots => global::VL.Lang.Symbols.IConcreteTypeSymbolDefaults.Slots(this);

            bool global::VL.Lang.Symbols.IConcreteTypeSymbol.ImplementsMonadicValueInterfaceDirectly => global::VL.Lang.Symbols.IConcreteTypeSymbolDefaults.ImplementsMonadicValueInterfaceDirectly(this);

            global::VL.Core.IMonadicTypeFilter? global::VL.Lang.Symbols.IConcreteTypeSymbol.MonadicTypeFilter => global::VL.Lang.Symbols.IConcreteTypeSymbolDefaults.MonadicTypeFilter(this);

            bool global::VL.Lang.Symbols.IConcreteTypeSymbol.IsUnmanagedType => global::VL.Lang.Symbols.IConcreteTypeSymbolDefaults.IsUnmanagedType(this);

            global::System.Collections.Immutable.ImmutableArray<global::VL.Lang.Symbols.IPropertySymbol> global::VL.Lang.Symbols.IConcreteTypeSymbol.Properties => global::VL.Lang.Symbols.IConcreteTypeSymbolDefaults.Properties(this);

            global::VL.Lang.Symbols.IConcreteTypeSymbol global::VL.Lang.Symbols.IConcreteTypeSymbol.EnumUnderlyingType => global::VL.Lang.Symbols.IConcreteTypeSymbolDefaults.EnumUnderlyingType(this);

            public System.Collections.Immutable.ImmutableArray<IConcreteTypeSymbol> AllSuperTypes => System.Collections.Immutable.ImmutableArray<IConcreteTypeSymbol>.Empty;

            public System.Collections.Immutable.ImmutableArray<ITypeSymbol> Arguments => System.Collections.Immutable.ImmutableArray<ITypeSymbol>.Empty;

            public IConcreteTypeSymbol? ContainingType => null;

            public IConcreteTypeSymbol? Definition => null;

            public System.Collections.Immutable.ImmutableArray<IFieldDefinitionSymbol> Fields => System.Collections.Immutable.ImmutableArray<IFieldDefinitionSymbol>.Empty;

            public IOperationDefinitionSymbol? DefaultOperation => null;

            public bool IsAbstract => false;

            public bool IsAllowedInTypeConstraint => false;

            public bool IsSealed => false;

            public bool IsRefLikeType => false;

            public bool IsBoundToType => false;

            public bool IsInterface => false;

            public bool IsGeneric => false;

            /// <summary>
            /// Reported as an immutable definition, while every other flag in this class is false.
            /// </summary>
            public bool IsImmutableDefinition => true;

            public bool IsNested => false;

            public bool IsTypeInstance => false;

            public bool IsValueType => false;

            public bool IsStatic => false;

            public bool IsTuple => false;

            /// <summary>
            /// Rank 0 goes with IsTuple and IsGeneric being false: the placeholder is a plain type
            /// with no array dimensions.
            /// </summary>
            public uint Rank => 0;

            public System.Collections.Immutable.ImmutableArray<IConcreteTypeSymbol> NestedTypes => System.Collections.Immutable.ImmutableArray<IConcreteTypeSymbol>.Empty;

            public System.Collections.Immutable.ImmutableArray<IOperationDefinitionSymbol> OperationDefinitions => System.Collections.Immutable.ImmutableArray<IOperationDefinitionSymbol>.Empty;

            public System.Collections.Immutable.ImmutableArray<ITypeParameterSymbol> Parameters => System.Collections.Immutable.ImmutableArray<ITypeParameterSymbol>.Empty;

            public System.Collections.Immutable.ImmutableArray<INodeDefinitionSymbol> NodeParameters => System.Collections.Immutable.ImmutableArray<INodeDefinitionSymbol>.Empty;

            /// <summary>
            /// Array.Empty returns one cached instance, so no list is allocated per access.
            /// </summary>
            public IReadOnlyList<IProcessDefinitionSymbol> ProcessDefinitions => Array.Empty<IProcessDefinitionSymbol>();

            public bool TypeParametersAreExplicitIfAny => true;

            public override T Dispatch<T>(ISymbolVisitor<T> visitor)
            {
                return visitor.Visit(this);
            }

        }

        /// <summary>
        /// Data-hub base: cannot be sink or source, is unconnected, has no value or links, and
        /// names the shared patch and type symbols on both sides.
        /// </summary>
        abstract class DummyDataHub : DummyNamedSymbol, IDataHubSymbol
        {
            bool global::VL.Lang.Symbols.IDataHubSymbol.IsUserConnected => global::VL.Lang.Symbols.IDataHubSymbolDefaults.IsUserConnected(this);

            /// <summary>
            /// Left abstract so each hub states it; the pin placeholder says true.
            /// </summary>
            public abstract bool IsSynchronous { get; }

            public bool CanBeSink => false;

            public bool CanBeSource => false;

            public bool IsConnected => false;

            public VL.Model.CompileTimeValue? Value => null;

            public VL.Model.CompileTimeValue? DefaultValue => null;

            public System.Collections.Immutable.ImmutableArray<ILinkSymbol> IncomingLinks => System.Collections.Immutable.ImmutableArray<ILinkSymbol>.Empty;

            public System.Collections.Immutable.ImmutableArray<ILinkSymbol> OutgoingLinks => System.Collections.Immutable.ImmutableArray<ILinkSymbol>.Empty;

            public IPatchSymbol SinkPatch => Dummy.PatchSymbol;

            public IPatchSymbol SourcePatch => Dummy.PatchSymbol;

            public ITypeSymbol SinkType => TypeSymbol;

            public ITypeSymbol SourceType => TypeSymbol;

            public string? FragmentId => null;

            /// <summary>
            /// Element from DummySymbol is null, so the cast result is null.
            /// </summary>
            VL.Model.IDataHub? IDataHubSymbol.Element => Element as Model.IDataHub;
        }

        /// <summary>
        /// Pin symbol placeholder reached through the PinSymbol field and through PinInPatch of the
        /// pin definition placeholder.
        /// </summary>
        sealed class DummyPinSymbol : DummyDataHub, IPinSymbol
        {
            bool global::VL.Lang.Symbols.IPinSymbol.IsVisible => global::VL.Lang.Symbols.IPinSymbolDefaults.IsVisible(this);

            public IPinDefinitionSymbol Definition => PinDefinitionSymbol;

            public IPinDefinitionSymbol InstancedDefinition => PinDefinitionSymbol;

            public ITypeSymbol InstancedSinkType => TypeSymbol;

            public ITypeSymbol InstancedSourceType => TypeSymbol;

            /// <summary>
            /// Forwards to the shared pin definition, so IsInput, IsOutput and IsState are all
            /// false here too.
            /// </summary>
            public bool IsInput => Definition.IsInput;

            public bool IsOutput => Definition.IsOutput;

            public bool IsState => Definition.IsState;

            public bool IsPinGroupPin => false;

            public override bool IsSynchronous => true;

            public IPinDefinitionSymbol RawDefinition => PinDefinitionSymbol;

            /// <summary>
            /// Comes from the pin definition, which returns the shared TypeSymbol, the same object
            /// as every sink and source type below.
            /// </summary>
            public ITypeSymbol Type => Definition.Type;

            public IPinDefinitionSymbol UnifiedDefinition => PinDefinitionSymbol;

            public ITypeSymbol UnifiedSinkType => TypeSymbol;

            public ITypeSymbol UnifiedSourceType => TypeSymbol;

            /// <summary>
            /// Through the pin definition this is Optional, whereas the model DummyPin reports
            /// Hidden.
            /// </summary>
            public VL.Model.PinVisibility Visibility => Definition.Visibility;

            public VL.Model.PinExpositionMode Exposition => VL.Model.PinExpositionMode.None;

            public override T Dispatch<T>(ISymbolVisitor<T> visitor)
            {
                return visitor.Visit(this);
            }
        }

        /// <summary>
        /// Model-side base: identity, tracing, hot-swap and touch counters are 0, with no parent,
        /// serialized id or attributes.
        /// </summary>
        abstract class DummyElement : Dummy, VL.Model.IElement
        {
            public uint Identity => 0;

            public VL.Model.ElementKind Kind => VL.Model.ElementKind.None;

            public VL.Model.ICompound? Parent => null;

            public uint TracingId => 0;

            public uint HotSwapId => 0;

            public string? SerializedId => null;

            System.Collections.Immutable.ImmutableArray<VL.Model.IAttributeData> VL.Model.IElement.Attributes => System.Collections.Immutable.ImmutableArray<VL.Model.IAttributeData>.Empty;

            uint VL.Model.IElement.TouchCount => 0;
        }

        /// <summary>
        /// Model data hub with an empty name, no type annotation, no value and no links.
        /// </summary>
        abstract class DummyHub : DummyElement, VL.Model.IDataHub
        {
            public IEnumerable<VL.Model.ILink> IncomingLinks => Enumerable.Empty<VL.Model.ILink>();

            public string Name => string.Empty;

            public IEnumerable<VL.Model.ILink> OutgoingLinks => Enumerable.Empty<VL.Model.ILink>();

            public VL.Model.ITypeSymbolReference? TypeAnnotation => null;

            public VL.Model.CompileTimeValue? Value => null;

            public bool IsConnected => false;

            public string? SerializedValue => null;
        }

        sealed class DummyPin : DummyHub, VL.Model.IPin
        {
            global::VL.Model.PinGroupEditModes? global::VL.Model.IPin.PinGroupEditMode => global::VL.Model.IPinDefaults.PinGroupEditMode(this);

            public bool IsInput => false;

            public bool IsOutput => false;

            public bool IsStatePin => false;

            /// <summary>
            /// IsHidden and Visibility Hidden agree, so model code that checks either skips this
            /// pin.
            /// </summary>
            public bool IsHidden => true;

            public VL.Model.PinVisibility Visibility => VL.Model.PinVisibility.Hidden;

            public VL.Model.PinExpositionMode? Exposition => VL.Model.PinExpositionMode.None;

            public bool IsPinGroup => false;

            public string? PinGroupName => null;

            public int PinGroupDefaultCount => 0;

            public VL.AppServices.CompilerServices.CustomRegion.NodeOrRegionChoice? NodeOrRegionChoice => null;

            public VL.AppServices.CompilerServices.CustomRegion.SupportedBorderControlPoints? SupportedBorderControlPoints => null;

            public VL.Model.TypeReference? BorderControlPointConstraint => null;
        }

        /// <summary>
        /// Compound with no children; GetDescendent therefore finds nothing.
        /// </summary>
        abstract class DummyCompound : DummyElement, VL.Model.ICompound
        {
            public System.Collections.Immutable.ImmutableArray<VL.Model.IElement> Children => System.Collections.Immutable.ImmutableArray<VL.Model.IElement>.Empty;

            /// <summary>
            /// Returns null for every id, including 0, which is this placeholder's own Identity.
            /// </summary>
            public VL.Model.IElement? GetDescendent(uint id)
            {
                return null;
            }
        }

        sealed class DummyCanvas : DummyCompound, VL.Model.ICanvas
        {
            /// <summary>
            /// Size and Position are taken from IHasBoundsDefaults with this canvas as argument;
            /// Bounds below is the default rectangle.
            /// </summary>
            global::VL.Model.Size2 global::VL.Model.IHasBounds.Size => global::VL.Model.IHasBoundsDefaults.Size(this);

            global::VL.Model.Point2 global::VL.Model.IHasBounds.Position => global::VL.Model.IHasBoundsDefaults.Position(this);

            public string Name => "Dummy";

            public Category ManualCategory => Category.Root;

            public IEnumerable<VL.Model.INodeDefinition> Definitions => Enumerable.Empty<VL.Model.INodeDefinition>();

            public IEnumerable<VL.Model.ICanvas> Canvases => Enumerable.Empty<VL.Model.ICanvas>();

            public VL.Model.CanvasType CanvasType => VL.Model.CanvasType.Group;

            VL.Model.Rectangle2 VL.Model.IHasBounds.Bounds => default;
        }

        /// <summary>
        /// Model patch placeholder returned as DummyPatchSymbol.PatchDescription: root category, no
        /// pins, sub patches, definitions or participating elements.
        /// </summary>
        sealed class DummyPatch : DummyCompound, VL.Model.IPatch
        {
            public Category Category => Category.Root;

            public System.Collections.Immutable.ImmutableArray<VL.Model.IPin> Inputs => System.Collections.Immutable.ImmutableArray<VL.Model.IPin>.Empty;

            public bool AlignPinsByIndex => false;

            public bool IsDefault => false;

            public bool IsGeneric => false;

            /// <summary>
            /// Uses NameAndVersion.Empty, unlike the symbol placeholders, which are named from
            /// NameAndVersion.Dummy.
            /// </summary>
            public VL.Model.NameAndVersion Name => VL.Model.NameAndVersion.Empty;

            public System.Collections.Immutable.ImmutableArray<VL.Model.IPin> Outputs => System.Collections.Immutable.ImmutableArray<VL.Model.IPin>.Empty;

            public System.Collections.Immutable.ImmutableArray<string> ExplicitTypeParameters => System.Collections.Immutable.ImmutableArray<string>.Empty;

            public string? Remarks => null;

            public string? Summary => null;

            public System.Collections.Immutable.ImmutableArray<string> Tags => System.Collections.Immutable.ImmutableArray<string>.Empty;

            /// <summary>
            /// Marked optional and able to carry pins, although it has none.
            /// </summary>
            public bool IsOptional => true;

            public bool IsDebug => false;

            public IEnumerable<VL.Model.IPatch> SubPatches => Enumerable.Empty<VL.Model.IPatch>();

            public IEnumerable<VL.Model.INodeDefinition> Definitions => Enumerable.Empty<VL.Model.INodeDefinition>();

            public IEnumerable<VL.Model.ICanvas> Canvases => Enumerable.Empty<VL.Model.ICanvas>();

            public bool SupportsPins => true;

            public System.Collections.Immutable.ImmutableHashSet<uint> ParticipatingElements => System.Collections.Immutable.ImmutableHashSet<uint>.Empty;

            public bool SortPinsByX => false;
        }
    }
}
