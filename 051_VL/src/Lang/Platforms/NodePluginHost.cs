/*
 * Presents a node plugin to the symbol layer as a node definition and region definition symbol.
 * Most members answer directly from the plugin or return fixed values. Pins, type parameters and
 * application kinds are computed on first read and cached in their fields. If the plugin also
 * implements IRegionPlugin, region questions go to it; otherwise they fall back to non-region
 * defaults. Subclasses can override the pin and type-parameter builders and the patch
 * descriptions.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.IO.IsolatedStorage;
using VL.Core;
using VL.Core.Utils;
using VL.Lang.Symbols;
using VL.Core.CompilerServices;
using VL.Lang.Symbols.Mutable;
using VL.Model;

namespace VL.Lang.Platforms
{
    class NodePluginHost : INodeDefinitionSymbol, IInfo, INodeDefinitionSymbolWithMessages, IRegionDefinitionSymbol
    {
        protected readonly ISymbolSource FSymbolSource;
        private readonly INodePlugin FPlugin;
        private readonly IRegionPlugin FRegionPlugin;
        private ImmutableArray<IPinDefinitionSymbol> FInputs;
        private ImmutableArray<IPinDefinitionSymbol> FOutputs;
        private ImmutableArray<ITypeParameterSymbol> FTypeParameters;
        private ImmutableArray<ElementKind> FApplicationKinds;
        private NameAndVersion FName;
        private SymbolSmell FSmell;

        public NodePluginHost(ISymbolSource symbolSource, IPlatformTypes platformTypes, INodePlugin plugin)
        {
            this.FSymbolSource = symbolSource;
            this.PlatformTypes = platformTypes;
            this.FPlugin = plugin;
            // Null for plugins that are not region plugins; each region member checks it with ?.
            // and falls back to false, None or nothing.
            this.FRegionPlugin = plugin as IRegionPlugin;

            // The plugin name is split once here; its smell is later combined with the parent
            // category's smell in Smell.
            NameVersionAndSmell.Split(FPlugin.Name, out FName, out FSmell);
        }

        public INodePlugin NodePlugin => FPlugin;

        /// <summary>
        /// A default (never assigned) array marks "not computed yet". On first read GetKinds runs
        /// and InterlockedHelper.Init stores the result in the field. Inputs, Outputs and
        /// TypeParameters follow the same pattern.
        /// </summary>
        public ImmutableArray<ElementKind> ApplicationKinds => FApplicationKinds.IsDefault ? InterlockedHelper.Init(ref FApplicationKinds, GetKinds()) : FApplicationKinds;

        public IConcreteTypeSymbol ContainingType => null;

        public CategoryAndSmell DefaultCategoryForNodes => Category.GetCategoryAndSmell((string)Name, this.ParentCategory);

        public DocSymbols DocSymbols => null;

        public IElement Element => null;

        public ImmutableArray<IPinDefinitionSymbol> Inputs => FInputs.IsDefault ? InterlockedHelper.Init(ref FInputs, GetInputs()) : FInputs;

        public ImmutableArray<IPinDefinitionSymbol> Outputs => FOutputs.IsDefault ? InterlockedHelper.Init(ref FOutputs, GetOutputs()) : FOutputs;

        public bool IsAdaptiveLeave => false;

        public bool IsBoundToType => false;

        /// <summary>
        /// Reading this forces TypeParameters to be computed, which walks the pins.
        /// </summary>
        public bool IsGeneric => TypeParameters.Any();

        public bool IsPatched => false;

        public bool Skip => false;

        /// <summary>
        /// A plugin with at least one error message is treated as unused; warnings alone do not
        /// count.
        /// </summary>
        public bool IsUnused => FPlugin.Messages.Any(m => m.Severity == MessageSeverity.Error);

        public virtual bool IsAtomic => FRegionPlugin?.IsAtomic ?? false;

        public bool IsForeign => true;

        public bool PinsAreReady => true;

        public bool RegionIsSynchronous => FRegionPlugin?.IsSynchronous ?? false;

        public bool RegionExecutesOnlyOnce => FRegionPlugin?.ExecutesOnlyOnce ?? false;

        public ElementKind Kind => FPlugin.Kind;

        public MemberType MemberType => MemberType.Plugin;

        public ImmutableArray<Message> Messages => FPlugin.Messages;

        public NameAndVersion Name => FName;

        public string MetadataName => Name.GetNameForTextualCode();

        public SymbolSmell Smell => FSmell | ParentCategory.Smell;

        public INodeDefinition Node => null;

        public ImmutableArray<INodeDefinitionSymbol> NodeParameters => ImmutableArray<INodeDefinitionSymbol>.Empty;

        public ISymbol Parent => null;

        public CategoryAndSmell ParentCategory => Category.GetCategoryAndSmellForFullName(FPlugin.Category, isSolutionNode: false);

        public Category MetadataCategory => null;

        public IPlatformTypes PlatformTypes { get; }

        public bool ShowCategory => FPlugin.ShowCategory;

        public ControlPointKind SupportedBorderControlPoints => FRegionPlugin?.SupportedBorderControlPoints ?? ControlPointKind.None;

        public ISymbolSource SymbolSource => FSymbolSource;

        public NameAndVersion OriginalName => Name;

        public CategoryAndSmell OriginalCategory => ParentCategory;

        public virtual IEnumerable<IPatch> GetPatchDescriptions(INode node)
        {
            if (FRegionPlugin != null)
                yield return FRegionPlugin.GetPatchDescription(node);
        }

        public ImmutableArray<ITypeSymbol> TypeArguments => ImmutableArray<ITypeSymbol>.Empty;

        public ImmutableArray<ITypeParameterSymbol> TypeParameters => FTypeParameters.IsDefault ? InterlockedHelper.Init(ref FTypeParameters, GetTypeParameters()) : FTypeParameters;

        public string Summary => FPlugin.Summary;

        public string Remarks => FPlugin.Remarks;

        /// <summary>
        /// Dynamic process plugins report their node description's file; all others report the
        /// symbol source's file.
        /// </summary>
        public string FilePath => (FPlugin as Lang.DynamicProcessPlugin)?.NodeDescription.FilePath ?? this.SymbolSource.FilePath;

        public ImmutableArray<string> Tags => FPlugin.Tags;

        uint ISymbol.TracingId => 0;

        UniqueId ISymbol.UniqueId => new UniqueId();

        string INamedSymbol.Name => (string)Name;

        public Func<bool> OpenEditorAction => (FPlugin as Lang.DynamicProcessPlugin)?.NodeDescription?.OpenEditorAction;

        /// <summary>
        /// Only plugins implementing IEmittingPlugin add syntax here; for any other plugin this
        /// does nothing.
        /// </summary>
        public void Compile(Roslyn.IRoslynPatchCompiler compiler, IPatchSymbol patch, INodeSymbol node, List<Microsoft.CodeAnalysis.CSharp.Syntax.StatementSyntax> syntaxNodes, IBorderControlPointSymbol cp)
        {
            if (FPlugin is Roslyn.IEmittingPlugin emittingPlugin)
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

        protected virtual IEnumerable<ITypeParameterSymbol> GetTypeParameters()
        {
            // The pooled set removes duplicates, so a type variable used by several pins appears
            // once. ToImmutableArrayAndFree turns the set into the result array and returns the
            // set to the pool.
            var scratch = Pooled.GetHashSet<ITypeParameterSymbol>();
            foreach (var pin in this.GetPins())
            {
                pin.Type.GetAllTypeVars<ITypeParameterSymbol>(captureIfs: true, scratch.Value);
            }
            return Pooled.ToImmutableArrayAndFree(scratch);
        }

        public T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit((INodeDefinitionSymbol)this);
        }

        public bool IsCached(IBorderControlPointSymbol cp)
        {
            return FRegionPlugin?.IsCached(cp) ?? false;
        }

        public IEnumerable<TypeConstraint> GetConstraints(IBuildContext buildContext, INodeSymbol node)
        {
            // A null answer from the plugin becomes an empty sequence, so callers never see null.
            return FPlugin.GetConstraints(buildContext, node) ?? Enumerable.Empty<TypeConstraint>();
        }

        public void FilterPins(INodeSymbol node, ref ImmutableArray<IPinDefinitionSymbol> inputs, ref ImmutableArray<IPinDefinitionSymbol> outputs)
        {
            FRegionPlugin?.FilterPins(node, ref inputs, ref outputs);
        }

        public IRegionDefinitionSymbol Region => this;

        public bool HasIndirectionInTargetCode => false;

        public ImmutableArray<AttributeData> Attributes => ImmutableArray<AttributeData>.Empty;

        /// <summary>
        /// Lazy iterator that maps each PinDescription to a foreign PinDefinitionSymbol, resolving
        /// its CLR type through PlatformTypes. Summary and remarks are passed as lambdas, so they
        /// are read from the description only when asked for.
        /// </summary>
        IEnumerable<IPinDefinitionSymbol> ToPinDefinitions(IEnumerable<PinDescription> pins)
        {
            foreach (var pin in pins)
            {
                var pd = new PinDefinitionSymbol(this, pin.Kind, pin.Name, this.PlatformTypes.GetTypeSymbol(pin.Type))
                {
                    Visibility = pin.Visibility,
                    IsForeign = true,
                    TaggedInfo = InfoUtils.CreateInfo(() => pin.Summary, () => pin.Remarks),
                    FragmentId = pin.FragmentId
                };

                // A null default leaves Value as the symbol's own default; otherwise the object is
                // wrapped as a compile-time value of the pin's type.
                if (pin.DefaultValue != null)
                    pd.Value = CompileTimeValue.From(pin.DefaultValue, default, pin.Type);

                yield return pd;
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

        public IEnumerable<Message> GetMessagesFor(INodeSymbol node)
        {
            return FPlugin is IPluginWithMessages pluginWithMessages ? pluginWithMessages.GetMessages(node) :
                Enumerable.Empty<Message>();
        }

        /// <summary>
        /// Region plugins supply their kinds verbatim. Any other plugin yields ProcessNode plus at
        /// most one region kind. For example, a state type parameter gives ProcessNode and
        /// ProcessStatefulRegion. Without one, a delegate-typed input gives ProcessNode and
        /// ProcessRegion. Otherwise the result is ProcessNode only.
        /// </summary>
        IEnumerable<ElementKind> GetKinds()
        {
            if (FRegionPlugin != null)
            {
                foreach (var item in FRegionPlugin.ApplicationKinds)
                    yield return item;
            } else
            {
                yield return ElementKind.ProcessNode;
                if (TypeParameters.Any(t => t.IsStateTypeParameter()))
                {
                    yield return ElementKind.ProcessStatefulRegion;
                }
                else if (Inputs.Any(p => p.Type.IsDelegate()))
                {
                    yield return ElementKind.ProcessRegion;
                }
            }
        }
    }
}
