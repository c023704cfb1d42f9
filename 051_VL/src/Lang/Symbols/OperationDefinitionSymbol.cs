/*
 * Builds the symbol for a patched operation from a build item. InitFrom derives input and output
 * pins from the patch, using a pooled name set so each pin name is taken once per direction. It
 * then chooses type parameters and node parameters, and finally runs the base initialization.
 * InitWithDefaults is the other path: it leaves pins and node parameters empty. Symbols and
 * ApplicationKinds are cached on first read, and InitFrom clears both caches so they follow the
 * new pins.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Microsoft.CodeAnalysis;
using VL.Core;
using VL.Core.Utils;
using VL.Lib.Animation;
using VL.Model;

namespace VL.Lang.Symbols
{
    internal abstract class OperationDefinitionSymbol : PatchedCategorizableSymbol, IPatchedOperationDefinitionSymbol, IPatchedDefinitionSymbol, IDefinitionSymbol, ICategorizableSymbol, INamedSymbol, ISymbol, ITaggedInfo, IInfo, ICompoundSymbol, IOperationDefinitionSymbol, INodeDefinitionSymbol, ISymbolWithPatch
    {
        global::System.Func<bool>? global::VL.Lang.Symbols.INodeDefinitionSymbol.OpenEditorAction => global::VL.Lang.Symbols.INodeDefinitionSymbolDefaults.OpenEditorAction(this);

        public abstract PatchedConcreteTypeSymbol ContainingType { get; }
        public abstract IOperationDefinitionSymbol ImplementationOf { get; }
        public abstract bool IsAbstract { get; }
        public abstract bool IsBoundToType { get; }
        public abstract bool IsOverride { get; }
        public abstract bool IsStatic { get; }
        public abstract bool IsVirtual { get; }
        public abstract bool ShowCategory { get; }
        public abstract PatchReferenceSymbol PatchReference { get; }

        public virtual IOperationDefinitionSymbol ForwardedOperation { get; protected set; } = Dummy.OperationDefinitionSymbol;

        /// <summary>
        /// An empty or default name is replaced with NameAndVersion.Dummy before the base
        /// constructor splits it; a null element throws ArgumentNullException.
        /// </summary>
        public OperationDefinitionSymbol(PatchedSymbol parent, VL.Model.ICompound element, VL.Model.NameAndVersion name)
            : base(parent, element, name.IsDefaultOrEmpty ? NameAndVersion.Dummy : name, default(SymbolSmell))
        {
            if (element is null)
                throw new ArgumentNullException("element");
        }

        internal override void InitWithDefaults(BuildItem item)
        {
            // A type-bound operation gets no type parameters of its own here; otherwise the build
            // item's explicit ones are kept.
            this.TypeParameters = !IsBoundToType ? item.ExplicitTypeParameters : ImmutableArray<ITypeParameterSymbol>.Empty;
            this.NodeParameters = ImmutableArray<INodeDefinitionSymbol>.Empty;
            this.Inputs = ImmutableArray<IPinDefinitionSymbol>.Empty;
            this.Outputs = ImmutableArray<IPinDefinitionSymbol>.Empty;
            Liftings.ClearLiftings(this);
        }

        internal sealed override void InitFrom(BuildItem item)
        {
            InitFrom(item, item.Patch, item.Patch);
        }

        /// <summary>
        /// The sealed overload passes the item's patch as both patch and rootPatch; overrides may
        /// pass a different root, which is handed to every patched pin.
        /// </summary>
        internal virtual void InitFrom(BuildItem item, PatchSymbol patch, PatchSymbol rootPatch)
        {
            Liftings.ClearLiftings(this);

            using (patch.GetLocalSymbolMap())
            using (var consumedNames = Pooled.GetHashSet<string>())
            {
                // GetInputs is lazy, so consumedNames fills only while ToImmutableArray enumerates
                // it; the array must be built before the Clear below, or input names would be
                // lost.
                Inputs = GetInputs(patch, consumedNames.Value, rootPatch).ToImmutableArray();
                // The set is cleared so an output may share a name with an input; only duplicates
                // within one direction are dropped.
                consumedNames.Value.Clear();
                Outputs = GetOutputs(patch, consumedNames.Value, rootPatch).ToImmutableArray();
                PinsAreReady = true;

                // The caches are reset because Symbols lists Inputs and Outputs, so values kept
                // from an earlier build would show the old pins.
                _FApplicationKinds = default;
                _FSymbols = default;
                if (item.AreTypeParametersAllowed)
                {
                    // Explicit type parameters win only when some exist and the operation is not
                    // type-bound; otherwise they are gathered from the pin types.
                    if (item.ExplicitTypeParameters.Any() && !IsBoundToType)
                    {
                        this.TypeParameters = item.ExplicitTypeParameters;
                    }
                    else
                    {
                        this.TypeParameters = this.GetTypeParametersFromPins();
                    }
                }
                else
                {
                    this.TypeParameters = ImmutableArray<ITypeParameterSymbol>.Empty;
                }
                this.SetNodeParameters(patch.NodeParameters);
                base.InitFrom(item);
            }
        }

        /// <summary>
        /// Collects type variables from patched pin types into a pooled set, so duplicates
        /// collapse. For a type-bound operation it removes the containing type's parameters, and it
        /// drops unused ones. For example, a pin of type T in a type that declares T contributes
        /// nothing.
        /// </summary>
        private ImmutableArray<ITypeParameterSymbol> GetTypeParametersFromPins()
        {
            var set = Pooled.GetHashSet<ITypeParameterSymbol>();
            foreach (var p in this.GetPins().OfType<PatchedPinDefinitionSymbol>())
            {
                p.Type.GetAllTypeVars<ITypeParameterSymbol>(true, set.Value);
            }

            if (IsBoundToType)
            {
                set.Value.ExceptWith(ContainingType.Parameters);
            }

            set.Value.RemoveWhere(t => t.IsUnused);

            return set.ToImmutableArrayAndFree();
        }

        public bool PinsAreReady { get; private set; }

        public ImmutableArray<IPinDefinitionSymbol> Inputs { get; private set; }
        public ImmutableArray<IPinDefinitionSymbol> Outputs { get; private set; }

        bool? FIsDefaultFragment;
        public bool IsDefaultFragment
        {
            // An operation named "Update" is always a default fragment, whatever was set;
            // otherwise the stored value is used, false when never set.
            get => Name == "Update" || FIsDefaultFragment.GetValueOrDefault();
            set => FIsDefaultFragment = value;
        }

        public bool IsAtomic => true;
        public bool IsAdaptiveLeave => PatchAndDataflowHelpers.GetIsAdaptiveLeave(this);
        public bool IsGeneric => this.TypeParameters.Any();
        public virtual bool IsTracingEnabled => !IsAutoGenerated;

        bool? FNeverInline;
        public bool NeverInline
        {
            get
            {
                bool Compute()
                {
                    return this.IsCreateNew() || this.IsCreateDefault() || this.IsRegisterServices();
                }

                // Computed once on first read and cached; create-new, create-default and
                // register-services operations are never inlined.
                return FNeverInline ??= Compute();
            }
        }

        public ImmutableArray<INodeDefinitionSymbol> NodeParameters { get; private set; }

        /// <summary>
        /// Sorting by the node comparer's hash code makes the order independent of patch order;
        /// OrderBy is stable, so equal hashes keep their input order. A null value gives an empty
        /// array.
        /// </summary>
        internal void SetNodeParameters(IEnumerable<INodeDefinitionSymbol>? value)
        {
            if (value is object)
                NodeParameters = value.OrderBy(x => SignatureComparer.NodeComparer.Default.GetHashCode(x)).ToImmutableArray();
            else
                NodeParameters = ImmutableArray<INodeDefinitionSymbol>.Empty;
        }

        public ImmutableArray<ITypeParameterSymbol> TypeParameters { get; internal set; }

        ImmutableArray<ISymbol> _FSymbols;
        public override ImmutableArray<ISymbol> Symbols
        {
            get
            {
                // A default array marks "not yet built"; the list holds inputs, then outputs, then
                // the patch reference last.
                if (_FSymbols.IsDefault)
                    return _FSymbols.Init(Yield());

                return _FSymbols;

                IEnumerable<ISymbol> Yield()
                {
                    foreach (var p in Inputs)
                        yield return p;

                    foreach (var p in Outputs)
                        yield return p;

                    yield return PatchReference;
                }
            }
        }

        public MemberType MemberType => MemberType.Method;

        ImmutableArray<ElementKind> _FApplicationKinds;
        public ImmutableArray<ElementKind> ApplicationKinds => _FApplicationKinds.IsDefault ? _FApplicationKinds.Init(this.GetApplicationKinds(ElementKind.OperationNode)) : _FApplicationKinds;

        public IRegionDefinitionSymbol Region => null;
        IConcreteTypeSymbol INodeDefinitionSymbol.ContainingType => ContainingType;
        ImmutableArray<ITypeSymbol> INodeDefinitionSymbol.TypeArguments => ImmutableArray<ITypeSymbol>.Empty;

        public sealed override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit((IOperationDefinitionSymbol)this);

        protected virtual IEnumerable<IPinDefinitionSymbol> GetInputs(PatchSymbol patch, HashSet<string> consumedNames, PatchSymbol rootPatch)
        {
            // A "Create" operation whose patch has no "Node Context" input gets an implicit
            // node-context pin first. Its name is consumed, so a later patch input with the same
            // name is skipped.
            var hasNodeContext = patch.Inputs.Any(p => p.Name == "Node Context");
            if (Name == "Create" && !hasNodeContext)
            {
                var dummy = new ImplicitNodeContextPinDefinitionSymbol(this, this.DocSymbols.PlatformTypes);
                consumedNames.Add(dummy.Name);
                yield return dummy;
            }

            foreach (var p in patch.Inputs)
            {
                // The first pin with a given name wins; later pins with the same name yield no
                // symbol.
                if (!consumedNames.Add(p.Name))
                    continue;
                yield return new PatchedPinDefinitionSymbol(this, p, rootPatch);
            }
        }

        protected virtual IEnumerable<IPinDefinitionSymbol> GetOutputs(PatchSymbol patch, HashSet<string> consumedNames, PatchSymbol rootPatch)
        {
            foreach (var p in patch.Outputs)
            {
                if (!consumedNames.Add(p.Name))
                    continue;
                yield return new PatchedPinDefinitionSymbol(this, p, rootPatch);
            }
        }

        /// <summary>
        /// Returns null when the dereferenced symbol is not an IPatchSymbol.
        /// </summary>
        public IPatchSymbol GetPatch(PreCompilation compilation)
        {
            return PatchReference.Dereference(compilation) as IPatchSymbol;
        }
    }
}
