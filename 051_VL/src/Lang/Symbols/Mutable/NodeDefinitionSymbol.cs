/*
 * Abstract base for mutable node definitions such as operations and processes: it holds input and
 * output pins, node parameters, patches and a body. Several properties go through ThrowIfFrozen,
 * so they can only change before the symbol is frozen. Type parameters come from the subclass's
 * GetTypeParameters on first read unless they are assigned explicitly. Freeze also freezes the
 * owned TypeParameterSymbol instances. Symbols lists the pins and subclasses extend it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using ImmutableObjectGraph;
using VL.Model;
using VL.Core;

namespace VL.Lang.Symbols.Mutable
{
    public abstract class NodeDefinitionSymbol : DefinitionSymbol, INodeDefinitionSymbol, ICompoundSymbol
    {
        /// <summary>
        /// Inputs and Outputs are plain auto-properties without the freeze guard; Pins yields all
        /// inputs first, then all outputs.
        /// </summary>
        public ImmutableArray<IPinDefinitionSymbol> Inputs { get; set; } = ImmutableArray<IPinDefinitionSymbol>.Empty;
        public ImmutableArray<IPinDefinitionSymbol> Outputs { get; set; } = ImmutableArray<IPinDefinitionSymbol>.Empty;

        public ImmutableArray<ElementKind> ApplicationKinds { get; set; } = ImmutableArray<ElementKind>.Empty;

        /// <summary>
        /// Nodes count as atomic unless a builder sets this to false.
        /// </summary>
        public bool IsAtomic { get; set; } = true;

        public ImmutableArray<INodeDefinitionSymbol> NodeParameters { get; set; } = ImmutableArray<INodeDefinitionSymbol>.Empty;

        public ImmutableArray<IPatchSymbol> Patches { get; set; } = ImmutableArray<IPatchSymbol>.Empty;

        /// <summary>
        /// Backing field for TypeParameters, filled on first read through
        /// InterlockedHelper.CacheNoLock with GetTypeParameters as the factory.
        /// </summary>
        private ImmutableArray<ITypeParameterSymbol> FTypeParameters;
        private IPatchSymbol FBody;
        private IConcreteTypeSymbol FContainingType;
        private bool FBoundToType;
        private bool FShowCategory;
        private INodeDefinitionSymbol FUnspecializedVersion;

        public NodeDefinitionSymbol(ElementKind kind, ISymbol parent, NameAndVersion name, CategoryAndSmell category)
            : base(kind, parent, name, category)
        {

        }

        /// <summary>
        /// ContainingType, TypeParameters and Body are copied into the backing fields, which skips
        /// the freeze check, the Parent fallback and the lazy computation. IsBoundToType,
        /// ShowCategory and UnspecializedVersion go through their setters, so copying into a frozen
        /// symbol throws. Because FContainingType is copied and not ContainingType, a source that
        /// only inherited its containing type from Parent leaves the copy to fall back on its own
        /// Parent.
        /// </summary>
        public void Copy(NodeDefinitionSymbol nodeDefinition)
        {
            base.Copy(nodeDefinition);
            FContainingType = nodeDefinition.FContainingType;
            FTypeParameters = nodeDefinition.FTypeParameters;
            IsBoundToType = nodeDefinition.IsBoundToType;
            Region = nodeDefinition.Region;
            ShowCategory = nodeDefinition.ShowCategory;
            UnspecializedVersion = nodeDefinition.UnspecializedVersion;
            FBody = nodeDefinition.Body;
        }

        /// <summary>
        /// Subclasses say how their type parameters are derived; the result is only requested when
        /// TypeParameters is first read without an explicit value.
        /// </summary>
        protected abstract IEnumerable<ITypeParameterSymbol> GetTypeParameters();

        public IPatchSymbol Body 
        {
            get => FBody;
            set
            {
                // Each guarded setter throws once the symbol is frozen; the value is stored only
                // after that check passes.
                ThrowIfFrozen();
                FBody = value;
            }
        }

        public MemberType MemberType { get; set; }

        public bool PinsAreReady => true;

        public IEnumerable<IPinDefinitionSymbol> Pins => Inputs.Concat<IPinDefinitionSymbol>(Outputs);

        public IConcreteTypeSymbol ContainingType 
        {
            // An explicitly set type wins; otherwise the Parent is used if it is a concrete type,
            // and the result is null if neither applies.
            get => FContainingType ?? Parent as IConcreteTypeSymbol;
            set
            {
                ThrowIfFrozen();
                FContainingType = value;
            }
        }

        public bool IsBoundToType
        {
            get => FBoundToType;
            set
            {
                ThrowIfFrozen();
                FBoundToType = value;
            }
        }

        public bool ShowCategory
        {
            get => FShowCategory;
            set
            {
                ThrowIfFrozen();
                FShowCategory = value;
            }
        }

        public ImmutableArray<ITypeParameterSymbol> TypeParameters
        {
            // The first read may run GetTypeParameters, and later reads return the cached array.
            get => InterlockedHelper.CacheNoLock(ref FTypeParameters, GetTypeParameters);
            set
            {
                ThrowIfFrozen();
                FTypeParameters = value;
            }
        }

        public INodeDefinitionSymbol UnspecializedVersion
        {
            get => FUnspecializedVersion;
            // Internal setter, so only this assembly can link a specialized definition to its
            // unspecialized one.
            internal set
            {
                ThrowIfFrozen();
                FUnspecializedVersion = value;
            }
        }

        /// <summary>
        /// Reads TypeParameters, so the first call triggers the lazy computation.
        /// </summary>
        public bool IsGeneric => TypeParameters.Any();

        public bool IsAdaptiveLeave => PatchAndDataflowHelpers.GetIsAdaptiveLeave(this);

        public ImmutableArray<ITypeSymbol> TypeArguments => ImmutableArray<ITypeSymbol>.Empty;

        /// <summary>
        /// Virtual iterator over the pins; OperationDefinitionSymbol appends its body after them.
        /// </summary>
        public virtual IEnumerable<ISymbol> Symbols
        {
            get
            {
                foreach (var pin in Pins)
                    yield return pin;
            }
        }

        /// <summary>
        /// Builds a new array on every call from the current Symbols sequence.
        /// </summary>
        ImmutableArray<ISymbol> ICompoundSymbol.Symbols => Symbols.ToImmutableArray();

        public override bool Freeze()
        {
            // When base.Freeze returns true the method returns true at once and does not touch the
            // type parameters.
            if (base.Freeze()) 
                return true;
            
            // Reading TypeParameters here may compute them first. Only TypeParameterSymbol
            // instances are frozen, and other ITypeParameterSymbol implementations are skipped by
            // OfType.
            foreach (var p in TypeParameters.OfType<TypeParameterSymbol>())
            {
                p.Freeze();
            }
            return false;
        }

        [ForeignInterface(typeof(IRegionDefinitionSymbol))]
        public IRegionDefinitionSymbol Region { get; set; }

        /// <summary>
        /// Excluded from equality, so two definitions that differ only in their editor callback
        /// compare as equal.
        /// </summary>
        [IgnoreForEquality]
        public System.Func<bool> OpenEditorAction { get; set; }
    }
}
