/*
 * Models type members after generic arguments are bound. GenericTypeInstanceSymbol binds a
 * definition's type parameters to arguments. SpecializedNestedTypeSymbol is a nested type seen
 * inside such an instance. Field, node and operation symbols are rewritten against one of these
 * instances. ConcreteTypeInstanceSymbol builds a TypeMap from type parameters to arguments, and
 * each member clones its unspecialized types through CreateCloneBySubstitution with that map. Most
 * derived collections are computed on first read and kept in a field, where a default
 * ImmutableArray or null means "not computed yet". Equality and hashing combine OriginalSymbol
 * with either the argument list or the containing instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Core;
using VL.Core.Utils;
using VL.Model;

namespace VL.Lang.Symbols
{
    public abstract class ConcreteTypeInstanceSymbol : TypeInstanceSymbol, IConcreteTypeSymbol
    {
        /// <summary>
        /// These explicit interface members pass this instance to the matching
        /// IConcreteTypeSymbolDefaults helper instead of forwarding to Definition.
        /// </summary>
        global::System.Collections.Immutable.ImmutableArray<global::VL.Lang.Symbols.ISlotSymbol> global::VL.Lang.Symbols.IConcreteTypeSymbol.Slots => global::VL.Lang.Symbols.IConcreteTypeSymbolDefaults.Slots(this);

        global::VL.Core.IMonadicTypeFilter? global::VL.Lang.Symbols.IConcreteTypeSymbol.MonadicTypeFilter => global::VL.Lang.Symbols.IConcreteTypeSymbolDefaults.MonadicTypeFilter(this);

        bool global::VL.Lang.Symbols.IConcreteTypeSymbol.IsUnmanagedType => global::VL.Lang.Symbols.IConcreteTypeSymbolDefaults.IsUnmanagedType(this);

        global::System.Collections.Immutable.ImmutableArray<global::VL.Lang.Symbols.IPropertySymbol> global::VL.Lang.Symbols.IConcreteTypeSymbol.Properties => global::VL.Lang.Symbols.IConcreteTypeSymbolDefaults.Properties(this);

        global::VL.Lang.Symbols.IConcreteTypeSymbol global::VL.Lang.Symbols.IConcreteTypeSymbol.EnumUnderlyingType => global::VL.Lang.Symbols.IConcreteTypeSymbolDefaults.EnumUnderlyingType(this);

        /// <summary>
        /// Null until TypeMap is first read; after that it holds the combined parameter-to-argument
        /// map.
        /// </summary>
        internal IReadOnlyDictionary<ITypeSymbol, ITypeSymbol> FTypeMappings;
        /// <summary>
        /// Each of these arrays stays default until its property is first read, so IsDefault is the
        /// "not computed" marker.
        /// </summary>
        ImmutableArray<IConcreteTypeSymbol> FDirectSuperTypes;
        ImmutableArray<IConcreteTypeSymbol> FNestedTypes;
        ImmutableArray<IOperationDefinitionSymbol> FOperationDefinitions;
        ImmutableArray<SpecializedFieldDefinitionSymbol> FFields;

        public abstract bool IsGeneric { get; }

        public abstract ImmutableArray<ITypeSymbol> Arguments { get; }

        public abstract ImmutableArray<ITypeParameterSymbol> Parameters { get; }

        public abstract IConcreteTypeSymbol ContainingType { get; }

        internal ConcreteTypeInstanceSymbol(IConcreteTypeSymbol definition) : base(definition)
        {
            Definition = definition;
        }

        /// <summary>
        /// Parameter-to-argument map used by every member of this instance when it substitutes
        /// types.
        /// </summary>
        public IReadOnlyDictionary<ITypeSymbol, ITypeSymbol> TypeMap
        {
            get
            {
                IReadOnlyDictionary<ITypeSymbol, ITypeSymbol> Compute()
                {
                    // Outer mappings are copied first, then this type's own pairs are added. For
                    // example, an instance of Dictionary with arguments [string, double] yields
                    // K→string and V→double, and a nested type specialized inside it starts from
                    // those two entries.
                    var map = new Dictionary<ITypeSymbol, ITypeSymbol>();
                    // Collect type mappings of enclosing class
                    if (this.ContainingType is ConcreteTypeInstanceSymbol instance)
                        foreach (var kv in instance.TypeMap)
                            map.Add(kv.Key, kv.Value);
                    // Some qualifiers might not specify generics for inner classes (e.g. when specifying Dictionary instead of Dictionary<string, double>.ReferenceHolder)
                    var parameters = Definition.Parameters;
                    // When the qualifier leaves out arguments, the lengths differ and no own pairs
                    // are added. Those parameters then stay unmapped and survive substitution
                    // unchanged.
                    if (parameters.Length == Arguments.Length)
                    {
                        for (int i = 0; i < parameters.Length; i++)
                        {
                            var typeParameter = parameters[i];
                            map.Add((ITypeSymbol)typeParameter, Arguments[i]);
                        }
                    }
                    return map;
                }
                // The result is computed once and then served from FTypeMappings.
                return FTypeMappings ?? InterlockedHelper.Init(ref FTypeMappings, Compute());
            }
        }

        /// <summary>
        /// Operations are taken from the fully unspecialized definition and specialized against
        /// this instance (see GetOperationDefinitions).
        /// </summary>
        public ImmutableArray<IOperationDefinitionSymbol> OperationDefinitions => FOperationDefinitions.IsDefault ? 
            InterlockedHelper.Init(ref FOperationDefinitions, GetOperationDefinitions()) : 
            FOperationDefinitions;

        public ImmutableArray<SpecializedFieldDefinitionSymbol> Fields
        {
            get
            {
                if (FFields.IsDefault)
                    return InterlockedHelper.Init(ref FFields, Definition.Fields.Select(f => f.Specialize(this)));
                return FFields;
            }
        }

        public ImmutableArray<IConcreteTypeSymbol> NestedTypes
        {
            get
            {
                if (FNestedTypes.IsDefault)
                {
                    return InterlockedHelper.Init(ref FNestedTypes, 
                        Definition.NestedTypes.Select(t => {
                            // A nested type that is not bound to its container needs no outer
                            // arguments, so it is returned as is. Bound ones are specialized with
                            // this instance as their container.
                            if (!t.IsBoundToType)
                                return t;
                            return t.Specialize(this);
                        }));
                }
                return FNestedTypes;
            }
        }

        public bool IsAbstract => Definition.IsAbstract;

        public bool IsAllowedInTypeConstraint => Definition.IsAllowedInTypeConstraint;

        public bool IsSealed => Definition.IsSealed;

        public bool IsRefLikeType => Definition.IsRefLikeType;

        public bool IsBoundToType => Definition.IsBoundToType;

        public bool IsInterface => Definition.IsInterface;

        public bool IsValueType => Definition.IsValueType;

        public bool IsNested => Definition.IsNested;

        public bool IsStatic => Definition.IsStatic;

        public bool IsTuple => Definition.IsTuple;

        public uint Rank => Definition.Rank;

        public bool TypeParametersAreExplicitIfAny => Definition.TypeParametersAreExplicitIfAny;

        public bool ImplementsMonadicValueInterfaceDirectly => Definition.ImplementsMonadicValueInterfaceDirectly;

        /// <summary>
        /// An instance also counts as unused when any of its type arguments is unused.
        /// </summary>
        public override bool IsUnused => base.IsUnused || Arguments.Any(a => a.IsUnused);

        public IConcreteTypeSymbol Definition { get; }

        public bool IsImmutableDefinition => Definition.IsImmutableDefinition;

        /// <summary>
        /// Supertypes are the definition's supertypes with this TypeMap applied. For example, a
        /// base IList&lt;T&gt; with T→int becomes IList&lt;int&gt;. The Cast throws if a clone is
        /// not an IConcreteTypeSymbol.
        /// </summary>
        public override ImmutableArray<IConcreteTypeSymbol> DirectSuperTypes => FDirectSuperTypes.IsDefault ?
            InterlockedHelper.Init(ref FDirectSuperTypes, Definition.DirectSuperTypes.Select(superType => superType.CreateCloneBySubstitution(TypeMap)).Cast<IConcreteTypeSymbol>()) :
            FDirectSuperTypes;

        /// <summary>
        /// True when every definition parameter has an argument. A SpecializedNestedTypeSymbol has
        /// no own arguments, so this holds for it only when its definition has no parameters.
        /// </summary>
        public bool IsTypeInstance => Definition.Parameters.Length == Arguments.Length;

        public IMonadicTypeFilter MonadicTypeFilter => Definition.MonadicTypeFilter;

        IConcreteTypeSymbol IConcreteTypeSymbol.ContainingType => ContainingType;

        ImmutableArray<IFieldDefinitionSymbol> IConcreteTypeSymbol.Fields => ImmutableArray<IFieldDefinitionSymbol>.CastUp(Fields);

        ImmutableArray<ITypeSymbol> IConcreteTypeSymbol.Arguments => Arguments;

        /// <summary>
        /// Type instances never carry node parameters.
        /// </summary>
        ImmutableArray<INodeDefinitionSymbol> IConcreteTypeSymbol.NodeParameters => ImmutableArray<INodeDefinitionSymbol>.Empty;

        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit(this);

        /// <summary>
        /// Starting from UninstantiateAndUnspecialize means the operations always come from the
        /// root definition, even when Definition is itself an instance. Each one is then
        /// specialized against this.
        /// </summary>
        IEnumerable<IOperationDefinitionSymbol> GetOperationDefinitions()
        {
            foreach (IOperationDefinitionSymbol operation in Definition.UninstantiateAndUnspecialize().OperationDefinitions)
                yield return operation.Specialize(this);
        }

        /// <summary>
        /// Maps an operation onto this instance. A member bound to Definition is looked up
        /// directly; any other operation is matched through its first output type. Returns null for
        /// null input or when no consistent mapping exists.
        /// </summary>
        internal IOperationDefinitionSymbol Instantiate(IOperationDefinitionSymbol operation)
        {
            if (operation == null)
                return null;

            // First throws when no specialized operation traces back to the given one.
            if (operation.IsBoundToType && object.Equals(operation.ContainingType, Definition))
                return OperationDefinitions.First(o => object.Equals(o.UninstantiateAndUnspecialize(), operation));

            // Find equivalent type from root type
            IConcreteTypeSymbol FindEquivalentType(IConcreteTypeSymbol type, IConcreteTypeSymbol typeToLookFor)
            {
                if (object.Equals(type.UninstantiateAndUnspecialize(), typeToLookFor.UninstantiateAndUnspecialize()))
                    return type;

                foreach (var superType in type.DirectSuperTypes)
                {
                    var hit = FindEquivalentType(superType, typeToLookFor);
                    if (hit != null)
                        return hit;
                }

                return null;
            }

            // Pairs the arguments of a with those of r by position, then repeats for the
            // containing types while a is bound to its type. This assumes r has at least as many
            // arguments as a at each level.
            void CollectConsolidatedArguments(IConcreteTypeSymbol a, IConcreteTypeSymbol r, Dictionary<ITypeSymbol, ITypeSymbol> typeMap)
            {
                if (a == null || r == null)
                    return;

                for (int i = 0; i < a.Arguments.Length; i++)
                    typeMap[a.Arguments[i]] = r.Arguments[i];

                if (a.IsBoundToType)
                    CollectConsolidatedArguments(a.ContainingType, r.ContainingType, typeMap);
            }

            // Only operations whose first output is a concrete type can be matched. Anything else,
            // including an operation with no outputs, ends in null.
            if (operation.Outputs.FirstOrDefault()?.Type is IConcreteTypeSymbol op)
            {
                // Find equivalent of output type
                var instanceType = FindEquivalentType(op, this);
                if (instanceType is null)
                    return null;

                // Establish mapping from type parameters of equivalent type back to this type
                using var pooledTypeMap = Pooled.GetDictionary<ITypeSymbol, ITypeSymbol>();
                var typeMap = pooledTypeMap.Value;
                CollectConsolidatedArguments(instanceType, this, typeMap);

                // Take the type arguments from the result type
                using var pooledTypeArgs = Pooled.GetList<ITypeSymbol>();
                var typeArgs = pooledTypeArgs.Value;
                // Every type parameter of the operation must be resolvable from the output type.
                // If even one is missing, the whole match fails with null.
                foreach (var p in operation.TypeParameters)
                {
                    if (typeMap.TryGetValue(p, out var arg))
                        typeArgs.Add(arg);
                    else
                        return null;
                }

                // Instantiate
                var instantiated = operation.IsGeneric ? operation.Instantiate(typeArgs) as IOperationDefinitionSymbol : operation;
                // The instantiated operation is accepted only if its output can be assigned to
                // this instance; otherwise the method falls through to null.
                if (instantiated.Outputs[0].Type.IsAssignableTo(this))
                    return instantiated;
            }

            return null;
        }
    }

    /// <summary>
    /// All definition parameters are bound by Arguments, so the instance reports no parameters of
    /// its own and is not generic. Its container is the definition's container, unspecialized.
    /// </summary>
    public sealed class GenericTypeInstanceSymbol : ConcreteTypeInstanceSymbol
    {
        internal GenericTypeInstanceSymbol(IConcreteTypeSymbol definition, ImmutableArray<ITypeSymbol> arguments) : base(definition)
        {
            Arguments = arguments;
        }

        public override ImmutableArray<ITypeSymbol> Arguments { get; }

        public override ImmutableArray<ITypeParameterSymbol> Parameters => ImmutableArray<ITypeParameterSymbol>.Empty;

        public override bool IsGeneric => false;

        public override IConcreteTypeSymbol ContainingType => Definition.ContainingType;

        /// <summary>
        /// The hash mixes OriginalSymbol with the first argument only. Instances that differ only
        /// in later arguments share a hash, while Equals still tells them apart by comparing the
        /// whole sequence.
        /// </summary>
        public override int GetHashCode() => OriginalSymbol.GetHashCode() ^ Arguments[0].GetHashCode();

        /// <summary>
        /// Any ITypeSymbol that is not a GenericTypeInstanceSymbol compares unequal.
        /// </summary>
        public override bool Equals(ITypeSymbol other) => Equals(other as GenericTypeInstanceSymbol);

        public bool Equals(GenericTypeInstanceSymbol other)
        {
            if (other == null)
                return false;

            if (!OriginalSymbol.Equals(other.OriginalSymbol))
                return false;

            if (!Arguments.SequenceEqual(other.Arguments))
                return false;

            return true;
        }
    }
    
    /// <summary>
    /// A nested type viewed through a specialized containing instance. It has no arguments of its
    /// own, so its TypeMap comes from the container.
    /// </summary>
    public sealed class SpecializedNestedTypeSymbol : ConcreteTypeInstanceSymbol
    {
        internal SpecializedNestedTypeSymbol(ConcreteTypeInstanceSymbol containingTypeInstance, IConcreteTypeSymbol nestedType) : base(nestedType)
        {
            ContainingType = containingTypeInstance;
        }

        public override ImmutableArray<ITypeSymbol> Arguments => ImmutableArray<ITypeSymbol>.Empty;

        public override ImmutableArray<ITypeParameterSymbol> Parameters => Definition.Parameters;

        public override bool IsGeneric => Definition.IsGeneric;

        /// <summary>
        /// A nested type inside an unused container is unused too.
        /// </summary>
        public override bool IsUnused => ContainingType.IsUnused || base.IsUnused;

        public override IConcreteTypeSymbol ContainingType { get; }

        /// <summary>
        /// Identity is the nested definition plus the container instance. The same nested type
        /// inside Foo&lt;int&gt; and inside Foo&lt;string&gt; is therefore two different symbols.
        /// </summary>
        public override int GetHashCode() => OriginalSymbol.GetHashCode() ^ ContainingType.GetHashCode();

        public override bool Equals(ITypeSymbol other) => Equals(other as SpecializedNestedTypeSymbol);

        public bool Equals(SpecializedNestedTypeSymbol other)
        {
            if (other == null)
                return false;

            if (!OriginalSymbol.Equals(other.OriginalSymbol))
                return false;

            if (!ContainingType.Equals(other.ContainingType))
                return false;

            return true;
        }
    }

    /// <summary>
    /// A field of a type instance. It keeps the unspecialized field and derives its type through
    /// the container's TypeMap.
    /// </summary>
    public sealed class SpecializedFieldDefinitionSymbol : NamedInstanceSymbol, IFieldDefinitionSymbol
    {
        ITypeSymbol FType;

        public SpecializedFieldDefinitionSymbol(ConcreteTypeInstanceSymbol containingType, IFieldDefinitionSymbol unspecialized) : base(unspecialized)
        {
            ContainingType = containingType;
            UnspecializedVersion = unspecialized;
        }

        public IReadOnlyDictionary<ITypeSymbol, ITypeSymbol> TypeMap => ContainingType.TypeMap;

        public IFieldDefinitionSymbol UnspecializedVersion { get; }

        public bool IsStatic => UnspecializedVersion.IsStatic;

        public bool IsSpecialized => true;

        /// <summary>
        /// Specialized fields never report a compile-time constant, whatever the unspecialized
        /// field declares.
        /// </summary>
        public bool IsCompileTimeConstant => false;

        public object CompileTimeValue => null;

        public object DefaultValue { get; internal set; }

        public ConcreteTypeInstanceSymbol ContainingType { get; }

        public override ISymbol Parent => ContainingType;

        /// <summary>
        /// The substituted type is cached on first read. For example, a field of type T inside an
        /// instance with T→float reports float.
        /// </summary>
        public ITypeSymbol Type => FType is null ?
            FType = UnspecializedVersion.Type.CreateCloneBySubstitution(TypeMap) :
            FType;

        IConcreteTypeSymbol IFieldDefinitionSymbol.ContainingType => ContainingType;

        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit(this);

        public override int GetHashCode() => OriginalSymbol.GetHashCode() ^ ContainingType.GetHashCode();

        /// <summary>
        /// Equal when the original field matches and the containing instances are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
                return true;

            return Equals(obj as SpecializedFieldDefinitionSymbol);
        }

        public bool Equals(SpecializedFieldDefinitionSymbol other) => 
            other != null 
            && OriginalSymbol.Equals(other.OriginalSymbol)
            && ContainingType.Equals(other.ContainingType);
    }

    /// <summary>
    /// A node definition bound to a type, restated for one type instance. Its pins and node
    /// parameters are built lazily by substituting that instance's TypeMap.
    /// </summary>
    public class SpecializedNodeDefinitionSymbol : DefinitionInstanceSymbol, INodeDefinitionSymbol
    {
        ImmutableArray<IPinDefinitionSymbol> FInputs;
        ImmutableArray<IPinDefinitionSymbol> FOutputs;

        public SpecializedNodeDefinitionSymbol(ConcreteTypeInstanceSymbol containingType, INodeDefinitionSymbol unspecialized) : base(unspecialized)
        {
            // The input must be an unspecialized member bound to a type; otherwise
            // ArgumentException is thrown, so specializations never stack.
            if (unspecialized.IsSpecialized())
                throw new ArgumentException("Already specialized!", nameof(unspecialized));
            if (!unspecialized.IsBoundToType)
                throw new ArgumentException("Not bound to type!", nameof(unspecialized));

            ContainingType = containingType;
            UnspecializedVersion = unspecialized;
        }

        public ConcreteTypeInstanceSymbol ContainingType { get; }

        public INodeDefinitionSymbol UnspecializedVersion { get; }

        public ImmutableArray<ElementKind> ApplicationKinds => UnspecializedVersion.ApplicationKinds;

        public sealed override ISymbol Parent => ContainingType;

        public IReadOnlyDictionary<ITypeSymbol, ITypeSymbol> TypeMap => ContainingType.TypeMap;

        public MemberType MemberType => UnspecializedVersion.MemberType;

        public bool IsAtomic => UnspecializedVersion.IsAtomic;

        public bool IsBoundToType => true;

        public bool PinsAreReady => UnspecializedVersion.PinsAreReady;

        public bool ShowCategory => UnspecializedVersion.ShowCategory;

        public ImmutableArray<ITypeParameterSymbol> TypeParameters => UnspecializedVersion.TypeParameters;

        public IRegionDefinitionSymbol Region => UnspecializedVersion.Region;

        internal ImmutableArray<INodeDefinitionSymbol> FNodeParameters;
        /// <summary>
        /// Node parameters are cloned with the container's TypeMap applied and cached on first
        /// read.
        /// </summary>
        public ImmutableArray<INodeDefinitionSymbol> NodeParameters => FNodeParameters.IsDefault ?
            InterlockedHelper.Init(ref FNodeParameters, 
                UnspecializedVersion.NodeParameters
                    .Select(p => p.CreateCloneBySubstitution(TypeMap))
            ) : 
            FNodeParameters;

        public bool IsGeneric => UnspecializedVersion.IsGeneric;

        public bool IsAdaptiveLeave => UnspecializedVersion.IsAdaptiveLeave;

        public ImmutableArray<IPinDefinitionSymbol> Inputs => FInputs.IsDefault ? InterlockedHelper.Init(ref FInputs, CreateInputs()) : FInputs;

        public ImmutableArray<IPinDefinitionSymbol> Outputs => FOutputs.IsDefault ? InterlockedHelper.Init(ref FOutputs, CreateOutputs()) : FOutputs;

        public override bool IsUnused => base.IsUnused || ContainingType.IsUnused;

        IConcreteTypeSymbol INodeDefinitionSymbol.ContainingType => ContainingType;

        /// <summary>
        /// Specialization binds type-level parameters only, so no node-level type arguments are
        /// reported here.
        /// </summary>
        ImmutableArray<ITypeSymbol> INodeDefinitionSymbol.TypeArguments => ImmutableArray<ITypeSymbol>.Empty;

        public Func<bool> OpenEditorAction => UnspecializedVersion.OpenEditorAction;

        /// <summary>
        /// Identity is the original node plus the containing instance, the same scheme as the
        /// nested type and field symbols.
        /// </summary>
        public override int GetHashCode() => OriginalSymbol.GetHashCode() ^ ContainingType.GetHashCode();

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
                return true;

            return Equals(obj as SpecializedNodeDefinitionSymbol);
        }

        public bool Equals(SpecializedNodeDefinitionSymbol other) => 
            other != null 
            && OriginalSymbol.Equals(other.OriginalSymbol)
            && ContainingType.Equals(other.ContainingType);

        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit(this);

        /// <summary>
        /// Builds one PinDefinitionInstanceSymbol per unspecialized input, in the same order, and
        /// gives each pin its substituted type. For example, a pin typed T becomes float under
        /// T→float.
        /// </summary>
        ImmutableArray<IPinDefinitionSymbol> CreateInputs()
        {
            var builder = Pooled.GetArrayBuilder<IPinDefinitionSymbol>();
            foreach (var unspecializedPin in UnspecializedVersion.Inputs)
                builder.Value.Add(new PinDefinitionInstanceSymbol(
                    this,
                    unspecializedPin,
                    unspecializedPin.Type.CreateCloneBySubstitution(TypeMap)
                ));
            // ToImmutableAndFree returns the pooled builder after copying its contents out.
            return builder.ToImmutableAndFree();
        }

        /// <summary>
        /// Same construction as CreateInputs, applied to the outputs.
        /// </summary>
        ImmutableArray<IPinDefinitionSymbol> CreateOutputs()
        {
            var builder = Pooled.GetArrayBuilder<IPinDefinitionSymbol>();
            foreach (var unspecializedPin in UnspecializedVersion.Outputs)
                builder.Value.Add(new PinDefinitionInstanceSymbol(
                    this,
                    unspecializedPin,
                    unspecializedPin.Type.CreateCloneBySubstitution(TypeMap)
                ));
            return builder.ToImmutableAndFree();
        }
    }

    /// <summary>
    /// Adds the operation-specific flags to a specialized node. Each of those flags is read from
    /// the unspecialized operation.
    /// </summary>
    public sealed class SpecializedOperationDefinitionSymbol : SpecializedNodeDefinitionSymbol, IOperationDefinitionSymbol
    {
        public SpecializedOperationDefinitionSymbol(ConcreteTypeInstanceSymbol containingType, IOperationDefinitionSymbol unspecialized) : base(containingType, unspecialized)
        {
        }

        /// <summary>
        /// The base constructor received an IOperationDefinitionSymbol, so this cast recovers that
        /// type.
        /// </summary>
        public new IOperationDefinitionSymbol UnspecializedVersion => base.UnspecializedVersion as IOperationDefinitionSymbol;

        public bool IsOverride => UnspecializedVersion.IsOverride;

        /// <summary>
        /// A dummy ImplementationOf passes through unchanged. Otherwise it searches the specialized
        /// operations of the container's interfaces for the one built from the same unspecialized
        /// operation, and returns null if there is none.
        /// </summary>
        public IOperationDefinitionSymbol ImplementationOf
        {
            get
            {
                var unspecializedImplOf = UnspecializedVersion.ImplementationOf;
                if (unspecializedImplOf.IsDummy())
                    return unspecializedImplOf;
                return ContainingType.Interfaces.SelectMany(i => i.OperationDefinitions.OfType<SpecializedOperationDefinitionSymbol>()).FirstOrDefault(o => o.UnspecializedVersion == unspecializedImplOf);
            }
        }

        public bool IsAbstract => UnspecializedVersion.IsAbstract;

        public bool IsDefaultFragment => UnspecializedVersion.IsDefaultFragment;

        public bool IsStatic => UnspecializedVersion.IsStatic;

        public bool IsTracingEnabled => UnspecializedVersion.IsTracingEnabled;

        public bool IsVirtual => UnspecializedVersion.IsVirtual;

        public bool NeverInline => UnspecializedVersion.NeverInline;

        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit(this);

        public IPatchSymbol GetPatch(PreCompilation compilation)
        {
            throw new NotImplementedException();
        }
    }
}
