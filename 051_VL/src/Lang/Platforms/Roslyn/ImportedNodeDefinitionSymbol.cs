/*
 * Base for node definitions imported from Roslyn members, holding the containing type and an
 * optional containing member. Subclasses supply pin factories, type parameters and resolvability,
 * and the base turns these into cached pin lists and node properties. State pins, genericity,
 * category and unused status are all derived from those members. Pin arrays are built on first
 * read, with a default array meaning "not built yet", and ResetPins clears them so the next read
 * rebuilds them through CreateInputs and CreateOutputs.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.CodeAnalysis;
using VL.Core;
using VL.Core.Utils;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Platforms.Roslyn
{
    internal partial interface IImportedNodeDefinitionSymbol : INodeDefinitionSymbol, IAdaptable
    {
    }

    internal abstract class ImportedNodeDefinitionSymbol<TSymbol> : ImportedDefinitionSymbol<TSymbol>, IImportedNodeDefinitionSymbol
        where TSymbol : class, Microsoft.CodeAnalysis.ISymbol
    {
        /// <summary>
        /// The symbol source is taken from the containing type, and containingMember stays null
        /// unless the caller passes one.
        /// </summary>
        public ImportedNodeDefinitionSymbol(ImportedConcreteTypeSymbol containingType, TSymbol definition, Microsoft.CodeAnalysis.ISymbol containingMember = null)
            : base(containingType.SymbolSource, containingType, definition)
        {
            ContainingType = containingType;
            ContainingMember = containingMember;
        }

        public ImportedConcreteTypeSymbol ContainingType { get; }

        public abstract ImmutableArray<VL.Lang.Symbols.ITypeParameterSymbol> TypeParameters { get; }

        public Microsoft.CodeAnalysis.ISymbol ContainingMember { get; }

        public abstract MemberType MemberType { get; }

        public abstract bool IsBoundToType { get; }

        public virtual ImmutableArray<INodeDefinitionSymbol> NodeParameters => ImmutableArray<INodeDefinitionSymbol>.Empty;

        public virtual IPatchSymbol GetPatch(PreCompilation compilation) => null;

        private ImmutableArray<ElementKind> _applicationKinds;
        public ImmutableArray<ElementKind> ApplicationKinds => _applicationKinds.IsDefault ? InterlockedHelper.Init(ref _applicationKinds, this.GetApplicationKinds(ElementKind.OperationNode)) : _applicationKinds;

        private ImmutableArray<IPinDefinitionSymbol> _inputs;
        /// <summary>
        /// Built once from CreateInputs and reused until ResetPins sets the field back to default.
        /// </summary>
        public ImmutableArray<IPinDefinitionSymbol> Inputs => _inputs.IsDefault ? InterlockedHelper.Init(ref _inputs, CreateInputs()) : _inputs;

        private ImmutableArray<IPinDefinitionSymbol> _outputs;
        public ImmutableArray<IPinDefinitionSymbol> Outputs => _outputs.IsDefault ? InterlockedHelper.Init(ref _outputs, CreateOutputs()) : _outputs;

        protected abstract bool GetTypesAreResolveable();

        protected abstract ImmutableArray<IPinDefinitionSymbol> CreateInputs();

        protected abstract ImmutableArray<IPinDefinitionSymbol> CreateOutputs();

        /// <summary>
        /// Lists inputs first, then outputs, and reading it builds both arrays if they are not yet
        /// cached.
        /// </summary>
        public System.Collections.Generic.IEnumerable<IPinDefinitionSymbol> Pins => Inputs.Concat(Outputs);

        public bool IsAdaptiveLeave => this.GetIsAdaptiveLeave();

        public bool IsAtomic => true;

        /// <summary>
        /// True as soon as the subclass reports at least one type parameter.
        /// </summary>
        public bool IsGeneric => TypeParameters.Any();

        public bool IsStatic => Symbol.IsStatic;

        public bool PinsAreReady => true;

        public bool NeverInline => false;

        public bool ShowCategory
        {
            get
            {
                // A value from the attribute always wins, and null means no attribute setting, so
                // the subclass default decides.
                bool? fromAttribute = ImportHelper.GetShowCategoryFromAttribute(Symbol, Platform);

                if (fromAttribute == null)
                    return GetShowCategory();

                return (bool)fromAttribute;
            }
        }


        /// <summary>
        /// Only the first state pin counts, and this is null when no input is marked as state.
        /// </summary>
        public IPinDefinitionSymbol StateInput => Inputs.FirstOrDefault(p => p.IsState);

        public IPinDefinitionSymbol StateOutput => Outputs.FirstOrDefault(p => p.IsState);

        /// <summary>
        /// Prefers the state input's type, falls back to the state output's type, and is null when
        /// neither exists.
        /// </summary>
        public VL.Lang.Symbols.ITypeSymbol StateType => StateInput?.Type ?? StateOutput?.Type;

        public INodeDefinitionSymbol UnspecializedVersion => null;

        public IRegionDefinitionSymbol Region => null;

        private bool? _typesAreResolvable;
        /// <summary>
        /// The subclass result is computed once and kept in a nullable field.
        /// </summary>
        public bool TypesAreResolveable => _typesAreResolvable ?? (_typesAreResolvable = GetTypesAreResolveable()).Value;

        private bool? _isUnused;
        /// <summary>
        /// Combines the base check with GetIsUnused and caches the result, and ResetPins does not
        /// clear this cache.
        /// </summary>
        public sealed override bool IsUnused => _isUnused ?? (_isUnused = base.IsUnused || GetIsUnused()).Value;

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so a node is unused when it is bound to its type and
        /// that type is unused, or when its types cannot be resolved.
        /// </summary>
        protected virtual bool GetIsUnused() => IsBoundToType && ContainingType.IsUnused || !TypesAreResolveable;

        public Func<bool> OpenEditorAction => this.AssemblySymbolSource.OpenEditorAction;

        IConcreteTypeSymbol INodeDefinitionSymbol.ContainingType => ContainingType;

        ImmutableArray<VL.Lang.Symbols.ITypeSymbol> INodeDefinitionSymbol.TypeArguments => ImmutableArray<VL.Lang.Symbols.ITypeSymbol>.Empty;

        /// <summary>
        /// The pin is typed with the instance type of the given type, not the type itself.
        /// </summary>
        protected ImportedThisPinDefinitionSymbol CreateThisPin(IConcreteTypeSymbol type, bool isInput, bool isOptional = false) 
            => new ImportedThisPinDefinitionSymbol(SymbolSource, this, Symbol, type.GetInstanceType(), isInput, isOptional);

        protected override CategoryAndSmell? GetCategory(bool isOriginal)
        {
            // Only the non-original category consults the attribute, while the original category
            // always comes from the containing type's original default.
            if (!isOriginal)
            {
                // Yield explicitly set category
                var category = ImportHelper.GetCategoryFromAttribute(Symbol, Platform);
                if (category != null)
                    return category;
            }

            if (isOriginal)
                return ContainingType.OriginalDefaultCategoryForNodes;
            else
                return ContainingType.DefaultCategoryForNodes;
        }

        /// <summary>
        /// An instance member gives true, a static member named "Create" gives true, and any other
        /// static member gives false.
        /// </summary>
        protected virtual bool GetShowCategory() => !Symbol.IsStatic || Name == "Create";

        /// <summary>
        /// Clears only the pin caches, so the next read of Inputs or Outputs calls the factories
        /// again.
        /// </summary>
        internal void ResetPins()
        {
            _inputs = default;
            _outputs = default;
        }
    }
}
