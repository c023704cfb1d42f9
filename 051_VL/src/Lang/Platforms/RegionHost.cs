/*
 * Presents a node plugin as a node definition symbol, so plugin-made nodes and regions can be
 * handled like other nodes. Name and smell are split from the plugin name once, in the
 * constructor. Pins, type parameters and application kinds are built lazily on first read and then
 * kept. Members that only regions use read from the plugin when it is also an IRegionPlugin, and
 * fall back to neutral values otherwise. DelegateTo lets the plugin swap in another definition per
 * node, and Compile hands code emission to plugins that can emit.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Core;
using VL.Lang.Platforms.Roslyn;
using VL.Lang.Symbols;
using VL.Lang.Symbols.Mutable;
using VL.Model;

namespace VL.Lang.Platforms
{
    /// <summary>
    /// The symbol also acts as its own plugin host, so plugins that receive this host see this
    /// symbol as the current definition.
    /// </summary>
    class RegionHost : INodeDefinitionSymbol, IDelegatingNodeDefinition, INodeDefinitionSymbolWithMessages, IRegionDefinitionSymbol, IPluginHost
    {
        protected readonly ISymbolSource FSymbolSource;

        private readonly INodePlugin FPlugin;
        private readonly IRegionPlugin FRegionPlugin;

        /// <summary>
        /// Left as default arrays until first read. IsDefault, not emptiness, marks "not yet
        /// computed", because an empty array is a valid result.
        /// </summary>
        private ImmutableArray<IPinDefinitionSymbol> FInputs;
        private ImmutableArray<IPinDefinitionSymbol> FOutputs;
        private ImmutableArray<ITypeParameterSymbol> FTypeParameters;
        private ImmutableArray<ElementKind> FApplicationKinds;
        private NameAndVersion FName;
        private SymbolSmell FSmell;

        public RegionHost(ISymbolSource symbolSource, IPlatformTypes platformTypes, INodePlugin plugin)
        {
            FSymbolSource = symbolSource;
            PlatformTypes = platformTypes;
            FPlugin = plugin;

            // Null for plain node plugins; every region-only member below guards for that case.
            FRegionPlugin = plugin as IRegionPlugin;
            // FName and FSmell are fixed here and never change afterwards.
            NameVersionAndSmell.Split(FPlugin.Name, out FName, out FSmell);
        }

        public INodePlugin NodePlugin => FPlugin;

        public ImmutableArray<ElementKind> ApplicationKinds
        {
            get
            {
                if (FApplicationKinds.IsDefault)
                {
                    // Runs the generator once and stores the materialized array in the field.
                    // Later reads skip the generator.
                    return InterlockedHelper.Init(ref FApplicationKinds, GetApplicationKinds());
                }

                return FApplicationKinds;
            }
        }

        public IConcreteTypeSymbol ContainingType => null;

        public CategoryAndSmell DefaultCategoryForNodes => Category.GetCategoryAndSmell((string)Name, ParentCategory);

        public DocSymbols DocSymbols => null;

        public IElement Element => null;

        public ImmutableArray<IPinDefinitionSymbol> Inputs
        {
            get
            {
                if (FInputs.IsDefault)
                {
                    return InterlockedHelper.Init(ref FInputs, GetInputs());
                }

                return FInputs;
            }
        }

        public ImmutableArray<IPinDefinitionSymbol> Outputs
        {
            get
            {
                if (FOutputs.IsDefault)
                {
                    return InterlockedHelper.Init(ref FOutputs, GetOutputs());
                }

                return FOutputs;
            }
        }

        public bool IsAdaptiveLeave => false;

        public bool IsBoundToType => false;

        /// <summary>
        /// Reading this forces TypeParameters to be built, which in turn builds Inputs and Outputs.
        /// </summary>
        public bool IsGeneric => TypeParameters.Any();

        public bool IsPatched => false;

        public bool Skip => false;

        /// <summary>
        /// True as soon as the plugin reports at least one message of Error severity; warnings do
        /// not count.
        /// </summary>
        public bool IsUnused => FPlugin.Messages.Any(m => m.Severity == MessageSeverity.Error);

        public bool IsForeign => true;

        public bool PinsAreReady => true;

        /// <summary>
        /// The `is true` test turns a missing region plugin into false.
        /// </summary>
        public bool RegionIsSynchronous => FRegionPlugin?.IsSynchronous is true;

        public ElementKind Kind => FPlugin.Kind;

        public MemberType MemberType => MemberType.Plugin;

        public ImmutableArray<Message> Messages => FPlugin.Messages;

        public NameAndVersion Name => FName;

        public string MetadataName => Name.GetNameForTextualCode();

        /// <summary>
        /// Combines the plugin's own smell with the smell of its category, so either one marks the
        /// symbol.
        /// </summary>
        public SymbolSmell Smell => FSmell | ParentCategory.Smell;

        public INodeDefinition Node => null;

        public ImmutableArray<INodeDefinitionSymbol> NodeParameters => ImmutableArray<INodeDefinitionSymbol>.Empty;

        public ISymbol Parent => null;

        public CategoryAndSmell ParentCategory => Category.GetCategoryAndSmellForFullName(FPlugin.Category, false);

        public IPlatformTypes PlatformTypes { get; }

        public bool ShowCategory => FPlugin.ShowCategory;

        public ControlPointKind SupportedBorderControlPoints => FRegionPlugin?.SupportedBorderControlPoints ?? ControlPointKind.None;

        public ISymbolSource SymbolSource => FSymbolSource;

        /// <summary>
        /// Yields at most one patch description, and none for plugins that are not regions.
        /// </summary>
        public virtual IEnumerable<IPatch> GetPatchDescriptions(INode node)
        {
            if (FRegionPlugin is not null)
                yield return FRegionPlugin.GetPatchDescription(node);
        }

        public ImmutableArray<ITypeSymbol> TypeArguments => ImmutableArray<ITypeSymbol>.Empty;

        public ImmutableArray<ITypeParameterSymbol> TypeParameters
        {
            get
            {
                if (FTypeParameters.IsDefault)
                {
                    return InterlockedHelper.Init(ref FTypeParameters, GetTypeParameters());
                }

                return FTypeParameters;
            }
        }

        public string Summary => FPlugin.Summary;

        public string Remarks => FPlugin.Remarks;

        public ImmutableArray<string> Tags => FPlugin.Tags;

        public INodeDefinitionSymbol CurrentDefinition => this;

        /// <summary>
        /// A region plugin lists its own kinds. Otherwise the symbol is always a process node, and
        /// at most one region kind is added. Example: with no state type parameter but an input of
        /// delegate type, the result is ProcessNode, then ProcessRegion. With a state type
        /// parameter, ProcessStatefulRegion is added instead, whatever the inputs are.
        /// </summary>
        IEnumerable<ElementKind> GetApplicationKinds()
        {
            if (FRegionPlugin is not null)
            {
                foreach (var kind in FRegionPlugin.ApplicationKinds)
                    yield return kind;
            }
            else
            {
                yield return ElementKind.ProcessNode;
                // Reading TypeParameters and Inputs here builds them lazily if that has not
                // happened yet.
                if (TypeParameters.Any(t => t.IsStateTypeParameter()))
                    yield return ElementKind.ProcessStatefulRegion;
                else if (Inputs.Any(p => p.Type.IsDelegate()))
                    yield return ElementKind.ProcessRegion;
            }
        }

        uint ISymbol.TracingId => 0;
        string ISymbol.PersistentId => null;
        string INamedSymbol.Name => (string)Name;

        /// <summary>
        /// Adds statements to syntaxNodes only when the plugin is an IEmittingPlugin; for other
        /// plugins nothing is emitted.
        /// </summary>
        public void Compile(IRoslynPatchCompiler compiler, IPatchSymbol patch, INodeSymbol node, List<Microsoft.CodeAnalysis.CSharp.Syntax.StatementSyntax> syntaxNodes, IBorderControlPointSymbol cp)
        {
            if (FPlugin is IEmittingPlugin emittingPlugin)
                emittingPlugin.Emit(compiler, patch, node, syntaxNodes, cp);
        }

        protected virtual IEnumerable<IPinDefinitionSymbol> GetInputs()
        {
            return GetInputsFromPlugin();
        }

        protected virtual IEnumerable<IPinDefinitionSymbol> GetOutputs()
        {
            return GetOutputsFromPlugin();
        }

        /// <summary>
        /// Collects the type variables found in each pin's type into one pooled set, so a variable
        /// used by several pins appears once. The set goes back to the pool when it is turned into
        /// the array.
        /// </summary>
        protected virtual IEnumerable<ITypeParameterSymbol> GetTypeParameters()
        {
            var typeVars = Pooled.GetHashSet<ITypeParameterSymbol>();

            foreach (var pin in this.GetPins())
            {
                pin.Type.GetAllTypeVars(typeVars: typeVars.Value);
            }

            return typeVars.ToImmutableArrayAndFree();
        }

        public T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public bool IsCached(IBorderControlPointSymbol cp)
        {
            return FRegionPlugin?.IsCached(cp) ?? false;
        }

        public virtual bool IsAtomic => FRegionPlugin?.IsAtomic ?? false;

        public bool RegionExecutesOnlyOnce => FRegionPlugin?.ExecutesOnlyOnce ?? false;

        public IEnumerable<TypeConstraint> GetConstraints(IBuildContext buildContext, INodeSymbol node)
        {
            // A plugin that returns null is treated as having no constraints.
            return FPlugin.GetConstraints(buildContext, node) ?? Enumerable.Empty<TypeConstraint>();
        }

        public void FilterPins(INodeSymbol node, ref ImmutableArray<IPinDefinitionSymbol> inputs, ref ImmutableArray<IPinDefinitionSymbol> outputs)
        {
            // Without a region plugin, inputs and outputs are left as they were passed in.
            FRegionPlugin?.FilterPins(node, ref inputs, ref outputs);
        }

        public IRegionDefinitionSymbol Region => this;

        /// <summary>
        /// Lazily maps each pin description to a foreign pin symbol owned by this host.
        /// </summary>
        IEnumerable<IPinDefinitionSymbol> ToPinDefinitions(IEnumerable<IPinDescription> pins)
        {
            foreach (var pin in pins)
            {
                var pinSymbol = new PinDefinitionSymbol(this, pin.Kind, pin.Name, pin.Type)
                {
                    Visibility = pin.Visibility,
                    IsForeign = true,
                    Summary = pin.Summary,
                    Remarks = pin.Remarks,
                    FragmentId = pin.FragmentId,
                };

                // A pin gets a compile-time value only when its description has a non-null
                // default, tagged with the default UniqueId.
                if (pin.DefaultValue is not null)
                    pinSymbol.Value = CompileTimeValue.From(pin.DefaultValue, default(UniqueId));

                yield return pinSymbol;
            }
        }

        IEnumerable<IPinDefinitionSymbol> GetInputsFromPlugin()
        {
            return ToPinDefinitions(FPlugin.Inputs);
        }

        IEnumerable<IPinDefinitionSymbol> GetOutputsFromPlugin()
        {
            return ToPinDefinitions(FPlugin.Outputs);
        }

        /// <summary>
        /// Order matters. A plugin hand-off is tried first, and a different plugin gets a fresh
        /// host with the same symbol source and platform types. If that hand-off returns the plugin
        /// itself, the node-definition hand-off is tried next. When neither applies, this symbol
        /// keeps the node.
        /// </summary>
        public INodeDefinitionSymbol DelegateTo(IScope scope, INode node, INodeDefinitionSymbol expandingNodeDefinition)
        {
            if (FPlugin is IDelegatesToOtherPlugin dp)
            {
                // The delegated plugin may be a region or a plain node plugin; both are hosted.
                var newPlugin = dp.DelegateTo(this, scope, node, expandingNodeDefinition);
                if (object.ReferenceEquals(newPlugin, dp) == false)
                {
                    return new RegionHost(FSymbolSource, PlatformTypes, newPlugin);
                }
            }

            if (FPlugin is IDelegatesToNodeDefinition d)
            {
                return d.DelegateTo(this, scope, node);
            }

            return this;
        }

        public IEnumerable<Message> GetMessagesFor(INodeSymbol node)
        {
            // Plugins without per-node messages yield an empty sequence rather than null.
            if (FPlugin is IPluginWithMessages pm)
                return pm.GetMessages(node);

            return Enumerable.Empty<Message>();
        }
    }
}
