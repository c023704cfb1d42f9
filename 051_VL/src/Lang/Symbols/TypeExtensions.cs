/*
 * Extension methods that classify VL type symbols and CLR types, and that carry out the type-level
 * work the symbol layer relies on. Kind checks mostly test bits of ElementKind. Identity checks
 * compare against the singleton IPlatformTypes.Instance or against an uninstantiated definition.
 * Generic handling forms a chain: CreateMappings makes fresh type parameters and rewrites their
 * constraints, CreateCloneBySubstitution rebuilds instances and specialized nested types from such
 * a map, and Clone, SpecializeAndInstantiateIfNeccessary and CanConnectToSink build on those two.
 * Openness, assignability, deep immutability, constraint gathering and recursion checks walk type
 * arguments, containing types, supertypes or patch contents recursively; the ones that keep a
 * visited set stop when they meet a type again.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Caching;
using Microsoft.CodeAnalysis.Shared.Extensions;
using VL.Core;
using VL.Core.Utils;
using VL.Lang;
using VL.Model;
using System.Collections.Immutable;
using VL.Lang.Platforms.Roslyn;

namespace VL.Lang.Symbols
{
    public static class TypeExtensions
    {
        /// <summary>
        /// The TypeCode range SByte..UInt64 covers the eight signed and unsigned integer types and
        /// excludes Char. Enums are rejected first because Type.GetTypeCode reports an enum by its
        /// underlying integer code, so an int-backed enum would otherwise count.
        /// </summary>
        public static bool IsInteger(this Type type) => !type.IsEnum && Type.GetTypeCode(type) >= TypeCode.SByte && Type.GetTypeCode(type) <= TypeCode.UInt64;
        /// <summary>
        /// Single, Double and Decimal are the three codes in this range.
        /// </summary>
        public static bool IsReal(this Type type) => Type.GetTypeCode(type) >= TypeCode.Single && Type.GetTypeCode(type) <= TypeCode.Decimal;

        /// <summary>
        /// A cheap filter run before the VL symbol lookup. Types with their own TypeCode
        /// (primitives, string, DateTime, enums) are dropped, and so are generic types and classes.
        /// Only non-generic, non-class types such as structs reach ToVlType.
        /// </summary>
        static bool MightBeVector(Type type) => Type.GetTypeCode(type) == TypeCode.Object
            && !type.IsGenericType
            && !type.IsClass;

        /// <summary>
        /// The VL symbol decides whether the type is a vector. A type with no concrete VL
        /// counterpart yields false.
        /// </summary>
        public static bool IsVector(this Type type) => MightBeVector(type)
            && type.ToVlType() is IConcreteTypeSymbol vlType
            && vlType.IsVector();
        /// <summary>
        /// Both conditions must hold: VL must classify the type as a vector, and it must be one of
        /// the three Stride integer vector structs.
        /// </summary>
        public static bool IsIntVector(this Type type) => type.IsVector() && (type == typeof(Stride.Core.Mathematics.Int2) || type == typeof(Stride.Core.Mathematics.Int3) || type == typeof(Stride.Core.Mathematics.Int4));
        public static bool IsFloatVector(this Type type) => type.IsVector() && (type == typeof(Stride.Core.Mathematics.Vector2) || type == typeof(Stride.Core.Mathematics.Vector3) || type == typeof(Stride.Core.Mathematics.Vector4));

        /// <summary>
        /// A reference comparison with the platform singleton. A type that only derives from Object
        /// does not match.
        /// </summary>
        public static bool IsObject(this ITypeSymbol t) => t == VL.Lang.Symbols.IPlatformTypes.Instance.Object;
        public static bool IsDisposable(this ITypeSymbol t) => t == VL.Lang.Symbols.IPlatformTypes.Instance.Disposable;

        /// <summary>
        /// These checks compare Kind for exact equality, so a kind that carries extra bits besides
        /// the tested value fails. The mask-based checks further down (IsColor, IsVector,
        /// IsNumeric) accept extra bits.
        /// </summary>
        public static bool IsBoolean(this ITypeSymbol t) => t.Kind == ElementKind.BooleanType;
        /// <summary>
        /// Exact equality with the bare integer flag. IsNumeric below tests the same flag as a mask
        /// instead.
        /// </summary>
        public static bool IsInteger(this ITypeSymbol t) => t.Kind == ElementKind.IntegerTypeFlag;
        public static bool IsReal(this ITypeSymbol t) => t.Kind == ElementKind.RealTypeFlag;
        public static bool IsString(this ITypeSymbol t) => t.Kind == ElementKind.StringType;
        public static bool IsVector2(this ITypeSymbol t) => t.Kind == ElementKind.Vector2Type;
        public static bool IsVector3(this ITypeSymbol t) => t.Kind == ElementKind.Vector3Type;
        public static bool IsVector4(this ITypeSymbol t) => t.Kind == ElementKind.Vector4Type;
        public static bool IsColorRGBA(this ITypeSymbol t) => t.Kind == ElementKind.ColorRGBAType;
        public static bool IsChar(this ITypeSymbol t) => t.Kind == ElementKind.CharType;

        /// <summary>
        /// True when every bit of ColorTypeFlag is present in Kind, whatever other bits are set.
        /// </summary>
        public static bool IsColor(this ITypeSymbol t) => (t.Kind & ElementKind.ColorTypeFlag) == ElementKind.ColorTypeFlag;
        public static bool IsVector(this ITypeSymbol t) => (t.Kind & ElementKind.VectorTypeFlag) == ElementKind.VectorTypeFlag;

        public static bool IsEnum(this ITypeSymbol type) => (type.Kind & ElementKind.EnumType) == ElementKind.EnumType;

        /// <summary>
        /// Goes through assignability rather than identity, so any type assignable to the platform
        /// DynamicEnum counts.
        /// </summary>
        public static bool IsDynamicEnum(this ITypeSymbol type) => type.IsAssignableTo(VL.Lang.Symbols.IPlatformTypes.Instance.DynamicEnum);

        public static bool IsArray(this ITypeSymbol type) => (type.Kind & ElementKind.ArrayType) == ElementKind.ArrayType;

        /// <summary>
        /// Uninstantiate removes the type arguments, so Spread&lt;Int32&gt; and
        /// Spread&lt;String&gt; both compare equal to the generic Spread definition.
        /// </summary>
        public static bool IsSpread(this ITypeSymbol type) =>
            type.Uninstantiate() == VL.Lang.Symbols.IPlatformTypes.Instance.Spread;

        public static bool IsImmutableArray(this ITypeSymbol type) =>
            type.Uninstantiate() == VL.Lang.Symbols.IPlatformTypes.Instance.ImmutableArray;

        public static bool IsImmutableDictionary(this ITypeSymbol type) =>
            type.Uninstantiate() == VL.Lang.Symbols.IPlatformTypes.Instance.ImmutableDictionary;

        /// <summary>
        /// True if either the integer or the real flag bits are fully present in Kind.
        /// </summary>
        public static bool IsNumeric(this ITypeSymbol type) => (type.Kind & ElementKind.IntegerTypeFlag) == ElementKind.IntegerTypeFlag ||
            (type.Kind & ElementKind.RealTypeFlag) == ElementKind.RealTypeFlag;

        public static bool IsInterface(this ITypeSymbol type) => (type.Kind & ElementKind.InterfaceTypeFlag) == ElementKind.InterfaceTypeFlag;

        public static bool IsDelegate(this ITypeSymbol type) => (type.Kind & ElementKind.FuncType) == ElementKind.FuncType;

        /// <summary>
        /// Matches by the name "ICustomRegion" within the VL category, not by symbol identity. Any
        /// non-concrete symbol is false.
        /// </summary>
        public static bool IsCustomRegion(this ITypeSymbol type) => type is IConcreteTypeSymbol concreteType
            && concreteType.Name.NamePart == "ICustomRegion" && concreteType.ParentCategory?.Category == Category.VL;

        public static bool IsOptional(this ITypeSymbol type) => type.SpecialType == SpecialType.Optional;

        public static bool IsNullable(this ITypeSymbol type) => type.SpecialType == SpecialType.Nullable;

        internal static bool IsOptionalOrNullable(this ITypeSymbol type) => type.IsOptional() || type.IsNullable();

        /// <summary>
        /// Only instantiated types with exactly one argument qualify. Generic definitions and types
        /// with two or more arguments are false even when their definition implements the monadic
        /// interface.
        /// </summary>
        internal static bool IsMonadicValue(this IConcreteTypeSymbol type)
        {
            if (!type.IsTypeInstance || type.Arguments.Length != 1)
                return false;
            return type.ImplementsMonadicValueInterfaceDirectly;
        }

        /// <summary>
        /// A missing MonadicTypeFilter means the monadic type accepts every inner type. Otherwise
        /// the filter is asked about typeToLift.
        /// </summary>
        internal static bool IsMonadicValueAndAccepts(this IConcreteTypeSymbol type, IConcreteTypeSymbol typeToLift)
        {
            if (!type.IsMonadicValue())
                return false;

            if (type.MonadicTypeFilter is null)
                return true;

            return type.MonadicTypeFilter.Accepts(typeToLift);
        }

        /// <summary>
        /// Converts the symbol into a VL.Core.TypeDescriptor so that a runtime filter can judge it.
        /// The descriptor holds the name, the full category name, the immutability, value-type and
        /// unmanaged flags, and the compile-time CLR type resolved by the provider. The cast
        /// requires the symbol source's provider to be a SymbolSourceProvider; any other provider
        /// throws InvalidCastException.
        /// </summary>
        internal static bool Accepts(this VL.Core.IMonadicTypeFilter filter, IConcreteTypeSymbol typeToLift)
        {
            var provider = (SymbolSourceProvider)typeToLift.SymbolSource.SymbolSourceProvider;

            var td = new VL.Core.TypeDescriptor(
                name: typeToLift.Name,
                category: typeToLift.ParentCategory.Category.FullName,
                isImmutable: typeToLift.IsImmutableDefinition,
                isValueType: typeToLift.IsValueType,
                isUnmanagedType: typeToLift.IsUnmanagedType,
                provider.GetCompileTimeConstantClrType(typeToLift));

            return filter.Accepts(td);
        }

        /// <summary>
        /// Unlike IsMonadicValueAndAccepts, the inner type tested here is the T of the
        /// IMonadicValue&lt;T&gt; interface the type implements. If that interface is absent the
        /// result is false. If T is not concrete, for example a type parameter, it is accepted
        /// without asking the filter.
        /// </summary>
        internal static bool IsMonadicValueAndAcceptsInnerType(this IConcreteTypeSymbol type)
        {
            if (!type.IsMonadicValue())
                return false;

            if (type.MonadicTypeFilter is null)
                return true;

            var monadicValueType = type.GetMonadicValueType();
            if (monadicValueType is null)
                return false;

            return (monadicValueType is not IConcreteTypeSymbol st) || type.IsMonadicValueAndAccepts(st);
        }

        /// <summary>
        /// Scans the type's Interfaces list and returns the argument of the first
        /// IMonadicValue&lt;T&gt; instance found. Interfaces reachable only through other
        /// interfaces are not searched, and null means no such interface was found.
        /// </summary>
        internal static ITypeSymbol? GetMonadicValueType(this IConcreteTypeSymbol type)
        {
            var iMonadicValueTType = VL.Lang.Symbols.IPlatformTypes.Instance.IMonadicValueOfT;

            foreach (var implementedInterface in type.Interfaces)
            {
                if (implementedInterface.IsTypeInstance && implementedInterface.Definition == iMonadicValueTType)
                {
                    return implementedInterface.Arguments[0];
                }
            }

            return null;
        }

        /// <summary>
        /// Indicates whether this type is the VL system type.
        /// </summary>
        public static bool IsSystemType(this ITypeSymbol type)
        {
            // Compares OriginalName and OriginalCategory rather than Name and ParentCategory, so a
            // type named Type in the System category matches.
            return type is IConcreteTypeSymbol concreteType
                && concreteType.OriginalName.NamePart == "Type" && concreteType.OriginalCategory.Category.Name == "System";
        }

        /// <summary>
        /// Indicates whether this is an optional or nullable type and provides the type argument.
        /// </summary>
        public static bool IsMonadicType(this ITypeSymbol type, [NotNullWhen(true)] out ITypeSymbol? typeArgument)
        {
            // Returns the type's own first argument, not the IMonadicValue<T> argument that
            // GetMonadicValueType finds. For monadic values, IsMonadicValue guarantees exactly one
            // argument. The optional and nullable cases assume their first argument exists.
            if (type is IConcreteTypeSymbol cts && (cts.IsOptionalOrNullable() || cts.IsMonadicValue()))
            {
                typeArgument = cts.Arguments[0];
                return true;
            }
            typeArgument = null;
            return false;
        }

        /// <summary>
        /// Returns <c>true</c> for simple types as well as optional<>/nullable<> and monadic value types like behaviors. In functional semantics only (e.g. no behavior) types are returned.
        /// </summary>
        public static bool TryGetTypeForValueConsumption(this ITypeSymbol type, [NotNullWhen(true)] out IConcreteTypeSymbol? valueType)
        {
            // Traces: Optional<Float32> gives Float32. Spread<Int32> is not monadic, so it gives
            // Spread<Int32> itself. Optional<T> has a non-concrete argument and also gives itself.
            // A monadic value whose filter rejects its argument gives the monadic type. Only
            // non-concrete types such as type parameters return false.
            if (type is IConcreteTypeSymbol concreteType)
            {
                if (concreteType.Arguments.ElementAtOrDefault(0) is IConcreteTypeSymbol valueTypeArgument)
                    if (concreteType.IsOptionalOrNullable() || concreteType.IsMonadicValueAndAccepts(valueTypeArgument))
                    {
                        valueType = valueTypeArgument;
                        return true;
                    }
                valueType = concreteType;
                return true;
            }
            else
            {
                valueType = null;
                return false;
            }
        }

        // This is returning true for enum and dynamic enums
        public static bool IsPrimitive(this ITypeSymbol type) => (type.Kind & ElementKind.PrimitiveTypeFlag) == ElementKind.PrimitiveTypeFlag;

        /// <summary>
        /// Type parameters are never value types here, whatever their constraints say.
        /// </summary>
        public static bool IsValueType(this ITypeSymbol type) => type is IConcreteTypeSymbol c && c.IsValueType;

        /// <summary>
        /// True for generic definitions and for nested types bound to a parameterized containing
        /// type. Instances such as Spread&lt;T&gt; are not parameterized even when their arguments
        /// are open; IsOpen covers that case.
        /// </summary>
        public static bool IsParameterized(this ITypeSymbol type)
        {
            if (type is IConcreteTypeSymbol cts)
            {
                if (cts.IsGeneric)
                    return true;

                if (cts.IsBoundToType && cts.ContainingType is IConcreteTypeSymbol ct)
                    if (ct.IsParameterized())
                        return true;
            }

            return false;
        }

        /// <summary>
        /// Type parameters are open. Non-concrete symbols that are not type parameters count as
        /// closed.
        /// </summary>
        public static bool IsOpen(this ITypeSymbol type)
        {
            if (type is IConcreteTypeSymbol concreteType)
                return concreteType.IsOpen();
            return type is ITypeParameterSymbol;
        }

        /// <summary>
        /// Open means the type still depends on a type parameter somewhere. Examples: a generic
        /// definition, a nested type inside an open containing type, or an instance with an open
        /// argument. Spread&lt;T&gt; is open and Spread&lt;Int32&gt; is closed.
        /// </summary>
        public static bool IsOpen(this IConcreteTypeSymbol concreteType)
        {
            if (concreteType.IsGeneric)
                return true;

            if (concreteType.IsBoundToType && concreteType.ContainingType is IConcreteTypeSymbol ct)
                if (ct.IsOpen())
                    return true;

            return concreteType.Arguments.Any(a => a.IsOpen());
        }

        public static bool IsClosed(this ITypeSymbol type) => !type.IsOpen();
        public static bool IsClosed(this IConcreteTypeSymbol type) => !type.IsOpen();

        /// <summary>
        /// A node definition is closed only when three things hold: it is not generic itself, every
        /// type argument is closed, and it is either unbound or its containing type is closed.
        /// </summary>
        public static bool IsClosed(this INodeDefinitionSymbol node)
        {
            if (!node.IsGeneric && node.TypeArguments.All(a => a.IsClosed()) )
                if (!node.IsBoundToType || node.ContainingType.IsClosed() )
                    return true;
            return false;
        }

        public static bool IsClosed(this IFieldDefinitionSymbol field)
        {
            return field.Type.IsClosed();
        }

        /// <summary>
        /// Anything other than a node definition or a concrete type is treated as not closed.
        /// </summary>
        public static bool IsClosed(this IDefinitionSymbol definition)
        {
            return definition.TypeSwitch(
                (INodeDefinitionSymbol n) => n.IsClosed(),
                (IConcreteTypeSymbol t) => t.IsClosed(),
                (IDefinitionSymbol _) => false
            );
        }

        /// <summary>
        /// Every node parameter must pass the IClosed check on its own symbol. An empty parameter
        /// list gives true.
        /// </summary>
        public static bool AllNodeParamsAreClosed(this INodeDefinitionSymbol node)
        {
            return node.NodeParameters.All(n => n.IsClosed());
        }

        /// <summary>
        /// Type parameters and other non-concrete types count as immutable. Concrete types defer to
        /// their definition's flag.
        /// </summary>
        public static bool IsImmutable(this ITypeSymbol type)
        {
            if (type is not IConcreteTypeSymbol concreteType)
                return true;

            return concreteType.IsImmutableDefinition;
        }

        /// <summary>
        /// The order decides the result. Immutable types are never mutable. Flexible containers are
        /// mutable only when some field's type is mutable. Every other concrete type is mutable.
        /// Non-concrete types are false.
        /// </summary>
        public static bool IsMutable(this ITypeSymbol type)
        {
            if (type is IConcreteTypeSymbol concreteType)
            {
                if (concreteType.IsImmutable())
                    return false;

                if (concreteType.IsFlexible())
                    // Class containing mutables
                    return concreteType.Fields.Any(f => f.Type.IsMutable());

                return true;
            }

            return false;
        }

        /// <summary>
        /// The flag is read from the raw definition, so instances and specializations of a flexible
        /// patched type also count as flexible.
        /// </summary>
        public static bool IsFlexible(this ITypeSymbol type)
        {
            return type.UninstantiateAndUnspecialize() is PatchedConcreteTypeSymbol pcts
                && pcts.IsFlexibleContainer;
        }

        /// <summary>
        /// Starts the walk with an empty visited set that is shared across the whole field graph.
        /// </summary>
        public static bool IsDeepImmutable(this ITypeSymbol type)
        {
            return type.IsDeepImmutable(new HashSet<ITypeSymbol>());
        }

        /// <summary>
        /// Type parameters count as deep immutable. Concrete types are checked field by field.
        /// </summary>
        static bool IsDeepImmutable(this ITypeSymbol type, HashSet<ITypeSymbol> checkedTypes)
        {
            return type.TypeSwitch(
                (IConcreteTypeSymbol t) => t.IsDeepImmutable(checkedTypes),
                (ITypeParameterSymbol t) => true);
        }

        /// <summary>
        /// The type is added to checkedTypes before its fields are walked, so a cycle back to it
        /// takes the !Add branch and counts as immutable instead of recursing forever. For example,
        /// an immutable node type with a field of its own type is deep immutable exactly when its
        /// other fields are.
        /// </summary>
        static bool IsDeepImmutable(this IConcreteTypeSymbol type, HashSet<ITypeSymbol> checkedTypes)
        {
            return type.IsImmutable()
                // We are immutable at the type level
                && (!checkedTypes.Add(type) || // Already checked that one -> stop recursion
                // Let's check all fields
                type.Fields.All(f => IsDeepImmutable(f.Type, checkedTypes)));
        }

        public static bool IsPatched(this IDefinitionSymbol definition)
        {
            return definition.IsPatched;
        }

        /// <summary>
        /// An operation is a forward operation when GetForwardedOperation finds a real target for
        /// it. Non-operation definitions are false.
        /// </summary>
        public static bool IsForwardOperation(this IDefinitionSymbol definition, PreCompilation compilation)
        {
            if (definition is not IOperationDefinitionSymbol operation)
                return false;

            var forwardOperation = GetForwardedOperation(operation, compilation);

            return DummyExtensions.IsNotDummy(forwardOperation);
        }

        /// <summary>
        /// Resolves the node's definition down to its raw form. Process nodes count as patched
        /// unless their definition is a process definition whose containing type is not a patched
        /// type. Other patched nodes count as patched unless the operation merely forwards to
        /// another operation. Nodes without a node symbol, or with a non-patched definition, are
        /// false.
        /// </summary>
        public static bool HasPatchedDefinition(this VL.Model.Node node)
        {
            var definition = (node.GetSymbol() as INodeSymbol)?.NodeDefinition.UninstantiateAndUnspecialize();
            if (definition != null && definition.IsPatched())
            {
                if (node.Kind == ElementKind.ProcessNode)
                {
                    return definition is not IProcessDefinitionSymbol processDefinition || processDefinition.ContainingType is PatchedConcreteTypeSymbol;
                }
                return !definition.IsForwardOperation(node.Solution.Compilation);
            }
            return false;
        }

        /// <summary>
        /// A patched type forward resolves to its OriginalType. Any other symbol kind yields null.
        /// </summary>
        public static IConcreteTypeSymbol? GetTypeSymbol(this VL.Model.Node node)
        {
            var symbol = node.GetSymbol();

            if (symbol is IConcreteTypeSymbol cts)
                return cts;

            if (symbol is PatchedTypeForwardSymbol pfs)
                return pfs.OriginalType;

            return null;
        }

        /// <summary>
        /// Recognized by the parameter name "TState" only.
        /// </summary>
        public static bool IsStateTypeParameter(this ITypeSymbol type) => type is ITypeParameterSymbol p && p.Name == "TState";

        /// <summary>
        /// Turns a type that may still be generic into a usable instance. Predefined arguments win
        /// first. Next, a nested type's containing type is processed recursively, and the nested
        /// type is specialized to that result. Finally, generic definitions are instantiated with
        /// fresh parameters owned by responsibleSymbol. Example: a generic definition Foo&lt;T&gt;
        /// becomes Foo&lt;T'&gt;, where T' is a new parameter marked unused by default.
        /// Non-concrete types are returned unchanged.
        /// </summary>
        public static ITypeSymbol SpecializeAndInstantiateIfNeccessary(this ITypeSymbol type, ISymbol responsibleSymbol, IReadOnlyDictionary<ITypeSymbol, ITypeSymbol>? preDefinedArguments = null, bool markNewTypeParamsAsUnused = true)
        {
            // respect preDefinedArguments
            if (preDefinedArguments != null && preDefinedArguments.TryGetValue(type, out var preDefined))
                return preDefined;

            if (type is IConcreteTypeSymbol cts)
            {
                // first specialize the containing type
                if (cts.IsBoundToType)
                {
                    // Specializes only when the containing type came back as a different instance.
                    // Going through Definition, when there is one, makes the new specialization
                    // wrap the definition rather than an already specialized type.
                    if (SpecializeAndInstantiateIfNeccessary(cts.ContainingType, responsibleSymbol, preDefinedArguments, markNewTypeParamsAsUnused) is ConcreteTypeInstanceSymbol containingTypeInstance)
                        if (!Equals(containingTypeInstance, cts.ContainingType))
                            cts = (cts.Definition ?? cts).Specialize(containingTypeInstance);
                }

                if (cts.IsGeneric)
                {
                    // The mapping has an entry for every parameter, because CreateMappings adds
                    // one for each parameter that is not predefined. The indexer below therefore
                    // finds each key.
                    var mappings = CreateMappings(cts.Parameters, responsibleSymbol, preDefinedArguments, markNewTypeParamsAsUnused);
                    return cts.CreateInstance(cts.Parameters.Select(p => mappings[p]));
                }

                return cts;
            }

            return type;
        }

        /// <summary>
        /// Builds a substitution map in two passes. The first pass copies the predefined entries.
        /// It then maps each remaining parameter either to Object, when it is unused and
        /// substituteUnusedWithObject is set, or to a new TypeParameterSymbol with the same
        /// variance and constraint flags. The second pass rewrites constraints, and it must wait
        /// until every new parameter exists because a constraint of T can mention U. Example: T :
        /// IEnumerable&lt;U&gt; becomes T' : IEnumerable&lt;U'&gt;.
        /// </summary>
        public static IReadOnlyDictionary<ITypeSymbol, ITypeSymbol> CreateMappings(this IEnumerable<ITypeParameterSymbol> parameters, ISymbol responsibleSymbol, IReadOnlyDictionary<ITypeSymbol, ITypeSymbol>? preDefinedArguments = null, bool markNewTypeParamsAsUnused = true, bool substituteUnusedWithObject = false)
        {
            var substitution = new Dictionary<ITypeSymbol, ITypeSymbol>();
            if (preDefinedArguments != null)
                foreach (var e in preDefinedArguments)
                    substitution.Add(e.Key, e.Value);

            Dictionary<ITypeParameterSymbol, TypeParameterSymbol>? subParameters = null;
            foreach (var parameter in parameters)
                if (substituteUnusedWithObject && parameter.IsUnused && !substitution.ContainsKey(parameter))
                {
                    // Unused type variables become object (custom region border control points: not shared between points).
                    substitution.Add(parameter, IPlatformTypes.Instance.Object);
                }
                else if (!substitution.TryGetValue(parameter, out _))
                {
                    var closedParameter = new TypeParameterSymbol(responsibleSymbol, parameter.Name, false)
                    {
                        IsCoVariant = parameter.IsCoVariant,
                        IsContraVariant = parameter.IsContraVariant,
                        MustBeReferenceType = parameter.MustBeReferenceType,
                        MustBeValueType = parameter.MustBeValueType,
                        MustBeUnmanaged = parameter.MustBeUnmanaged,
                        MustHaveDefaultConstructor = parameter.MustHaveDefaultConstructor,
                        IsUnused = markNewTypeParamsAsUnused
                    };

                    substitution.Add(parameter, closedParameter);

                    // Only parameters that carry constraints are queued for the second pass. The
                    // pooled dictionary is rented lazily, so an unconstrained parameter list never
                    // rents one.
                    if (parameter.TypeConstraints.Any())
                    {
                        subParameters ??= DictionaryPool<ITypeParameterSymbol, TypeParameterSymbol>.Default.Rent();
                        subParameters.Add(parameter, closedParameter);
                    }
                }

            // Fill up the constraints
            if (subParameters != null)
            {
                // The finally block returns the rented dictionary to the pool even when a
                // substitution throws.
                try
                {
                    foreach (var e in subParameters)
                    {
                        var parameter = e.Key;
                        var subParameter = e.Value;

                        // Replace all original type parameters
                        if (parameter.TypeConstraints.Any())
                        {
                            var constraints = Pooled.GetArrayBuilder<TypeConstraint>();

                            // GetAllTypeConstraints also yields constraints reachable through
                            // other type parameters. Each new parameter therefore receives the
                            // transitive set, with both sides rewritten through the full
                            // substitution.
                            foreach (var constraint in parameter.GetAllTypeConstraints())
                            {
                                var sourceType = constraint.SourceType.CreateCloneBySubstitution(substitution);
                                var sinkType = constraint.SinkType.CreateCloneBySubstitution(substitution);
                                var newConstraint = new TypeConstraint(sourceType, sinkType, constraint.Relation, responsibleSymbol, ConstraintReason.TypeParameterConstraint);
                                constraints.Value.Add(newConstraint);
                            }
                            subParameter.TypeConstraints = constraints.ToImmutableAndFree();
                        }
                    }
                }
                finally
                {
                    DictionaryPool<ITypeParameterSymbol, TypeParameterSymbol>.Default.Return(subParameters);
                }
            }

            return substitution;
        }

        /// <summary>
        /// Non-concrete types are already in raw form and are returned as they are.
        /// </summary>
        public static ITypeSymbol UninstantiateAndUnspecialize(this ITypeSymbol type)
        {
            if (type is IConcreteTypeSymbol cts)
            {
                return cts.UninstantiateAndUnspecialize();
            }
            return type;
        }

        /// <summary>
        /// Follows Definition repeatedly and stops at the first type whose Definition is a dummy,
        /// returning that type. A type with no real definition is its own raw form.
        /// </summary>
        public static IConcreteTypeSymbol UninstantiateAndUnspecialize(this IConcreteTypeSymbol type)
        {
            var definition = type.Definition;
            if (definition.IsNotDummy())
                return definition.UninstantiateAndUnspecialize();
            return type;
        }

        /// <summary>
        /// Collects the type's free type variables without following constraints and maps each one
        /// to a fresh parameter that has no responsible symbol and is marked unused. The type is
        /// then rebuilt through that map. The clone refers to new parameter objects, so constraints
        /// later placed on them do not land on the input's parameters. The pooled set is freed once
        /// the clone exists.
        /// </summary>
        public static ITypeSymbol Clone(this ITypeSymbol type)
        {
            var parameters = type.GetAllTypeVars(false);
            var substitution = parameters.Value.CreateMappings(null);
            var clone = type.CreateCloneBySubstitution(substitution);
            parameters.Free();
            return clone;
        }

        /// <summary>
        /// A concrete source is compared only with a concrete sink. A type-parameter source is
        /// assignable when it equals the sink or when the sink type of any of its constraints is
        /// assignable to the sink. Any other combination is false, including a concrete source with
        /// a type-parameter sink.
        /// </summary>
        public static bool IsAssignableTo(this ITypeSymbol sourceType, ITypeSymbol sinkType, bool allowImplicitConversion = false)
        {
            if (sourceType is IConcreteTypeSymbol a)
            {
                if (sinkType is IConcreteTypeSymbol b)
                    return a.IsAssignableTo(b, allowImplicitConversion);
            }
            else if (sourceType is ITypeParameterSymbol ta)
            {
                if (ta.Equals(sinkType))
                    return true;

                foreach (var constraint in ta.TypeConstraints)
                    if (constraint.SinkType.IsAssignableTo(sinkType))
                        return true;
            }
            return false;
        }

        /// <summary>
        /// The order of checks: equality, then optional implicit primitive conversion, then an
        /// early exit for sealed sinks (only equality or conversion can reach them), then a
        /// same-definition comparison with variance, and finally each direct supertype in turn.
        /// </summary>
        public static bool IsAssignableTo(this IConcreteTypeSymbol sourceType, IConcreteTypeSymbol sinkType, bool allowImplicitConversion = false)
        {
            if (sourceType.Equals(sinkType))
                return true;

            if (allowImplicitConversion && PrimitiveTypeAssignmentHelpers.IsAssignableTo(sourceType, sinkType))
                return true;

            if (sinkType.IsSealed)
                return false;

            // Both types must share the same raw definition and, when nested, the same containing
            // type. Then, parameter by parameter: invariant arguments must be equal, covariant
            // ones need arg1 assignable to arg2, and contravariant ones need arg2 assignable to
            // arg1. A value-type argument requires equality even under variance. Example:
            // IEnumerable<String> to IEnumerable<Object> passes, while IEnumerable<Int32> to
            // IEnumerable<Object> fails.
            static bool _(IConcreteTypeSymbol t1, IConcreteTypeSymbol t2)
            {
                var raw1 = UninstantiateAndUnspecialize(t1);
                if (raw1 is null || !raw1.Equals(UninstantiateAndUnspecialize(t2)))
                    return false;

                if (t1.IsBoundToType && !Equals(t1.ContainingType, t2.ContainingType))
                    return false;

                for (int i = 0; i < raw1.Parameters.Length; i++)
                {
                    var p = raw1.Parameters[i];
                    var arg1 = t1.Arguments[i];
                    var arg2 = t2.Arguments[i];

                    if (p.IsCoVariant || p.IsContraVariant)
                    {
                        var a = p.IsCoVariant ? arg1 : arg2;
                        var b = p.IsCoVariant ? arg2 : arg1;

                        if (IsValueType(a))
                        {
                            // Is it covariant? Then the type arguments have to be equal if we have value type
                            if (!Equals(a, b))
                                return false;
                        }
                        else
                        {
                            // Is it already assignable?
                            if (!a.IsAssignableTo(b))
                                return false;
                        }
                    }
                    else
                    {
                        if (!Equals(arg1, arg2))
                            return false;
                    }
                }

                return true;

                static bool IsValueType(ITypeSymbol type)
                {
                    return type is IConcreteTypeSymbol cts && cts.IsValueType;
                }
            }

            if (_(sourceType, sinkType))
                return true;

            // Walks up the hierarchy depth-first. Each supertype goes through the full check
            // again, including its own supertypes.
            foreach (var t in sourceType.DirectSuperTypes)
                if (t.IsAssignableTo(sinkType))
                    return true;

            return false;
        }

        /// <summary>
        /// Replaces an instance's arguments with fresh parameters that are tied to the old
        /// arguments by Equal constraints marked ConstraintReason.Explosion. Example:
        /// Spread&lt;Int32&gt; becomes Spread&lt;T'&gt; with T' = Int32. Types without a definition
        /// are returned unchanged.
        /// </summary>
        static IConcreteTypeSymbol Explode(this IConcreteTypeSymbol type, ISymbol symbol)
        {
            int numConstraints = 0;

            var definition = type.Definition;
            if (definition is null)
                return type;

            // Create instance type parameters for definition
            var mappings = definition.Parameters.CreateMappings(symbol);
            using var parameters = Pooled.GetList<TypeParameterSymbol>();
            for (int i = 0; i < definition.Parameters.Length; i++)
            {
                var p = (TypeParameterSymbol)mappings[definition.Parameters[i]];
                var typeArgument = type.Arguments[i];
                var constraint = new TypeConstraint(p, typeArgument, TypeConstraintRelation.Equal, symbol, ConstraintReason.Explosion);
                // Establish relation
                p.TypeConstraints = p.TypeConstraints.Add(constraint);
                parameters.Value.Add(p);

                numConstraints++;
            }

            return definition.CreateInstance(parameters.Value);
        }

        /// <summary>
        /// Every overload funnels into the ImmutableArray version, which always creates a new
        /// GenericTypeInstanceSymbol.
        /// </summary>
        public static ConcreteTypeInstanceSymbol CreateInstance(this IConcreteTypeSymbol type, params ITypeSymbol[] arguments)
        {
            return type.CreateInstance(arguments.ToImmutableArray());
        }

        public static ConcreteTypeInstanceSymbol CreateInstance(this IConcreteTypeSymbol type, IEnumerable<ITypeSymbol> arguments)
        {
            return type.CreateInstance(arguments.ToImmutableArray());
        }

        public static ConcreteTypeInstanceSymbol CreateInstance(this IConcreteTypeSymbol type, ImmutableArray<ITypeSymbol> arguments)
        {
            return new GenericTypeInstanceSymbol(type, arguments);
        }

        /// <summary>
        /// Wraps a nested type so that it is viewed through an instance of its containing type.
        /// Both arguments must be non-null.
        /// </summary>
        public static SpecializedNestedTypeSymbol Specialize(this IConcreteTypeSymbol genericNestedType, ConcreteTypeInstanceSymbol containingTypeInstance)
        {
            if (genericNestedType == null)
                throw new ArgumentNullException(nameof(genericNestedType));

            if (containingTypeInstance == null)
                throw new ArgumentNullException(nameof(containingTypeInstance));

            return new SpecializedNestedTypeSymbol(containingTypeInstance, genericNestedType);
        }

        /// <summary>
        /// Builds the type as seen from inside its own definition. A nested type in a parameterized
        /// container is first specialized to the container's instance type. A generic type is then
        /// instantiated with its own parameters, so Foo&lt;T&gt; yields an instance whose argument
        /// is that same T.
        /// </summary>
        public static IConcreteTypeSymbol GetInstanceType(this IConcreteTypeSymbol type)
        {
            if (type.IsBoundToType)
            {
                var containingType = type.ContainingType;
                if (containingType.IsParameterized())
                    type = type.Specialize((ConcreteTypeInstanceSymbol)containingType.GetInstanceType());
            }

            if (type.IsGeneric)
                return type.CreateInstance(type.Parameters);

            return type;
        }

        /// <summary>
        /// A direct hit in the map is returned first. A generic instance is rebuilt only when its
        /// definition or some argument came back as a different object; otherwise the original is
        /// returned and the builder is freed. A specialized nested type is rebuilt when its
        /// containing instance or nested definition changed. Everything else passes through, so
        /// with {T -&gt; Int32}, Spread&lt;T&gt; becomes Spread&lt;Int32&gt; while
        /// Spread&lt;Float32&gt; stays the same object.
        /// </summary>
        public static ITypeSymbol CreateCloneBySubstitution(this ITypeSymbol type, IReadOnlyDictionary<ITypeSymbol, ITypeSymbol> substitutions)
        {
            // Is a substitution available?
            if (substitutions.TryGetValue(type, out var clonedType))
                return clonedType;

            if (type is GenericTypeInstanceSymbol instance)
            {
                var concreteType = instance.Definition;
                var arguments = instance.Arguments;

                var newConcreteType = (IConcreteTypeSymbol)concreteType.CreateCloneBySubstitution(substitutions);

                var newArguments = Pooled.GetArrayBuilder<ITypeSymbol>();
                var anyChanged = newConcreteType != concreteType;
                foreach (var a in arguments)
                {
                    var a2 = a.CreateCloneBySubstitution(substitutions);
                    newArguments.Value.Add(a2);
                    anyChanged |= a != a2;
                }

                if (anyChanged)
                {
                    var newArgumentsImmutable = newArguments.ToImmutableAndFree();
                    return newConcreteType.CreateInstance(newArgumentsImmutable);
                }

                newArguments.Free();
            }
            else if (type is SpecializedNestedTypeSymbol spec)
            {
                var containingTypeInstance = spec.ContainingType;
                var genericNestedType = spec.Definition;
                var newContainingTypeInstance = (ConcreteTypeInstanceSymbol)containingTypeInstance.CreateCloneBySubstitution(substitutions);
                var newGenericNestedType = (IConcreteTypeSymbol)genericNestedType.CreateCloneBySubstitution(substitutions);
                if (!ReferenceEquals(newContainingTypeInstance, containingTypeInstance) || !ReferenceEquals(newGenericNestedType, genericNestedType))
                {
                    return newGenericNestedType.Specialize(newContainingTypeInstance);
                }
            }

            return type;
        }

        /// <summary>
        /// All reachable constraint (e.g. following constraints between type variables.
        /// </summary>
        public static HashSet<TypeConstraint> GetAllTypeConstraints(this ITypeParameterSymbol parameter, HashSet<TypeConstraint>? set = null)
        {
            if (set is null)
                set = new HashSet<TypeConstraint>();

            foreach (var constraint in parameter.TypeConstraints)
            {
                if (set.Add(constraint))
                {
                    if (constraint.SourceType is ITypeParameterSymbol sourceType && sourceType != parameter)
                        GetAllTypeConstraints(sourceType, set);

                    if (constraint.SinkType is ITypeParameterSymbol sinkType && sinkType != parameter)
                        GetAllTypeConstraints(sinkType, set);
                }
            }
            return set;
        }

        /// <summary>
        /// All unbound type variables in the form of nominal type definitions.
        /// </summary>
        public static Pooled<HashSet<ITypeParameterSymbol>> GetAllTypeVars(this ITypeSymbol type, bool includeConstraints = false)
        {
            var parameters = Pooled.GetHashSet<ITypeParameterSymbol>();
            type.GetAllTypeVars(includeConstraints, parameters.Value);
            return parameters;
        }

        /// <summary>
        /// All unbound type variables in the form of nominal type definitions.
        /// </summary>
        public static HashSet<T> GetAllTypeVars<T>(this ITypeSymbol type, bool includeConstraints, HashSet<T> set, IConcreteTypeSymbol? typeToAvoid = null) where T : class, ITypeParameterSymbol
        {
            // Nothing to see here...
            if (type is Dummy)
                return set;

            if (type is T parameterSymbol)
            {
                // The Add result guards the constraint walk, so a parameter's constraints are
                // followed only on its first visit, and constraint cycles end.
                if (set.Add(parameterSymbol) && includeConstraints)
                {
                    foreach (var constraint in parameterSymbol.GetAllTypeConstraints())
                    {
                        if (parameterSymbol == constraint.SourceType)
                        {
                            constraint.SinkType.GetAllTypeVars(includeConstraints, set, typeToAvoid);
                        }
                        else
                        {
                            constraint.SourceType.GetAllTypeVars(includeConstraints, set, typeToAvoid);
                        }
                    }
                }
            }
            else
            {
                if (typeToAvoid is not null && type.UninstantiateAndUnspecialize() == typeToAvoid)
                    return set;

                var cts = (IConcreteTypeSymbol)type;
                foreach (var c in cts.Arguments)
                    c.GetAllTypeVars(includeConstraints, set, typeToAvoid);

                if (cts.IsBoundToType)
                    cts.ContainingType.GetAllTypeVars(includeConstraints, set, typeToAvoid);
            }
            return set;
        }

        /// <summary>
        /// The body runs lazily during enumeration. The pooled set is disposed when enumeration
        /// completes or the enumerator is disposed. The result includes parameters reached through
        /// constraints of the containing type and of the type arguments.
        /// </summary>
        public static IEnumerable<ITypeParameterSymbol> GetAllTypeVars(this INodeDefinitionSymbol node)
        {
            using var typeVars = Pooled.GetHashSet<ITypeParameterSymbol>();
            if (node.IsBoundToType)
                node.ContainingType.GetAllTypeVars(true, typeVars.Value);
            foreach (var ta in node.TypeArguments)
                ta.GetAllTypeVars(true, typeVars.Value); 
            foreach (var tv in typeVars.Value)
                yield return tv;
        }

        /// <summary>
        /// Includes the type itself when it is concrete. Add stops revisits. Type parameters
        /// contribute nothing and are not descended into.
        /// </summary>
        public static HashSet<IConcreteTypeSymbol> GetAllConcreteTypeArguments(this ITypeSymbol type, HashSet<IConcreteTypeSymbol>? set = null)
        {
            if (set is null)
                set = new HashSet<IConcreteTypeSymbol>();

            if (type is IConcreteTypeSymbol cts && set.Add(cts))
            {
                foreach (var c in cts.Arguments)
                    GetAllConcreteTypeArguments(c, set);
                if (cts.IsBoundToType)
                    GetAllConcreteTypeArguments(cts.ContainingType, set);
            }

            return set;
        }

        /// <summary>
        /// Yields the direct interfaces first and then, for each of them, its inherited interfaces
        /// recursively. An interface reachable along several paths is yielded once per path.
        /// </summary>
        public static IEnumerable<IConcreteTypeSymbol> GetInheritedInterfaces(this IConcreteTypeSymbol type)
        {
            foreach (var i in type.Interfaces)
                yield return i;
            foreach (var i in type.Interfaces)
                foreach (var ii in i.GetInheritedInterfaces())
                    yield return ii;
        }

        /// <summary>
        /// Yields the operations of every type that GetAllSuperTypes returns, in that order.
        /// </summary>
        public static IEnumerable<IOperationDefinitionSymbol> GetInheritedOperations(this IConcreteTypeSymbol type)
        {
            foreach (var t in type.GetAllSuperTypes())
                foreach (var o in t.OperationDefinitions)
                    yield return o;
        }

        /// <summary>
        /// Indicates whether this operation is a "create" operation.
        /// </summary>
        public static bool IsCreateNew(this IOperationDefinitionSymbol op)
        {
            if (op.Name != VL.Model.NameAndVersion.Create)
                return false;

            if (op.Outputs.Length != 1)
                return false;

            return true;
        }

        /// <summary>
        /// Indicates whether this operation is a "createDefault" operation.
        /// </summary>
        public static bool IsCreateDefault(this IOperationDefinitionSymbol op)
        {
            if (op.Name != VL.Model.NameAndVersion.CreateDefault)
                return false;

            if (op.Inputs.Length != 0)
                return false;

            if (op.Outputs.Length != 1)
                return false;

            return true;
        }

        /// <summary>
        /// Indicates whether this operation is a static "RegisterServices" operation.
        /// </summary>
        public static bool IsRegisterServices(this IOperationDefinitionSymbol operation)
        {
            // Requires a static operation with exactly one input and no outputs.
            return operation.IsStatic && operation.Name == "RegisterServices" && operation.Inputs.Length == 1 && operation.Outputs.Length == 0;
        }

        public static bool IsFuncOrActionDelegate(this ITypeSymbol type)
        {
            // Uses MetadataName, so a Func or Action delegate of any arity matches.
            return type.IsDelegate() && (type.MetadataName == "Func" || type.MetadataName == "Action");
        }

        public static IOperationDefinitionSymbol GetInvokeOperation(this IConcreteTypeSymbol funcType)
        {
            // Returns the first operation named Invoke. A non-delegate, or a delegate without
            // Invoke, yields the dummy operation rather than null.
            if (funcType.IsDelegate())
                return funcType.OperationDefinitions.FirstOrDefault(o => o.Name == "Invoke") ?? Dummy.OperationDefinitionSymbol;
            return Dummy.OperationDefinitionSymbol;
        }

        /// <summary>
        /// Indicates whether the given delegate has a connectable state - can be a fake state like state0 - or even a real state when there's an overload.
        /// </summary>
        public static bool IsDelegateWithExplicitState(this IConcreteTypeSymbol type)
        {
            if (!type.IsDelegate())
                return false;

            // For a non-delegate the check exits above, so GetInvokeOperation is reached only for
            // delegates. A state pin on either side of Invoke is enough.
            var invoke = type.GetInvokeOperation();
            return invoke.Inputs.Any(p => p.IsExplicitStatePin()) || invoke.Outputs.Any(p => p.IsExplicitStatePin());
        }

        /// <summary>
        /// Indicates whether the given pin is an explicit state pin which has to be connected. Returns false for hidden/inherited state pins.
        /// </summary>
        public static bool IsExplicitStatePin(this IPinDefinitionSymbol pin)
        {
            // A pin typed by a TState parameter counts on any side, whatever its name. Otherwise
            // the name must match the pin's direction and the type must be a type parameter or
            // Object. Example: an input named "State Input" typed Float32 is false.
            if (pin.Type.IsStateTypeParameter())
                return true;

            var name = pin.IsInput ? "State Input" : "State Output";
            return pin.Name == name && IsCompatibleStateType(pin.Type);

            static bool IsCompatibleStateType(ITypeSymbol type)
            {
                return type is ITypeParameterSymbol || type.IsObject();
            }
        }

        public static bool ImplementsIRegionT(this IConcreteTypeSymbol type)
        {
            // Only the direct supertypes are compared, and each one is uninstantiated first, so
            // any IRegion<T> instance matches.
            return type.DirectSuperTypes.Any(t => t.Uninstantiate() == VL.Lang.Symbols.IPlatformTypes.Instance.IRegionT);
        }

        public static IOperationDefinitionSymbol GetForwardedOperation(this IOperationDefinitionSymbol operation, PreCompilation compilation)
        {
            var patch = operation.GetPatch(compilation);
            var patchedNode = patch?.Symbols.OfType<PatchedNodeSymbol>().Where(n => n.AutoConnect && !n.IsAutoGenerated).SingleOrDefaultIfNoneOrMany();
            if (patchedNode != null)
            {
                var raw = patchedNode.RawNodeDefinition as IOperationDefinitionSymbol;
                if (raw != null && !raw.Equals(operation))
                    return raw;
            }
            return Dummy.OperationDefinitionSymbol;
        }

        /// <summary>
        /// Returns the item type of the specified array type. Returns Dummy for non array types.
        /// </summary>
        public static ITypeSymbol GetElementType(this IConcreteTypeSymbol type)
        {
            // A generic array definition answers with its own parameter and an instance with its
            // first argument. Non-array types yield the dummy type.
            return !type.IsArray() ? Dummy.TypeSymbol : type.IsGeneric
                ? type.Parameters[0] : type.Arguments[0];
        }

        public static int GetDelegateInputCount(this IConcreteTypeSymbol type)
        {
            // Both counts exclude the state pins of Invoke and run the full enumeration each time.
            return type.GetDelegateInputTypes().Count();
        }

        public static int GetDelegateOutputCount(this IConcreteTypeSymbol type)
        {
            return type.GetDelegateOutputTypes().Count();
        }

        public static IEnumerable<ITypeSymbol> GetDelegateInputTypes(this IConcreteTypeSymbol type)
        {
            // State pins are dropped so that only the data inputs and outputs of the delegate
            // remain.
            return type.GetInvokeOperation().Inputs.Where(p => !p.IsState).Select(p => p.Type);
        }

        public static IEnumerable<ITypeSymbol> GetDelegateOutputTypes(this IConcreteTypeSymbol type)
        {
            return type.GetInvokeOperation().Outputs.Where(p => !p.IsState).Select(p => p.Type);
        }

        /// <summary>
        /// Identical types connect at once. Otherwise both sides are cloned, so the constraint set
        /// refers to fresh type parameters instead of the inputs' own parameters. The set holds one
        /// Subtype constraint from source to sink plus the constraints of every type variable
        /// reachable from either clone, and TypeUnification.CanUnify decides whether they can all
        /// hold.
        /// </summary>
        public static bool CanConnectToSink(this ITypeSymbol type, ITypeSymbol superType, bool allowAdditionalConstraints = true, Scope scope = null)
        {
            // Do everything in one go: clone the types, check if unifiable
            bool canBeUnified(ITypeSymbol sourceType, ITypeSymbol sinkType)
            {
                using var constraints = Pooled.GetList<TypeConstraint>();
                using var parameters = Pooled.GetHashSet<ITypeParameterSymbol>();

                var typeConstraint = new TypeConstraint(sourceType, sinkType, TypeConstraintRelation.Subtype, ImmutableHashSet<ISymbol>.Empty, ConstraintReason.UserLink);
                constraints.Value.Add(typeConstraint);

                GetAllTypeVars(sourceType, true, parameters.Value);
                GetAllTypeVars(sinkType, true, parameters.Value);
                foreach (var p in parameters.Value)
                    constraints.Value.AddRange(p.TypeConstraints);

                return TypeUnification.CanUnify(constraints.Value, allowAdditionalConstraints, scope);
            }

            if (type.Equals(superType))
                return true;

            return canBeUnified(type.Clone(), superType.Clone());
        }

        /// <summary>
        /// Reports whether a type can reach its own raw definition again. The walk follows the slot
        /// types and process state types of patched types built in this compilation, and the
        /// constraint sink types of type parameters. Interfaces end the walk. Example: patched
        /// class A has a slot of type B, and B has a slot of type A. A is added, then B, then A is
        /// found in seen and equals the start, so the result is true.
        /// </summary>
        public static bool IsRecursive(this ITypeSymbol type, PreCompilation compilation)
        {
            var definition = type.UninstantiateAndUnspecialize();
            using var seen = Pooled.GetHashSet<ITypeSymbol>();

            return recursive(type);

            bool recursive(ITypeSymbol t)
            {
                if (t.IsInterface())
                    return false;

                var uninstantiated = t.UninstantiateAndUnspecialize();
                if (seen.Value.Add(uninstantiated))
                {
                    // Is it a type of the current patch?
                    if (compilation.TryGetBuildItem(uninstantiated, out var item) && item.Patch != null && item.Definition.IsPatched)
                    {
                        foreach (var symbol in item.Patch.Symbols)
                        {
                            if (symbol is ISlotSymbol s && recursive(s.Type))
                                return true;
                            if (symbol is INodeSymbol n && n.NodeDefinition is IProcessDefinitionSymbol pd && recursive(pd.StateType))
                                return true;
                        }

                        return false;
                    }

                    // Is it a type parameter?
                    if (uninstantiated is ITypeParameterSymbol tps && tps.TypeConstraints.Any(c => recursive(c.SinkType)))
                        return true;
                }
                else
                {
                    // A type already seen ends this branch. It counts as recursive only when it is
                    // the starting definition, so a type reached twice along other paths does not
                    // count.
                    return uninstantiated.Equals(definition);
                }
                return false;
            }
        }
    }
}
