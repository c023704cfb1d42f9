/*
 * Represents a generic node definition bound to concrete type arguments. The base keeps the
 * uninstantiated, unspecialized definition, which OriginalSymbol exposes. Most properties forward
 * to it unchanged. The type map, pins and node parameters are built on first access by
 * substituting the type arguments into the original's types. They are then cached in the
 * F-prefixed fields. Equality depends on the generic definition plus the ordered type arguments.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Core;
using VL.Core.Utils;
using VL.Model;

#nullable enable

namespace VL.Lang.Symbols
{
    public class GenericNodeDefinitionInstanceSymbol : DefinitionInstanceSymbol, INodeDefinitionSymbol
    {
        /// <summary>
        /// A default array means "not built yet". The Inputs and Outputs getters test IsDefault to
        /// decide whether to build.
        /// </summary>
        private ImmutableArray<IPinDefinitionSymbol> FInputs;
        private ImmutableArray<IPinDefinitionSymbol> FOutputs;

        internal ImmutableArray<INodeDefinitionSymbol> FNodeParameters;
        /// <summary>
        /// Stays null until TypeMap is first read.
        /// </summary>
        internal IReadOnlyDictionary<ITypeSymbol, ITypeSymbol>? FTypeMap;

        public GenericNodeDefinitionInstanceSymbol(INodeDefinitionSymbol genericDefinition, IEnumerable<ITypeSymbol> typeArguments)
            : base(genericDefinition.UninstantiateAndUnspecialize())
        {
            GenericDefinition = genericDefinition;
            TypeArguments = typeArguments.ToImmutableArray();
        }

        /// <summary>
        /// The many OriginalSymbol! uses below assume this cast succeeds. The as-cast yields null
        /// for anything that is not a node definition.
        /// </summary>
        public INodeDefinitionSymbol? OriginalSymbol => FOriginalSymbol as INodeDefinitionSymbol;

        public override ISymbol? Parent => ContainingType;

        public ImmutableArray<ITypeSymbol> TypeArguments { get; }

        public INodeDefinitionSymbol GenericDefinition { get; }

        public ImmutableArray<ElementKind> ApplicationKinds => OriginalSymbol!.ApplicationKinds;

        public bool IsAtomic => OriginalSymbol!.IsAtomic;

        public bool PinsAreReady => OriginalSymbol!.PinsAreReady;

        public MemberType MemberType => OriginalSymbol!.MemberType;

        public IReadOnlyDictionary<ITypeSymbol, ITypeSymbol> TypeMap
        {
            get
            {
                // Starts with the entries of a specialized generic definition, if there is one. It
                // then maps each type parameter of the original to the type argument at the same
                // index, overwriting any earlier entry with that key. Example: parameters T, U
                // with arguments int, string give T→int and U→string. There must be at least as
                // many type arguments as type parameters, or the indexer throws.
                IReadOnlyDictionary<ITypeSymbol, ITypeSymbol> Compute()
                {
                    var typeMap = new Dictionary<ITypeSymbol, ITypeSymbol>();

                    if (GenericDefinition is SpecializedNodeDefinitionSymbol specializedDef)
                        foreach (var entry in specializedDef.TypeMap)
                            typeMap.Add(entry.Key, entry.Value);

                    var typeParameters = OriginalSymbol!.TypeParameters;
                    for (int i = 0; i < typeParameters.Length; i++)
                    {
                        var typeParameter = typeParameters[i];
                        var typeArgument = TypeArguments[i];
                        typeMap[typeParameter] = typeArgument;
                    }

                    return typeMap;
                }

                // The map is computed on the first read and cached in FTypeMap through
                // InterlockedHelper.Init. Later reads return the stored map.
                return FTypeMap ?? InterlockedHelper.Init(ref FTypeMap, Compute());
            }
        }

        public IConcreteTypeSymbol ContainingType => GenericDefinition.ContainingType;

        public ImmutableArray<IPinDefinitionSymbol> Inputs => FInputs.IsDefault ? InterlockedHelper.Init(ref FInputs, CreateInputs()) : FInputs;

        public ImmutableArray<IPinDefinitionSymbol> Outputs => FOutputs.IsDefault ? InterlockedHelper.Init(ref FOutputs, CreateOutputs()) : FOutputs;

        /// <summary>
        /// Each node parameter of the original is cloned with this instance's type map applied.
        /// </summary>
        public ImmutableArray<INodeDefinitionSymbol> NodeParameters => FNodeParameters.IsDefault ? InterlockedHelper.Init(ref FNodeParameters, OriginalSymbol!.NodeParameters.Select(p => p.CreateCloneBySubstitution(TypeMap))) : FNodeParameters;

        public bool IsBoundToType => OriginalSymbol!.IsBoundToType;

        /// <summary>
        /// A bound instance is never generic itself. This matches the empty TypeParameters below.
        /// </summary>
        public bool IsGeneric => false;

        public bool IsAdaptiveLeave => OriginalSymbol!.IsAdaptiveLeave;

        public bool ShowCategory => OriginalSymbol!.ShowCategory;

        /// <summary>
        /// The instance counts as unused when the base says so or when any one type argument is
        /// unused.
        /// </summary>
        public override bool IsUnused => base.IsUnused || TypeArguments.Any(a => a.IsUnused);

        ImmutableArray<ITypeParameterSymbol> INodeDefinitionSymbol.TypeParameters => ImmutableArray<ITypeParameterSymbol>.Empty;

        public Func<bool> OpenEditorAction => OriginalSymbol!.OpenEditorAction;

        /// <summary>
        /// Only the first type argument is mixed into the hash. Instances that differ only in later
        /// arguments therefore collide, and Equals is what tells them apart.
        /// </summary>
        public override int GetHashCode()
        {
            if (TypeArguments.Any())
                return OriginalSymbol!.GetHashCode() ^ TypeArguments[0].GetHashCode();
            return OriginalSymbol!.GetHashCode();
        }

        public override bool Equals(object? obj)
        {
            if (ReferenceEquals(this, obj))
                return true;

            return Equals(obj as GenericNodeDefinitionInstanceSymbol);
        }

        /// <summary>
        /// Two instances are equal when they share a generic definition and have the same type
        /// arguments in the same order.
        /// </summary>
        public bool Equals(GenericNodeDefinitionInstanceSymbol? other)
        {
            return other != null
                && GenericDefinition.Equals(other.GenericDefinition)
                && TypeArguments.SequenceEqual(other.TypeArguments);
        }

        /// <summary>
        /// Builds the inputs in the original's order, creating each pin through CreatPin. The
        /// pooled builder is released once the result is made.
        /// </summary>
        private ImmutableArray<IPinDefinitionSymbol> CreateInputs()
        {
            var builder = Pooled.GetArrayBuilder<IPinDefinitionSymbol>();
            foreach (var pin in OriginalSymbol!.Inputs)
            {
                var newPin = CreatPin(pin);
                builder.Value.Add(newPin);
            }
            return builder.ToImmutableAndFree();
        }

        private ImmutableArray<IPinDefinitionSymbol> CreateOutputs()
        {
            var builder = Pooled.GetArrayBuilder<IPinDefinitionSymbol>();
            foreach (var pin in OriginalSymbol!.Outputs)
            {
                var newPin = CreatPin(pin);
                builder.Value.Add(newPin);
            }
            return builder.ToImmutableAndFree();
        }

        /// <summary>
        /// A pin declared on the original definition gets this instance as its containing node. Any
        /// other pin's containing node is cloned with the type map. The pin's type is substituted
        /// too: a pin of type T under T→int becomes an int pin.
        /// </summary>
        IPinDefinitionSymbol CreatPin(IPinDefinitionSymbol pin)
        {
            // The two-argument Equals here is the static object.Equals, which also copes with null
            // on either side.
            var containingNode = Equals(pin.ContainingNode, OriginalSymbol) ? this : pin.ContainingNode.CreateCloneBySubstitution(TypeMap);
            return new PinDefinitionInstanceSymbol(containingNode, pin.UninstantiateAndUnspecialize(), pin.Type.CreateCloneBySubstitution(TypeMap));
        }

        public IRegionDefinitionSymbol? Region => OriginalSymbol!.Region;

        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit(this);
    }
}
