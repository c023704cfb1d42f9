/*
 * An abstract base for built-in node definitions that come from the platform instead of a patch.
 * It answers most node-definition symbol queries with fixed values: no element, no parent, no
 * attributes, plugin member type, foreign and not patched. Pins, type parameters and application
 * kinds are built on first access by overridable Get methods and then cached in their fields. Type
 * parameters are collected from the pin types, so reading TypeParameters or IsGeneric also causes
 * the pins to be built. Subclasses supply Kind, Region and the application kinds, and may override
 * pins, messages, constraints and compilation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VL.Core;
using VL.Core.Utils;
using System.Collections.Immutable;
using VL.Model;
using Stride.Core.Mathematics;
using VL.Lang.Symbols;
using VL.Lang.Platforms.Roslyn;

namespace VL.Lang.Platforms
{
    abstract class IntrinsicNodeDefinition : INodeDefinitionSymbol, INodeDefinitionSymbolWithMessages, IHasConstraints
    {
        global::VL.Lang.Symbols.IPatchSymbol? global::VL.Lang.Symbols.ISymbol.AssignedTo => global::VL.Lang.Symbols.ISymbolDefaults.AssignedTo(this);

        string global::VL.Lang.Symbols.ICategorizableSymbol.LookupKey => global::VL.Lang.Symbols.ICategorizableSymbolDefaults.LookupKey(this);

        protected readonly ISymbolSource FSymbolSource;
        /// <summary>
        /// A default (uninitialised) ImmutableArray marks a value that has not been computed yet;
        /// each getter below tests IsDefault and fills the field through InterlockedHelper.Init.
        /// </summary>
        private ImmutableArray<IPinDefinitionSymbol> FInputs;
        private ImmutableArray<IPinDefinitionSymbol> FOutputs;
        private ImmutableArray<ITypeParameterSymbol> FTypeParameters;
        private ImmutableArray<ElementKind> FApplicationKinds;

        /// <summary>
        /// Name and smell are stored separately, as split from the constructor's name argument.
        /// </summary>
        private NameAndVersion FName;
        private SymbolSmell FSmell;

        public IntrinsicNodeDefinition(
            ISymbolSource symbolSource,
            IPlatformTypes platformTypes,
            NameAndVersion name)
        {
            this.FSymbolSource = symbolSource;
            this.PlatformTypes = platformTypes;

            // The smell carried by the incoming name is separated out here; Smell later ORs it
            // with the category's smell.
            NameVersionAndSmell.Split(name, out FName, out FSmell);
            // Sets the base category to Primitive; a subclass that overrides ParentCategory
            // replaces it, and Smell, OriginalCategory and DefaultCategoryForNodes then follow the
            // override.
            this.ParentCategory = Category.GetCategoryAndSmellForFullName("Primitive");
        }

        protected abstract IEnumerable<ElementKind> GetApplicationKinds();

        public abstract ElementKind Kind { get; }

        public abstract IRegionDefinitionSymbol Region { get; }

        public ImmutableArray<ElementKind> ApplicationKinds
        {
            get
            {
                // GetApplicationKinds runs only while the field is still default; once Init has
                // filled it, the cached array is returned.
                if (FApplicationKinds.IsDefault)
                    return InterlockedHelper.Init(ref FApplicationKinds, GetApplicationKinds());
                return FApplicationKinds;
            }
        }

        // It's not an attribute
        public IConcreteTypeSymbol ContainingType => null;

        /// <summary>
        /// The default category for nodes is built from this definition's name string, nested under
        /// ParentCategory.
        /// </summary>
        public CategoryAndSmell DefaultCategoryForNodes => Category.GetCategoryAndSmell((string)Name, this.ParentCategory);

        public DocSymbols DocSymbols => null;

        public IElement Element => null;

        public ImmutableArray<IPinDefinitionSymbol> Inputs
        {
            get
            {
                if (FInputs.IsDefault)
                    return InterlockedHelper.Init(ref FInputs, GetInputs());
                return FInputs;
            }
        }

        public ImmutableArray<IPinDefinitionSymbol> Outputs
        {
            get
            {
                if (FOutputs.IsDefault)
                    return InterlockedHelper.Init(ref FOutputs, GetOutputs());
                return FOutputs;
            }
        }

        public bool IsAdaptiveLeave => false;

        public bool IsBoundToType => false;

        /// <summary>
        /// True as soon as any pin type contains a type variable; reading this builds
        /// TypeParameters and, through it, the pins.
        /// </summary>
        public bool IsGeneric => this.TypeParameters.Any();

        public bool IsPatched => false;

        public bool Skip => false;

        /// <summary>
        /// A definition counts as unused when any of its messages is Error severity or higher; with
        /// the default empty Messages this is always false.
        /// </summary>
        public bool IsUnused => this.Messages.Any(m => m.Severity >= MessageSeverity.Error);

        public virtual bool IsAtomic => false;

        public bool IsForeign => true;

        public bool PinsAreReady => true;

        public MemberType MemberType => MemberType.Plugin;

        public virtual ImmutableArray<Message> Messages => ImmutableArray<Message>.Empty;

        public NameAndVersion Name => FName;
        public string MetadataName => Name.GetNameForTextualCode();
        /// <summary>
        /// Bitwise OR of the definition's own smell and the category's smell, so a flag set on
        /// either one shows up here.
        /// </summary>
        public SymbolSmell Smell => FSmell | ParentCategory.Smell;

        public INodeDefinition Node => null;

        public ImmutableArray<INodeDefinitionSymbol> NodeParameters => ImmutableArray<INodeDefinitionSymbol>.Empty;

        public ISymbol Parent => null;

        public virtual CategoryAndSmell ParentCategory { get; }

        public Category MetadataCategory => null;

        public IPlatformTypes PlatformTypes { get; }

        public virtual bool ShowCategory => false;

        public ISymbolSource SymbolSource => FSymbolSource;

        public NameAndVersion OriginalName => Name;

        public CategoryAndSmell OriginalCategory => ParentCategory;

        public ImmutableArray<ITypeSymbol> TypeArguments => ImmutableArray<ITypeSymbol>.Empty;

        public ImmutableArray<ITypeParameterSymbol> TypeParameters
        {
            get
            {
                if (FTypeParameters.IsDefault)
                    return InterlockedHelper.Init(ref FTypeParameters, GetTypeParameters());
                return FTypeParameters;
            }
        }

        public virtual string Summary => null;
        public virtual string Remarks => null;
        /// <summary>
        /// By default reports the file of the symbol source that created this definition.
        /// </summary>
        public virtual string FilePath => SymbolSource.FilePath;
        public virtual ImmutableArray<string> Tags => ImmutableArray<string>.Empty;

        /// <summary>
        /// Every intrinsic definition reports tracing id 0 and the default unique id, so neither
        /// can tell two of them apart.
        /// </summary>
        uint ISymbol.TracingId => 0;
        UniqueId ISymbol.UniqueId => default;

        string INamedSymbol.Name => (string)Name;

        public virtual Func<bool> OpenEditorAction => null;

        /// <summary>
        /// Does nothing by default, so no syntax is written for the node unless a subclass
        /// overrides this.
        /// </summary>
        public virtual void Compile(PatchCompiler compiler, IPatchSymbol patch, INodeSymbol node, IndentingStringBuilder syntaxNodes, IBorderControlPointSymbol cp)
        {
        }

        protected virtual IEnumerable<ITypeParameterSymbol> GetTypeParameters()
        {
            // A pooled hash set is used so that a type variable appearing in several pins is
            // listed only once; ToImmutableArrayAndFree copies it into an array and returns the
            // set to the pool.
            var typeParameters = Pooled.GetHashSet<ITypeParameterSymbol>();
            foreach (var pin in PatchAndDataflowHelpers.GetPins(this))
                pin.Type.GetAllTypeVars(true, typeParameters.Value, null);
            return Pooled.ToImmutableArrayAndFree(typeParameters);
        }

        public virtual IEnumerable<TypeConstraint> GetConstraints(IBuildContext buildContext, INodeSymbol node)
        {
            // Don't emit constraints for ourself when taking the address of a node
            // => we rely on C#/IL to do type inference in expressions like
            // var d = (Func<int, int>)foo._Bar;
            return Enumerable.Empty<TypeConstraint>();
        }

        public T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public bool HasIndirectionInTargetCode => false;

        public ImmutableArray<AttributeData> Attributes => ImmutableArray<AttributeData>.Empty;

        /// <summary>
        /// Turns a platform pin description into a mutable pin symbol owned by this definition,
        /// with its type resolved through PlatformTypes.
        /// </summary>
        public IPinDefinitionSymbol ToPinDefinition(IVLPinDescription pin, ElementKind kind, string fragmentName)
        {
            // A pin is hidden only when its description implements the visibility interface and
            // reports itself as not visible; any other description gives a visible pin.
            var pd = new Lang.Symbols.Mutable.PinDefinitionSymbol(this, kind, pin.Name, this.PlatformTypes.GetTypeSymbol(pin.Type))
            {
                Visibility = pin is IVLPinDescriptionWithVisibility pinWithVisibility && !pinWithVisibility.IsVisible ? PinVisibility.Hidden : PinVisibility.Visible,
                FragmentId = fragmentName,
                PinGroupKind = pin.PinGroupKind,
                PinGroupDefaultCount = pin.PinGroupDefaultCount,
                PinGroupEditMode = pin.PinGroupEditMode,
            };
            if (pin is IInfo info)
            {
                // Summary and remarks are passed as lambdas, so they are read from the description
                // only when the info is requested.
                pd.TaggedInfo = InfoUtils.CreateInfo(() => info.Summary, () => info.Remarks);
            }

            // The description's default value is wrapped as the pin's compile-time value.
            pd.Value = CompileTimeValue.From(pin.DefaultValue);
            return pd;
        }

        /// <summary>
        /// Returns no pins unless overridden; the result feeds Inputs and, through the pin walk,
        /// GetTypeParameters.
        /// </summary>
        protected virtual IEnumerable<IPinDefinitionSymbol> GetInputs()
        {
            return Enumerable.Empty<IPinDefinitionSymbol>();
        }

        protected virtual IEnumerable<IPinDefinitionSymbol> GetOutputs()
        {
            return Enumerable.Empty<IPinDefinitionSymbol>();
        }

        /// <summary>
        /// Per-node messages, separate from the definition-wide Messages; none by default.
        /// </summary>
        public virtual IEnumerable<Message> GetMessagesFor(INodeSymbol node)
        {
            return Enumerable.Empty<Message>();
        }
    }
}
