/*
 * Wraps CCI metadata type definitions as VL concrete type symbols and builds their fields, nested
 * types, operations, type parameters, default value and super types on demand. The abstract base
 * class does nearly all the work. The three sealed subclasses differ only in containing type,
 * category, name, kind and rank, for namespace-level, nested and array types. Each list goes
 * through InterlockedHelper.CacheNoLock with its own backing field and factory method, and some
 * lists read others: DefaultConstructors reads DefaultValue, which scans OperationDefinitions, and
 * implicit-conversion super types scan OperationDefinitions too. For primitive and enum types,
 * synthesized built-in operators come ahead of the type's own public members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Immutable;
using Microsoft.Cci;
using VL.EcmaMetadata;
using VL.Core;
using VL.Lang.Symbols;
using VL.Model;
using static VL.Lang.Symbols.Category;

namespace VL.Lang.Platforms.CIL
{
    /// <summary>
    /// Base for imported type definitions, as opposed to instances: Arguments is empty,
    /// IsTypeInstance is false and the explicit IConcreteTypeSymbol.Definition is null. Subclasses
    /// must supply ContainingType, IsBoundToType, IsNested and a category.
    /// </summary>
    abstract class ImportedConcreteTypeSymbol : ImportedTypeSymbol, IConcreteTypeSymbol
    {
        /// <summary>
        /// Backing fields for the cached lists; the ImmutableArray fields start in their default
        /// (IsDefault) state until first read.
        /// </summary>
        ImmutableArray<ITypeParameterSymbol> _parameters;
        ImmutableArray<ImportedFieldDefinitionSymbol> _fields;
        ImmutableArray<IOperationDefinitionSymbol> _operations;
        ImmutableArray<IOperationDefinitionSymbol> _defaultConstructors;
        ImmutableArray<ImportedNestedTypeSymbol> _nestedTypes;
        IOperationDefinitionSymbol _defaultValue;
        public ImportedConcreteTypeSymbol(Importer importer, ITypeDefinition typeDefinition)
            : base(importer, typeDefinition)
        {

        }

        /// <summary>
        /// Subclasses hide this with a narrower `new` Definition of their own metadata interface,
        /// such as INestedTypeDefinition or IArrayType.
        /// </summary>
        public new ITypeDefinition Definition => (ITypeDefinition)base.Definition;

        /// <summary>
        /// The cast throws if the definition does not implement IInternedKey.
        /// </summary>
        public sealed override uint InternedKey => ((IInternedKey)Definition).InternedKey;

        /// <summary>
        /// For a generic definition this is the definition's own InstanceType rather than the bare
        /// definition, and GetDefaultValueOperation uses it to check assignment compatibility.
        /// </summary>
        public ITypeReference InstanceType => Definition.IsGeneric ? Definition.InstanceType : Definition;


        public IReadOnlyList<ITypeSymbol> Arguments => ImmutableList<ITypeSymbol>.Empty;


        /// <summary>
        /// Imported types never offer a create-value operation, so this is always the dummy.
        /// </summary>
        public IOperationDefinitionSymbol CreateValue => Dummy.OperationDefinitionSymbol;

        public IOperationDefinitionSymbol DefaultValue => InterlockedHelper.CacheNoLock(ref _defaultValue, GetDefaultValueOperation);


        public ImmutableArray<ImportedFieldDefinitionSymbol> Fields => InterlockedHelper.CacheNoLock(ref _fields, CreateFields);

        public ImmutableArray<ImportedNestedTypeSymbol> NestedTypes => InterlockedHelper.CacheNoLock(ref _nestedTypes, CreateNestedTypes);

        public ImmutableArray<IOperationDefinitionSymbol> DefaultConstructors => InterlockedHelper.CacheNoLock(ref _defaultConstructors, GetDefaultConstructors);

        public bool IsAbstract => Definition.IsAbstract;
        public bool IsInterface => Definition.IsInterface;
        public bool HasImmutableDefinition => IsImmutableDefinition;
        /// <summary>
        /// Arrays count as generic because CreateParameters exposes their element type as a single
        /// type parameter.
        /// </summary>
        public bool IsGeneric => Definition is IArrayType || Definition.IsGeneric;

        /// <summary>
        /// Either the kind flag or the name prefix is enough; a type named ImmutableList`1
        /// qualifies by name alone.
        /// </summary>
        public bool IsImmutableDefinition => Kind.HasFlagFast(ElementKind.ImmutableTypeFlag) || Name.StartsWith("Immutable");

        public bool IsTypeInstance => false;

        /// <summary>
        /// System.ValueType itself also counts here, besides every definition that metadata marks
        /// as a value type.
        /// </summary>
        public bool IsValueType => Helpers.IsSame(Definition, Host.PlatformType.SystemValueType) || Definition.IsValueType;

        /// <summary>
        /// Zero for every non-array type; ImportedArrayTypeSymbol overrides it with the array's
        /// rank.
        /// </summary>
        public virtual uint Rank => 0;


        /// <summary>
        /// Yields zero or one entry: the default-value operation when it is not the dummy.
        /// </summary>
        private IEnumerable<IOperationDefinitionSymbol> GetDefaultConstructors()
        {
            var defaultValue = DefaultValue;
            if (defaultValue.IsNotDummy())
                yield return defaultValue;
        }

        /// <summary>
        /// Only the first getter of a static read-only field is considered. If that field's type
        /// cannot be assigned to this type's instance type, the dummy is returned even when a later
        /// field would fit. A static read-only field of the type itself, as in a pattern like
        /// `static readonly Foo Empty`, passes the check.
        /// </summary>
        private IOperationDefinitionSymbol GetDefaultValueOperation()
        {
            var op = OperationDefinitions.OfType<ImportedFieldGetNodeDefinitionSymbol>().FirstOrDefault(o => o.Definition.IsStatic && o.Definition.IsReadOnly);
            if (op != null && TypeHelper.TypesAreAssignmentCompatible(op.Definition.Type.ResolvedType, this.InstanceType.ResolvedType, true))
                return op;

            return Dummy.OperationDefinitionSymbol;
        }

        /// <summary>
        /// Only public, visible fields become field symbols; each gets this type as its owner.
        /// </summary>
        private IEnumerable<ImportedFieldDefinitionSymbol> CreateFields()
        {
            foreach (var field in Definition.Fields.Where(f => ImportHelper.IsPublicAndVisible(f)))
            {
                yield return new ImportedFieldDefinitionSymbol(this, field);
            }
        }

        /// <summary>
        /// The cast assumes the importer maps every nested definition to an
        /// ImportedNestedTypeSymbol, and it throws otherwise.
        /// </summary>
        private IEnumerable<ImportedNestedTypeSymbol> CreateNestedTypes()
        {
            foreach (var t in Definition.NestedTypes.Where(n => ImportHelper.IsPublicAndVisible(n)))
            {
                yield return (ImportedNestedTypeSymbol)Importer.GetImportedTypeSymbol(t);
            }
        }

        public ImmutableArray<IOperationDefinitionSymbol> OperationDefinitions => InterlockedHelper.CacheNoLock(ref _operations, CreateOperationDefinitions);

        /// <summary>
        /// Built-in operators come first, then one pass over the public, visible members in
        /// metadata order. Because GetDefaultValueOperation and
        /// GetSuperTypesFromImplicitConversions take the first or all matches from this list,
        /// changing the order changes their results.
        /// </summary>
        private IEnumerable<IOperationDefinitionSymbol> CreateOperationDefinitions()
        {
            foreach (var o in GetBuiltinOperations())
            {
                yield return o;
            }
            foreach (var m in Definition.Members)
            {
                if (!ImportHelper.IsPublicAndVisible(m))
                {
                    continue;
                }
                if (m is IMethodDefinition md)
                {
                    // Accessor methods are skipped here because properties and events emit their
                    // own operations below; without this, each accessor would appear twice.
                    if (MemberHelper.IsAdder(md, true) || MemberHelper.IsRemover(md, true) || MemberHelper.IsGetter(md, true) || MemberHelper.IsSetter(md, true))
                        continue;

                    yield return new ImportedMethodOperationDefinitionSymbol(this, md);
                }
                else if (m is IPropertyDefinition p)
                {
                    foreach (var o in GetPropertyGetAndSetOperations(p))
                    {
                        yield return o;
                    }
                }
                else if (!Definition.IsEnum && m is IFieldDefinition f)
                {
                    yield return new ImportedFieldGetNodeDefinitionSymbol(this, f);
                    if (!f.IsReadOnly)
                        yield return new ImportedFieldSetNodeDefinitionSymbol(this, f);
                }
                else if (m is IEventDefinition e)
                {
                    yield return new ImportedEventOperationDefinitionSymbol(this, e);
                }
            }
        }


        /// <summary>
        /// Synthesizes operator methods that primitive and enum types have no metadata for, picked
        /// by the type code. Other non-primitive types get none.
        /// </summary>
        IEnumerable<IOperationDefinitionSymbol> GetBuiltinOperations()
        {
            var platformType = Host.PlatformType;
            var nameTable = Host.NameTable!;
            var type = Definition;
            switch (type.TypeCode)
            {
                case PrimitiveTypeCode.Boolean:
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpLogicalNot));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpEquality));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpInequality));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpBitwiseOr));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpBitwiseAnd));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpExclusiveOr));
                    break;

                case PrimitiveTypeCode.Char:
                case PrimitiveTypeCode.Int8:
                case PrimitiveTypeCode.Int16:
                case PrimitiveTypeCode.Int32:
                case PrimitiveTypeCode.Int64:
                case PrimitiveTypeCode.UInt8:
                case PrimitiveTypeCode.UInt16:
                case PrimitiveTypeCode.UInt32:
                case PrimitiveTypeCode.UInt64:
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpUnaryPlus));
                    // UInt64 gets no unary negation, unlike the smaller unsigned types in this
                    // group.
                    if (type.TypeCode != PrimitiveTypeCode.UInt64)
                        yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpUnaryNegation));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpAddition));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpSubtraction));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpMultiply));
                    // Integer types use the integer-division operator, and floats use plain
                    // division below.
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpIntegerDivision));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpModulus));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpEquality));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpInequality));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpLessThan));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpLessThanOrEqual));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpGreaterThan));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpGreaterThanOrEqual));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpOnesComplement));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpBitwiseOr));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpBitwiseAnd));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpExclusiveOr));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpLeftShift));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpRightShift));
                    break;

                // Floats get only arithmetic operators here; no comparison, equality or bitwise
                // built-ins are added for them.
                case PrimitiveTypeCode.Float32:
                case PrimitiveTypeCode.Float64:
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpUnaryPlus));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpUnaryNegation));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpAddition));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpDivision));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpModulus));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpMultiply));
                    yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpSubtraction));
                    break;

                // Enums get equality and the bitwise operators, so flag combinations can be built
                // and compared.
                case PrimitiveTypeCode.NotPrimitive:
                    if (Definition.IsEnum)
                    {
                        yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpEquality));
                        yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpInequality));
                        yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpBitwiseAnd));
                        yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpBitwiseOr));
                        yield return Wrap(new BuiltInMethodDefinition(Host, type, nameTable.OpExclusiveOr));
                    }
                    break;
            }
        }

        /// <summary>
        /// Getter and setter are checked on their own, so a property with a public getter and a
        /// non-public setter yields only the getter operation. A missing accessor may show up as
        /// null or as a Dummy, and both are excluded.
        /// </summary>
        IEnumerable<IOperationDefinitionSymbol> GetPropertyGetAndSetOperations(IPropertyDefinition property)
        {
            var getter = property.Getter;
            if (getter != null && !(getter is Dummy) && ImportHelper.IsPublicAndVisible(getter.ResolvedMethod))
            {
                yield return new ImportedPropertyOperationDefinitionSymbol(this, getter.ResolvedMethod, property);
            }
            var setter = property.Setter;
            if (setter != null && !(setter is Dummy) && ImportHelper.IsPublicAndVisible(setter.ResolvedMethod))
            {
                yield return new ImportedPropertyOperationDefinitionSymbol(this, setter.ResolvedMethod, property);
            }
        }

        /// <summary>
        /// Wraps a synthesized operator in the same symbol type used for real methods, so callers
        /// can't tell them apart.
        /// </summary>
        IOperationDefinitionSymbol Wrap(BuiltInMethodDefinition method) => new ImportedMethodOperationDefinitionSymbol(this, method);

        public ImmutableArray<ITypeParameterSymbol> Parameters => InterlockedHelper.CacheNoLock(ref _parameters, CreateParameters);

        /// <summary>
        /// An array's element type is exposed as its one type parameter. The cast requires that
        /// element type to be a generic type parameter, which holds for array definitions built
        /// over a parameter, like T[]. Other types map each generic parameter through the importer.
        /// </summary>
        private IEnumerable<ImportedGenericTypeParameterSymbol> CreateParameters()
        {
            if (Definition is IArrayType at)
            {
                yield return new ImportedGenericTypeParameterSymbol(Importer, (IGenericTypeParameter)at.ElementType);
            }
            else foreach (var p in Definition.GenericParameters)
            {
                yield return (ImportedGenericTypeParameterSymbol)Importer.GetImportedTypeSymbol(p);
            }
        }

        /// <summary>
        /// Imported types report no parent symbol; containment is expressed only through
        /// ContainingType.
        /// </summary>
        public override ISymbol Parent => null;

        /// <summary>
        /// Null because this symbol is itself the definition, not an instance of one.
        /// </summary>
        IConcreteTypeSymbol IConcreteTypeSymbol.Definition => null;

        IConcreteTypeSymbol IConcreteTypeSymbol.ContainingType => ContainingType;

        IConcreteTypeSymbol IConcreteTypeSymbol.ForwardedType => Dummy.TypeSymbol;

        IReadOnlyList<ITypeParameterSymbol> IConcreteTypeSymbol.Parameters => Parameters;

        IReadOnlyList<IConcreteTypeSymbol> IConcreteTypeSymbol.NestedTypes => NestedTypes;

        /// <summary>
        /// Imported types never have private helper types.
        /// </summary>
        IReadOnlyList<IConcreteTypeSymbol> IConcreteTypeSymbol.PrivateHelperTypes => Array.Empty<IConcreteTypeSymbol>();

        IReadOnlyList<IFieldDefinitionSymbol> IConcreteTypeSymbol.Fields => Fields;

        IReadOnlyList<IOperationDefinitionSymbol> IConcreteTypeSymbol.OperationDefinitions => OperationDefinitions;

        IReadOnlyList<IOperationDefinitionSymbol> IConcreteTypeSymbol.DefaultConstructors => DefaultConstructors;

        bool? FIsUnused;

        /// <summary>
        /// A type counts as unused as soon as any direct super type is unused; with no super types
        /// it is not unused.
        /// </summary>
        public override bool IsUnused => InterlockedHelper.CacheNoLock(ref FIsUnused, () => DirectSuperTypes.Any(t => t.IsUnused));
        /// <summary>
        /// The importer's symbol for the resolved underlying type; `as` turns a non-concrete result
        /// into null. For enums, GetDirectSuperTypes yields this value first.
        /// </summary>
        public IConcreteTypeSymbol BaseType => InterlockedHelper.CacheNoLock(ref _baseType, () => Importer.GetTypeSymbol(Definition.UnderlyingType.ResolvedType) as IConcreteTypeSymbol);
        IConcreteTypeSymbol _baseType;

        public abstract bool IsBoundToType { get; }
        public abstract bool IsNested { get; }

        /// <summary>
        /// Primitive types get a fixed widening list in place of their metadata base types. Each
        /// listed type is one the value may stand in for, such as Int32 yielding Float32, Float64,
        /// Integer64 and UnsignedInteger64. Float64 leads only to Object. The smaller the type, the
        /// longer its list; Boolean lists every numeric type.
        /// </summary>
        protected override IEnumerable<IConcreteTypeSymbol> GetDirectSuperTypes()
        {
            var platformTypes = Importer.PlatformTypes;
            switch (Definition.TypeCode)
            {
                case PrimitiveTypeCode.Float64:
                    yield return platformTypes.Object;
                    break;

                case PrimitiveTypeCode.Float32:
                    yield return platformTypes.Float64;
                    break;

                case PrimitiveTypeCode.Int64:
                case PrimitiveTypeCode.UInt64:
                    yield return platformTypes.Float32;
                    yield return platformTypes.Float64;
                    break;

                case PrimitiveTypeCode.Char:
                case PrimitiveTypeCode.Int16:
                    yield return platformTypes.Float32;
                    yield return platformTypes.Float64;
                    yield return platformTypes.Integer64;
                    yield return platformTypes.UnsignedInteger64;
                    yield return platformTypes.Integer32;
                    yield return platformTypes.UnsignedInteger32;
                    break;

                case PrimitiveTypeCode.UInt16:
                    yield return platformTypes.Float32;
                    yield return platformTypes.Float64;
                    yield return platformTypes.Integer64;
                    yield return platformTypes.UnsignedInteger64;
                    yield return platformTypes.Integer32;
                    yield return platformTypes.UnsignedInteger32;
                    yield return platformTypes.Char;
                    break;

                case PrimitiveTypeCode.Int32:
                case PrimitiveTypeCode.UInt32:
                    yield return platformTypes.Float32;
                    yield return platformTypes.Float64;
                    yield return platformTypes.Integer64;
                    yield return platformTypes.UnsignedInteger64;
                    break;

                case PrimitiveTypeCode.Int8:
                case PrimitiveTypeCode.UInt8:
                    yield return platformTypes.Float32;
                    yield return platformTypes.Float64;
                    yield return platformTypes.Integer64;
                    yield return platformTypes.UnsignedInteger64;
                    yield return platformTypes.Integer32;
                    yield return platformTypes.UnsignedInteger32;
                    yield return platformTypes.Char;
                    yield return platformTypes.Integer16;
                    yield return platformTypes.UnsignedInteger16;
                    break;

                case PrimitiveTypeCode.Boolean:
                    yield return platformTypes.Float32;
                    yield return platformTypes.Float64;
                    yield return platformTypes.Integer64;
                    yield return platformTypes.UnsignedInteger64;
                    yield return platformTypes.Integer32;
                    yield return platformTypes.UnsignedInteger32;
                    yield return platformTypes.Char;
                    yield return platformTypes.Integer16;
                    yield return platformTypes.UnsignedInteger16;
                    yield return platformTypes.Byte;
                    yield return platformTypes.SignedByte;
                    break;

                // Non-primitive types yield, in order: the base type (enums only), the inherited
                // super types, and, when the importer enables it, the targets of implicit
                // conversion operators.
                default:
                    if (Definition.IsEnum)
                        yield return BaseType;

                    foreach (var t in base.GetDirectSuperTypes())
                    {
                        yield return t;
                    }

                    if (Importer.ImplicitOpAsSubtype)
                    {
                        foreach (var t in GetSuperTypesFromImplicitConversions())
                        {
                            yield return t;
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Takes each op_Implicit whose first input type equals this symbol and returns its output
        /// type when that is a concrete type. Reading OperationDefinitions here means super types
        /// depend on the operation list being buildable.
        /// </summary>
        IEnumerable<IConcreteTypeSymbol> GetSuperTypesFromImplicitConversions()
        {
            var implicitName = Host.NameTable.OpImplicit;
            var op = OperationDefinitions.OfType<ImportedMethodOperationDefinitionSymbol>().Where(o => o.Definition.Name == implicitName); 
            foreach (var o in op)
                if (Equals(o.Inputs.ElementAtOrDefault(0)?.Type))
                    if (o.Outputs.ElementAtOrDefault(0)?.Type is IConcreteTypeSymbol ct)
                        yield return ct;
        }

        /// <summary>
        /// Visitor double dispatch: the visitor's overload is chosen by this static type.
        /// </summary>
        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit(this);
    }

    /// <summary>
    /// A type declared directly in a namespace: it is not nested, has no containing type, and its
    /// category comes from its namespace's full name.
    /// </summary>
    sealed class ImportedNamespaceTypeSymbol : ImportedConcreteTypeSymbol
    {
        public ImportedNamespaceTypeSymbol(Importer importer, INamespaceTypeDefinition typeDefinition) : base(importer, typeDefinition)
        {
        }

        protected override CategoryAndSmell GetCategory()
        {
            return GetCategoryAndSmellForFullName(TypeHelper.GetNamespaceName(TypeHelper.GetDefiningNamespace((INamedTypeDefinition)Definition), NameFormattingOptions.None), true);
        }

        public new INamespaceTypeDefinition Definition => base.Definition as INamespaceTypeDefinition;
        public override ImportedConcreteTypeSymbol ContainingType => null;

        public override bool IsBoundToType => false;

        public override bool IsNested => false;
    }

    /// <summary>
    /// A type declared inside another type; it takes its category from the containing type's
    /// default node category.
    /// </summary>
    sealed class ImportedNestedTypeSymbol : ImportedConcreteTypeSymbol
    {
        public ImportedNestedTypeSymbol(Importer importer, INestedTypeDefinition typeDefinition) : base(importer, typeDefinition)
        {
        }

        protected override CategoryAndSmell GetCategory() => ContainingType.DefaultCategoryForNodes;
        public new INestedTypeDefinition Definition => base.Definition as INestedTypeDefinition;

        ImportedConcreteTypeSymbol _containingType;
        /// <summary>
        /// The containing type is looked up through the importer on first use; `as` yields null if
        /// the importer returns a non-concrete symbol.
        /// </summary>
        public override ImportedConcreteTypeSymbol ContainingType => InterlockedHelper.CacheNoLock(ref _containingType, () => Importer.GetImportedTypeSymbol(Definition.ContainingTypeDefinition) as ImportedConcreteTypeSymbol);


        public override bool IsBoundToType => true;

        public override bool IsNested => true;
    }

    /// <summary>
    /// Symbol for a CLR array type, reported under the System namespace category and the core
    /// library as its source.
    /// </summary>
    sealed class ImportedArrayTypeSymbol : ImportedConcreteTypeSymbol
    {
        public ImportedArrayTypeSymbol(Importer importer, IArrayType typeDefinition) : base(importer, typeDefinition)
        {
        }

        protected override CategoryAndSmell GetCategory() => GetCategoryAndSmellForFullName(typeof(Array).Namespace, true);

        /// <summary>
        /// Rank 1 gives "Array`1"; rank 2 gives "MultiDimArray2`1". The `1 suffix matches the
        /// single element type parameter.
        /// </summary>
        protected override string GetName()
        {
            var rank = Definition.Rank;
            if (rank == 1)
                return "Array`1";

            return $"MultiDimArray{rank}`1";
        }

        public new IArrayType Definition => base.Definition as IArrayType;
        public override ImportedConcreteTypeSymbol ContainingType => null;

        public override bool IsBoundToType => false;

        public override bool IsNested => false;

        public override ElementKind Kind => ElementKind.ArrayType;

        public override ModuleSymbolSource SymbolSource => Importer.CoreLib;

        public override uint Rank => Definition.Rank;
    }

}
