/*
 * Wraps a Roslyn type symbol as a VL concrete type, deriving its name, category, kind flags and
 * smell from the Roslyn symbol and its attributes. Its member lists (fields, nested types,
 * operation definitions, type parameters) are built on first access and cached in
 * default-initialized ImmutableArrays, while attribute-derived values are cached in Optional or
 * nullable fields. Operation definitions combine synthesized operator nodes for primitive, enum
 * and array types with nodes built from public methods, properties, fields and events. SetKind and
 * UpdateMembers reset or re-categorize operations only once the operation list has been built.
 * IsUnused walks supertypes recursively and guards against cycles with a per-thread set of visited
 * types.
 */
using Microsoft.CodeAnalysis;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Lang.Symbols;
using VL.Core;
using VL.Core.Import;
using VL.Core.Utils;
using VL.Lang.Symbols.Mutable;
using OperationDefinitionSymbol = VL.Lang.Symbols.Mutable.OperationDefinitionSymbol;
using VL.Model;
using VL.Lang;
using System.Xml;
using ISymbol = VL.Lang.Symbols.ISymbol;
using ITypeParameterSymbol = VL.Lang.Symbols.ITypeParameterSymbol;
using ITypeSymbol = Microsoft.CodeAnalysis.ITypeSymbol;

namespace VL.Lang.Platforms.Roslyn
{
    sealed class ImportedConcreteTypeSymbol : ImportedTypeSymbol<ITypeSymbol>, IConcreteTypeSymbol, ITypeWithPreDefinedDefaultOperation
    {
        /// <summary>
        /// Slots are computed by the shared interface default helper, which is passed this type.
        /// </summary>
        global::System.Collections.Immutable.ImmutableArray<global::VL.Lang.Symbols.ISlotSymbol> global::VL.Lang.Symbols.IConcreteTypeSymbol.Slots => global::VL.Lang.Symbols.IConcreteTypeSymbolDefaults.Slots(this);

        /// <summary>
        /// Properties are computed by the shared interface default helper, which is passed this
        /// type.
        /// </summary>
        global::System.Collections.Immutable.ImmutableArray<global::VL.Lang.Symbols.IPropertySymbol> global::VL.Lang.Symbols.IConcreteTypeSymbol.Properties => global::VL.Lang.Symbols.IConcreteTypeSymbolDefaults.Properties(this);

        /// <summary>
        /// Holds the first imported method operation whose Roslyn method carries the platform's
        /// CreateDefault attribute, or null if no method has it. Reading it enumerates
        /// OperationDefinitions, so the first read of DefaultOperation forces the operation list to
        /// be built.
        /// </summary>
        internal Lazy<IOperationDefinitionSymbol?> _defaultOperation;
        internal VL.Core.UniqueId _lastForwarder;

        public ImportedConcreteTypeSymbol(ISymbolSource symbolSource, ISymbol? parent, ITypeSymbol symbol)
            : base(symbolSource, parent, symbol)
        {
            _appendNameToNodeCategory = true;

            // The Lazy only stores the lookup, so the constructor does not enumerate members; the
            // search runs on the first read of DefaultOperation.
            _defaultOperation = new Lazy<IOperationDefinitionSymbol?>(() => this.OperationDefinitions.FirstOrDefault(o => o is ImportedMethodOperationDefinitionSymbol m && m.Symbol.GetAttribute(this.Platform.CreateDefaultAttribute) is not null));
        }

        /// <summary>
        /// The name is the base class's NameAndVersion value, not Symbol.Name, so the array names
        /// and attribute renames from GetNameAndVersion appear here.
        /// </summary>
        public sealed override string Name => NameAndVersion;
        /// <summary>
        /// Read by GetNameAndVersion, where an ImportTypeAttribute with a non-blank Name supplies
        /// the name, and by GetCategory, which passes the namespace through its GetCategory.
        /// </summary>
        public ImportAttribute? ImportAttribute { get; init; }
        /// <summary>
        /// A definition has no type arguments; IsTypeInstance is false and the explicit Definition
        /// is null as well.
        /// </summary>
        public ImmutableArray<VL.Lang.Symbols.ITypeSymbol> Arguments => ImmutableArray<VL.Lang.Symbols.ITypeSymbol>.Empty;
        /// <summary>
        /// Resolves the Roslyn containing type through the provider; the 'as' cast yields null when
        /// the provider returns anything other than an imported concrete type.
        /// </summary>
        public ImportedConcreteTypeSymbol? ContainingType => SymbolSourceProvider.GetTypeSymbol(Symbol.ContainingType, false) as ImportedConcreteTypeSymbol;

        private ImmutableArray<ImportedFieldDefinitionSymbol> _fields;
        /// <summary>
        /// Built once from CreateFields. IsDefault marks the not-yet-built state, which keeps it
        /// apart from a computed empty list.
        /// </summary>
        public ImmutableArray<ImportedFieldDefinitionSymbol> Fields => _fields.IsDefault ? _fields.Init(CreateFields()) : _fields;

        /// <summary>
        /// Optional keeps "computed, result null" apart from "not computed yet", so a type without
        /// the attribute is scanned only once.
        /// </summary>
        private Microsoft.CodeAnalysis.Optional<IMonadicTypeFilter?> _monadicTypeFilter;
        public IMonadicTypeFilter? MonadicTypeFilter
        {
            get
            {
                //https://github.com/dotnet/csharplang/blob/main/proposals/csharp-11.0/generics-support-for-attributes.md#constructed-types
                IMonadicTypeFilter? Compute()
                {
                    // Matches the attribute by full metadata name and keeps only attributes whose
                    // first constructor argument is a non-generic named type. ElementAtOrDefault
                    // lets an attribute with no constructor arguments fall through instead of
                    // throwing.
                    var filterType = Symbol.GetAttributes()
                        .Where(a => a.AttributeClass!.GetFullMetadataName() == typeof(MonadicTypeFilterAttribute).FullName)
                        .Where(a => a.ConstructorArguments.ElementAtOrDefault(0).Value is INamedTypeSymbol t && !t.IsGenericType)
                        .Select(i => i.ConstructorArguments[0].Value as INamedTypeSymbol)
                        .Select(t => SymbolSourceProvider.GetClrType(t!))
                        .FirstOrDefault();

                    // The resolved CLR type is instantiated through its parameterless constructor;
                    // if the instance is not an IMonadicTypeFilter, the 'as' cast gives null.
                    if (filterType is not null)
                        return Activator.CreateInstance(filterType) as IMonadicTypeFilter;

                    return null;
                }

                // Stores the result even when it is null, so later reads skip the attribute scan.
                return _monadicTypeFilter.HasValue ? _monadicTypeFilter.Value : (_monadicTypeFilter = new Microsoft.CodeAnalysis.Optional<IMonadicTypeFilter?>(Compute())).Value;
            }
        }

        private IConcreteTypeSymbol? _enumUnderlyingType;
        public IConcreteTypeSymbol EnumUnderlyingType
        {
            get
            {
                // For an enum this returns the provider's symbol for its underlying integral type,
                // for example Int32 for a plain enum; every other type gets Dummy.TypeSymbol.
                IConcreteTypeSymbol Compute()
                {
                    if (Symbol is INamedTypeSymbol n && n.EnumUnderlyingType is not null)
                        return SymbolSourceProvider.GetTypeSymbol(n.EnumUnderlyingType, false);
                    
                    return Dummy.TypeSymbol;
                }
                return _enumUnderlyingType ??= Compute();
            }
        }

        /// <summary>
        /// True for nested types, the same condition as IsNested.
        /// </summary>
        public bool IsBoundToType => Symbol.ContainingType is not null;
        /// <summary>
        /// Also true for arrays, since CreateParameters gives them a synthesized TElement
        /// parameter.
        /// </summary>
        public bool IsGeneric => Parameters.Any();
        /// <summary>
        /// Reads the ImmutableTypeFlag that GetKind adds.
        /// </summary>
        public bool IsImmutableDefinition => Kind.HasFlagFast(ElementKind.ImmutableTypeFlag);

        bool? _isMonadic;
        /// <summary>
        /// Result of ComputeIsMonadic, cached in the nullable _isMonadic after the first read.
        /// </summary>
        public bool ImplementsMonadicValueInterfaceDirectly
        {
            get
            {
                if (_isMonadic.HasValue)
                    return _isMonadic.Value;

                var value = ComputeIsMonadic();
                _isMonadic = value;
                return value;
            }
        }

        /// <summary>
        /// Extends the base kind with ImmutableTypeFlag for records and record structs, for names
        /// starting with Immutable or IImmutable, and for types assignable to the platform's
        /// DynamicEnum type. The branches are checked in that order and the first match wins. The
        /// name test uses Name, the possibly attribute-renamed NameAndVersion: a type named
        /// ImmutableStack gets the flag, while a type renamed to Stack by attribute does not.
        /// </summary>
        protected override ElementKind GetKind()
        {
            var kind = base.GetKind();

            // https://github.com/dotnet/roslyn/issues/45777 
            if (Helpers.IsRecordOrRecordStruct(Symbol))
            {
                kind |= ElementKind.ImmutableTypeFlag;
            }
            else if (Name.StartsWith("Immutable") || Name.StartsWith("IImmutable"))
            {
                kind |= ElementKind.ImmutableTypeFlag;
            }
            else if (((IConcreteTypeSymbol)this).IsAssignableTo(this.SymbolSourceProvider.PlatformTypes.DynamicEnum, false))
            {
                kind |= ElementKind.ImmutableTypeFlag;
            }
            
            return kind;
        }

        /// <summary>
        /// Pins of the operations depend on the type's kind. They are reset only when an earlier
        /// kind existed, the kind actually changed and the operation list is already built;
        /// operations created later pick up the new kind on their own. The base setter runs after
        /// the reset.
        /// </summary>
        protected override void SetKind(ElementKind? old, ElementKind value)
        {
            // If the kind changed we must reset all pins, that dependent on it
            if (old is not null && old != value && !_operations.IsDefault)
            {
                foreach (var op in OperationDefinitions.OfType<ImportedOperationDefinitionSymbol>())
                {
                    op.ResetPins();
                }
            }

            base.SetKind(old, value);
        }

        /// <summary>
        /// Re-applies categories once the type's own category may have changed. The mutable
        /// operations, which are the synthesized operator and array nodes, get the current
        /// DefaultCategoryForNodes as their parent category and drop their own node default.
        /// Imported operations that implement IResetFlags are reset instead. If the operation list
        /// was never built, there is nothing to update.
        /// </summary>
        internal void UpdateMembers()
        {
            if (!_operations.IsDefault)
            {
                foreach (var o in _operations)
                {
                    if (o is VL.Lang.Symbols.Mutable.OperationDefinitionSymbol m)
                    {
                        m.ParentCategory = DefaultCategoryForNodes;
                        m.DefaultCategoryForNodes = null;
                    }
                    // Reset pins of compiled operations not to screw up outputs
                    else if (o is IResetFlags importedOperation)
                    {
                        importedOperation.Reset();
                    }
                }
            }
        }

        // Needed to avoid stack overflow when IsUnused is checked recursively
        [ThreadStatic]
        static HashSet<IConcreteTypeSymbol>? _seenTypes;

        public bool IsNested => Symbol.ContainingType != null;
        public bool IsTypeInstance => false;
        public bool IsValueType => Symbol.IsValueType;
        public bool IsUnmanagedType => Symbol.IsUnmanagedType;
        public bool IsAbstract => Symbol.IsAbstract;
        public bool IsInterface => Symbol.TypeKind == TypeKind.Interface;
        /// <summary>
        /// Object, ValueType and Array are rejected outright. Otherwise only unsealed reference
        /// types qualify: string is sealed and gives false, while an interface gives true.
        /// </summary>
        public bool IsAllowedInTypeConstraint
        {
            get
            {
                switch (Symbol.SpecialType)
                {
                    case Microsoft.CodeAnalysis.SpecialType.System_Object:
                    case Microsoft.CodeAnalysis.SpecialType.System_ValueType:
                    case Microsoft.CodeAnalysis.SpecialType.System_Array:
                        return false;
                }
                return Symbol.IsReferenceType && !Symbol.IsSealed;
            }
        }
        public bool IsSealed => Symbol.IsSealed;
        public bool IsRefLikeType => Symbol.IsRefLikeType;
        public bool IsStatic => Symbol.IsStatic;
        /// <summary>
        /// Covers value tuples through IsTupleType and any type whose simple name is Tuple, such as
        /// System.Tuple`2, whose Name is Tuple.
        /// </summary>
        public bool IsTuple => Symbol.IsTupleType || Symbol.Name == "Tuple";

        /// <summary>
        /// Requires both an interface and the platform's AdaptiveInterface attribute on the Roslyn
        /// symbol.
        /// </summary>
        public bool IsAdaptiveInterface => Symbol.TypeKind == TypeKind.Interface && Symbol.GetAttribute(this.Platform.AdaptiveInterfaceAttribute) is not null;

        bool? _isUnused;
        /// <summary>
        /// A type counts as unused if the base says so, if any direct supertype is unused, or, for
        /// interfaces, if any imported node operation has types that cannot be resolved. For
        /// example, with class A : B where B is unused, A is unused too. Each type caches its own
        /// answer in _isUnused.
        /// </summary>
        public override bool IsUnused
        {
            get
            {
                bool GetIsUnused()
                {
                    // Only the outermost call on this thread finds no set, so only that call owns
                    // it and clears it in the finally block, even when an exception is thrown.
                    var isRoot = _seenTypes is null;
                    try
                    {
                        // A type reached a second time in the same walk reports not unused, which
                        // ends cycles such as interfaces that refer back to each other.
                        if (!(_seenTypes ??= new()).Add(this))
                            return false;

                        if (DirectSuperTypes.Any(t => t.IsUnused))
                            return true;

                        if (IsInterface && OperationDefinitions.OfType<IImportedNodeDefinitionSymbol>().Any(o => !o.TypesAreResolveable))
                            return true;

                        return false;
                    }
                    finally
                    {
                        if (isRoot)
                            _seenTypes = null;
                    }
                }

                return _isUnused.HasValue ? _isUnused.Value : (_isUnused = base.IsUnused || GetIsUnused()).Value;
            }
        }

        /// <summary>
        /// Dimension count for array symbols, for example 2 for int[,]; 0 for all other types.
        /// </summary>
        public uint Rank => Symbol is Microsoft.CodeAnalysis.IArrayTypeSymbol a ? (uint)a.Rank : 0;

        private ImmutableArray<ImportedConcreteTypeSymbol> _nestedTypes;
        /// <summary>
        /// Public nested types, resolved through the provider and cast to this class; built once
        /// like Fields.
        /// </summary>
        public ImmutableArray<ImportedConcreteTypeSymbol> NestedTypes => _nestedTypes.IsDefault ? _nestedTypes.Init(CreateNestedTypes()) : _nestedTypes;

        private ImmutableArray<IOperationDefinitionSymbol> _operations;
        /// <summary>
        /// Built once by CreateOperationDefinitions. SetKind and UpdateMembers test
        /// _operations.IsDefault to tell whether the list exists yet.
        /// </summary>
        public ImmutableArray<IOperationDefinitionSymbol> OperationDefinitions => _operations.IsDefault ? _operations.Init(CreateOperationDefinitions()) : _operations;

        private ImmutableArray<ITypeParameterSymbol> _parameters;
        public ImmutableArray<ITypeParameterSymbol> Parameters => _parameters.IsDefault ? _parameters.Init(CreateParameters()) : _parameters;

        /// <summary>
        /// Forces the Lazy set up in the constructor.
        /// </summary>
        public IOperationDefinitionSymbol? DefaultOperation => _defaultOperation.Value;

        /// <summary>
        /// VL.Core.Optional caches a null result as well, so a type without the attribute is
        /// scanned only once.
        /// </summary>
        private VL.Core.Optional<ProcessNodeAttribute?> _processNodeAttribute;
        public ProcessNodeAttribute? ProcessNodeAttribute
        {
            get
            {
                if (!_processNodeAttribute.HasValue)
                {
                    // https://github.com/dotnet/csharplang/blob/main/proposals/csharp-11.0/generics-support-for-attributes.md#constructed-types
                    var attribute = Symbol
                        .GetAttributes()
                        .FirstOrDefault(a => a.AttributeClass!.GetFullMetadataName() == typeof(ProcessNodeAttribute).FullName);

                    // The first attribute with a matching full metadata name is converted; the
                    // null-conditional call leaves null when none is found.
                    _processNodeAttribute = attribute?.ToProcessNodeAttribute();
                }

                return _processNodeAttribute.Value;
            }
        }

        private VL.Core.Optional<ProcessNodeFactoryAttribute?> _processNodeFactoryAttribute;
        public ProcessNodeFactoryAttribute? ProcessNodeFactoryAttribute
        {
            get
            {
                if (!_processNodeFactoryAttribute.HasValue)
                {
                    // https://github.com/dotnet/csharplang/blob/main/proposals/csharp-11.0/generics-support-for-attributes.md#constructed-types
                    var attribute = Symbol
                        .GetAttributes()
                        .FirstOrDefault(a => a.AttributeClass!.GetFullMetadataName() == typeof(ProcessNodeFactoryAttribute).FullName);

                    // The converter is given the provider's GetClrType, so it can turn the Roslyn
                    // types it encounters into CLR types.
                    _processNodeFactoryAttribute = attribute?.ToProcessNodeFactoryAttribute(SymbolSourceProvider.GetClrType);
                }

                return _processNodeFactoryAttribute.Value;
            }
        }

        #region Explicit Interface Implementations

        /// <summary>
        /// A definition has no generic definition of its own; instances are created from it.
        /// </summary>
        IConcreteTypeSymbol? IConcreteTypeSymbol.Definition => null;
        ImmutableArray<INodeDefinitionSymbol> IConcreteTypeSymbol.NodeParameters => ImmutableArray<INodeDefinitionSymbol>.Empty;
        /// <summary>
        /// CastUp reinterprets the array as the interface element type without copying it.
        /// </summary>
        ImmutableArray<IConcreteTypeSymbol> IConcreteTypeSymbol.NestedTypes => ImmutableArray<IConcreteTypeSymbol>.CastUp(NestedTypes);
        ImmutableArray<IFieldDefinitionSymbol> IConcreteTypeSymbol.Fields => ImmutableArray<IFieldDefinitionSymbol>.CastUp(Fields);
        public bool TypeParametersAreExplicitIfAny => true;
        IConcreteTypeSymbol? IConcreteTypeSymbol.ContainingType => ContainingType;

        #endregion

        /// <summary>
        /// Double dispatch: the visitor's Visit overload for this class is chosen at compile time.
        /// </summary>
        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        /// <summary>
        /// Arrays are named before any other rule and regardless of isOriginal: rank 1 gives
        /// Array`1 and rank 3 gives MultiDimArray3`1. For the non-original name, a name attribute
        /// wins first and then a non-blank ImportTypeAttribute name. Otherwise, foreign sources use
        /// MetadataName, for example List`1, and all others use Name, for example List.
        /// </summary>
        protected override NameAndVersion GetNameAndVersion(bool isOriginal)
        {
            if (Symbol is Microsoft.CodeAnalysis.IArrayTypeSymbol a)
                return new NameAndVersion(a.Rank == 1 ? "Array`1" : $"MultiDimArray{a.Rank}`1");

            if (!isOriginal)
            {
                var n = ImportHelper.GetNameFromAttribute(Symbol, Platform);
                if (n != null)
                    return n;

                if (ImportAttribute is ImportTypeAttribute importTypeAttribute)
                {
                    if (!string.IsNullOrWhiteSpace(importTypeAttribute.Name))
                        return importTypeAttribute.Name;
                }
            }

            if (SymbolSource.IsForeign)
                return new NameAndVersion(Symbol.MetadataName);

            return new NameAndVersion(Symbol.Name);
        }

        /// <summary>
        /// Adds Hidden to the base smell. When a ProcessNodeAttribute is present, the type is
        /// hidden unless it has a state output, and a factory attribute is not consulted. Otherwise
        /// a ProcessNodeFactoryAttribute hides the type unless it sets ImportClass.
        /// </summary>
        protected override SymbolSmell GetSmell()
        {
            bool IsHidden()
            {
                if (ProcessNodeAttribute is not null)
                    return !ProcessNodeAttribute.HasStateOutput;

                if (ProcessNodeFactoryAttribute is not null)
                    return !ProcessNodeFactoryAttribute.ImportClass;

                return false;
            }

            var result = base.GetSmell();

            if (IsHidden())
                result |= SymbolSmell.Hidden;

            return result;
        }

        /// <summary>
        /// Resolution order: the category attribute (non-original only), then arrays borrow
        /// Object's category, then nested types use their containing type's node category, then the
        /// global namespace maps to Root. Otherwise the namespace display string, for example
        /// System.Collections.Generic, is parsed as a full category name, after passing through
        /// ImportAttribute.GetCategory for the non-original category.
        /// </summary>
        protected override CategoryAndSmell GetCategory(bool isOriginal)
        {
            if (!isOriginal)
            {
                var c = ImportHelper.GetCategoryFromAttribute(Symbol, Platform);
                if (c != null)
                    return c;
            }

            if (Symbol is Microsoft.CodeAnalysis.IArrayTypeSymbol)
                return isOriginal ? PlatformTypes.Object.OriginalCategory : PlatformTypes.Object.ParentCategory;

            if (IsNested)
                return isOriginal ? ContainingType.OriginalDefaultCategoryForNodes : ContainingType.DefaultCategoryForNodes;

            var n = Symbol.ContainingNamespace;
            if (n.IsGlobalNamespace)
                return Category.GetCategoryAndSmell(Category.Root, default);

            var category = n.ToDisplayString();
            if (!isOriginal && ImportAttribute is not null)
                return Category.GetCategoryAndSmellForFullName(ImportAttribute.GetCategory(category), false);

            return Category.GetCategoryAndSmellForFullName(category);
        }

        /// <summary>
        /// Takes every public field symbol, static and constant ones included; for enums this also
        /// yields the enum members.
        /// </summary>
        IEnumerable<ImportedFieldDefinitionSymbol> CreateFields()
        {
            foreach (var p in ((INamespaceOrTypeSymbol)Symbol)
                .GetMembers()
                .OfType<IFieldSymbol>()
                .Where(f => f.DeclaredAccessibility == Accessibility.Public))
            {
                yield return new ImportedFieldDefinitionSymbol(this, p);
            }
        }

        /// <summary>
        /// Only publicly declared nested types are listed; each one is resolved through the
        /// provider so repeated lookups share symbols.
        /// </summary>
        IEnumerable<ImportedConcreteTypeSymbol> CreateNestedTypes()
        {
            foreach (var p in ((INamespaceOrTypeSymbol)Symbol)
                .GetTypeMembers()
                .Where(t => t.DeclaredAccessibility == Accessibility.Public))
            {
                yield return (ImportedConcreteTypeSymbol)SymbolSourceProvider.GetTypeSymbol(p, false);
            }
        }

        /// <summary>
        /// Builtin operator nodes come first, then one or more operations per public member, in
        /// declaration order. The pooled builder is returned to its pool by ToImmutableAndFree.
        /// </summary>
        ImmutableArray<IOperationDefinitionSymbol> CreateOperationDefinitions()
        {
            var operations = Pooled.GetArrayBuilder<IOperationDefinitionSymbol>();

            foreach (var o in GetBuiltinOperations())
                operations.Add(o);

            // For assemblies flagged as compiler generated, constructors are dropped, only methods
            // with the Element attribute are kept, and properties, fields and events are skipped.
            var isSourceGenerated = AssemblySymbolSource.IsCompilerGenerated;
            var isStruct = Symbol.IsValueType;

            foreach (var member in ((INamespaceOrTypeSymbol)Symbol).GetMembers())
            {
                if (member.DeclaredAccessibility != Accessibility.Public)
                    continue;

                // Skip following method types
                if (member is IMethodSymbol m)
                {
                    // Accessor methods are skipped here because properties and events are imported
                    // through their own symbols further down.
                    switch (m.MethodKind)
                    {
                        case MethodKind.PropertyGet:
                        case MethodKind.PropertySet:
                        case MethodKind.EventAdd:
                        case MethodKind.EventRemove:
                            continue;
                        // Struct constructors with parameters fall through to the remaining
                        // filters.
                        case MethodKind.Constructor when isStruct:
                            if (m.Parameters.Length == 0) // Struct parameterless constructor is not valid
                                continue;
                            break;
                    }

                    // Constructors of abstract types are skipped, since such types cannot be
                    // instantiated.
                    if (m.MethodKind == MethodKind.Constructor && Symbol.IsAbstract)
                        continue;

                    if (isSourceGenerated && m.MethodKind == MethodKind.Constructor)
                        continue;

                    // Methods that take or return pointer types are not imported.
                    if (m.ReturnType is IPointerTypeSymbol)
                        continue;

                    if (m.Parameters.Any(p => p.Type is IPointerTypeSymbol))
                        continue;

                    // Only show source generated methods which are marked explicitly
                    if (isSourceGenerated && m.GetAttribute(Platform.ElementAttribute) is null)
                        continue;

                    // Ordinary methods that cannot be referenced by name are dropped; other method
                    // kinds such as operators and constructors pass this check.
                    if (m.MethodKind == MethodKind.Ordinary && !m.CanBeReferencedByName)
                        continue;

                    var op = new ImportedMethodOperationDefinitionSymbol(this, m, isSourceGenerated);
                    operations.Add(op);
                }
                // Skip source generated ones as they have limited value and hide misuse of member access nodes
                else if (!isSourceGenerated)
                {
                    if (member is Microsoft.CodeAnalysis.IPropertySymbol p)
                    {
                        // Adds up to two operations, for the public getter and for a public
                        // non-init setter.
                        foreach (var op in GetPropertyGetAndSetOperations(p))
                            operations.Add(op);

                    }
                    else if (Symbol.TypeKind != TypeKind.Enum && member is IFieldSymbol f)
                    {
                        operations.Add(new ImportedFieldGetNodeDefinitionSymbol(this, f));
                        // Read-only fields get only a getter node.
                        if (!f.IsReadOnly)
                            operations.Add(new ImportedFieldSetNodeDefinitionSymbol(this, f));
                    }
                    else if (member is IEventSymbol e)
                    {
                        operations.Add(new ImportedEventOperationDefinitionSymbol(this, e, null));
                    }
                }
            }

            return operations.ToImmutableAndFree();
        }

        /// <summary>
        /// Synthesizes operator nodes from the type's SpecialType: logic operators for bool,
        /// arithmetic, comparison and bitwise operators for integral types and char, and arithmetic
        /// only for float and double. Enums and arrays get additional nodes after the switch. Every
        /// input and output pin is typed as this type, except that comparisons return the platform
        /// Boolean.
        /// </summary>
        IEnumerable<IOperationDefinitionSymbol> GetBuiltinOperations()
        {
            // Locals carries the Roslyn type into the static SetConst and RequireNumberType
            // helpers.
            var locals = new Locals { type = Symbol };
            switch (locals.type.SpecialType)
            {
                // Bool operations
                case Microsoft.CodeAnalysis.SpecialType.System_Boolean:
                    yield return CreateOp("NOT", "op_LogicalNot").WithInputs(this).WithOutputs(this);
                    yield return CreateOp("=", "op_Equality").WithInputs(this, this).WithOutputs(this);
                    yield return CreateOp("!=", "op_Inequality").WithInputs(this, this).WithOutputs(this);
                    yield return CreateOp("OR", "op_LogicalOr").WithInputs(this, this).WithOutputs(this);
                    yield return CreateOp("AND", "op_LogicalAnd").WithInputs(this, this).WithOutputs(this);
                    yield return CreateOp("XOR", "op_ExclusiveOr").WithInputs(this, this).WithOutputs(this);
                    break;
                // Integral number operations
                case Microsoft.CodeAnalysis.SpecialType.System_Char:
                case Microsoft.CodeAnalysis.SpecialType.System_SByte:
                case Microsoft.CodeAnalysis.SpecialType.System_Byte:
                case Microsoft.CodeAnalysis.SpecialType.System_Int16:
                case Microsoft.CodeAnalysis.SpecialType.System_UInt16:
                case Microsoft.CodeAnalysis.SpecialType.System_Int32:
                case Microsoft.CodeAnalysis.SpecialType.System_UInt32:
                case Microsoft.CodeAnalysis.SpecialType.System_Int64:
                case Microsoft.CodeAnalysis.SpecialType.System_UInt64:
                    yield return CreateOp("+ (Identity)", "op_UnaryPlus").WithInputs(this).WithOutputs(this);
                    // Within this group only UInt64 gets no negate node.
                    if (locals.type.SpecialType != Microsoft.CodeAnalysis.SpecialType.System_UInt64)
                        yield return CreateOp("- (Negate)", "op_UnaryNegation").WithInputs(this).WithOutputs(this);
                    yield return CreateOp("+", "op_Addition").WithInputs(this, this).WithOutputs(this);
                    yield return CreateOp("-", "op_Subtraction").WithInputs(this, this).WithOutputs(this);
                    // SetConst gives the pins a default constant of 1 in this type: both inputs
                    // for *, and only the divisor for DIV, / and MOD. For Int32 DIV, Inputs[1]
                    // defaults to 1, so an unconnected divisor is 1 rather than 0.
                    yield return SetConst(CreateOp("*", "op_Multiply").WithInputs(this, this).WithOutputs(this), ref locals);
                    yield return SetConst(CreateOp("DIV", "op_IntegerDivision").WithInputs(this, this).WithOutputs(this), ref locals);
                    yield return SetConst(CreateOp("MOD", "op_Modulus").WithInputs(this, this).WithOutputs(this), ref locals);
                    yield return CreateOp("=", "op_Equality").WithInputs(this, this).WithOutputs(PlatformTypes.Boolean);
                    yield return CreateOp("!=", "op_Inequality").WithInputs(this, this).WithOutputs(PlatformTypes.Boolean);
                    yield return CreateOp("<", "op_LessThan").WithInputs(this, this).WithOutputs(PlatformTypes.Boolean);
                    yield return CreateOp("<=", "op_LessThanOrEqual").WithInputs(this, this).WithOutputs(PlatformTypes.Boolean);
                    yield return CreateOp(">", "op_GreaterThan").WithInputs(this, this).WithOutputs(PlatformTypes.Boolean);
                    yield return CreateOp(">=", "op_GreaterThanOrEqual").WithInputs(this, this).WithOutputs(PlatformTypes.Boolean);
                    yield return CreateOp("~", "op_OnesComplement").WithInputs(this).WithOutputs(this);
                    yield return CreateOp("|", "op_BitwiseOr").WithInputs(this, this).WithOutputs(this);
                    yield return CreateOp("&", "op_BitwiseAnd").WithInputs(this, this).WithOutputs(this);
                    yield return CreateOp("^", "op_ExclusiveOr").WithInputs(this, this).WithOutputs(this);
                    yield return CreateOp("<<", "op_LeftShift").WithInputs(this, this).WithOutputs(this);
                    yield return CreateOp(">>", "op_RightShift").WithInputs(this, this).WithOutputs(this);
                    break;
                // Floating point number operations
                case Microsoft.CodeAnalysis.SpecialType.System_Single:
                case Microsoft.CodeAnalysis.SpecialType.System_Double:
                    yield return CreateOp("+ (Identity)", "op_UnaryPlus").WithInputs(this).WithOutputs(this);
                    yield return CreateOp("- (Negate)", "op_UnaryNegation").WithInputs(this).WithOutputs(this);
                    yield return CreateOp("+", "op_Addition").WithInputs(this, this).WithOutputs(this);
                    yield return CreateOp("-", "op_Subtraction").WithInputs(this, this).WithOutputs(this);
                    yield return SetConst(CreateOp("*", "op_Multiply").WithInputs(this, this).WithOutputs(this), ref locals);
                    yield return SetConst(CreateOp("/", "op_Division").WithInputs(this, this).WithOutputs(this), ref locals);
                    yield return SetConst(CreateOp("MOD", "op_Modulus").WithInputs(this, this).WithOutputs(this), ref locals);
                    break;
            }

            if (locals.type.TypeKind == TypeKind.Enum)
            {
                // The enum operators carry the Advanced smell.
                var smell = SymbolSmell.Advanced; // Smell enum operators
                yield return CreateOp("=", "op_Equality", smell).WithInputs(this, this).WithOutputs(PlatformTypes.Boolean);
                yield return CreateOp("!=", "op_Inequality", smell).WithInputs(this, this).WithOutputs(PlatformTypes.Boolean);
                yield return CreateOp("|", "op_BitwiseOr", smell).WithInputs(this, this).WithOutputs(this);
                yield return CreateOp("&", "op_BitwiseAnd", smell).WithInputs(this, this).WithOutputs(this);
                yield return CreateOp("^", "op_ExclusiveOr", smell).WithInputs(this, this).WithOutputs(this);
            }

            // Arrays get Length, GetItem and SetItem nodes.
            if (locals.type.TypeKind == TypeKind.Array)
                foreach (var op in CreateArrayOps())
                    yield return op;
        }

        /// <summary>
        /// Builds a static, foreign operator node whose MetadataName names the CLR operator method,
        /// for example op_Addition. It is placed in this type's node category, and its only
        /// application kind is OperationNode. The pins are added afterwards by WithInputs and
        /// WithOutputs, which must run before SetConst, because SetConst indexes Inputs[0] and
        /// Inputs[1].
        /// </summary>
        OperationDefinitionSymbol CreateOp(string name, string metadataName, SymbolSmell smell = default) => new OperationDefinitionSymbol(this, name, DefaultCategoryForNodes)
        {
            IsForeign = true,
            IsStatic = true,
            MemberType = MemberType.Operator,
            MetadataName = metadataName,
            Smell = smell,
            OriginalCategory = OriginalDefaultCategoryForNodes,
            ApplicationKinds = ImmutableArray<ElementKind>.Empty.Add(ElementKind.OperationNode),
        };

        /// <summary>
        /// Builds instance-bound array nodes, each with a state input and a state output of the
        /// instance type. Length adds an Integer32 output. GetItem takes an Integer32 index and
        /// outputs the element type, and SetItem takes an index and a value of the element type.
        /// GetItem and SetItem use the indexer metadata name Item. All three are placed in the
        /// original node category.
        /// </summary>
        IEnumerable<OperationDefinitionSymbol> CreateArrayOps()
        {
            var length = new OperationDefinitionSymbol(this, "Length", OriginalDefaultCategoryForNodes)
            {
                IsForeign = true,
                IsBoundToType = true,
                TypeParameters = ImmutableArray<ITypeParameterSymbol>.Empty,
                MemberType = MemberType.PropertyGetter,
            };
            // The pin arrays are immutable, so each Add result is assigned back; the order of the
            // Add calls is the order of the pins.
            length.Inputs = length.Inputs.Add(new PinDefinitionSymbol(length, ElementKind.StateInputPin, "Input", this.GetInstanceType()));
            length.Outputs = length.Outputs.Add(new PinDefinitionSymbol(length, ElementKind.StateOutputPin, "Output", this.GetInstanceType()));
            length.Outputs = length.Outputs.Add(new PinDefinitionSymbol(length, ElementKind.OutputPin, "Length", PlatformTypes.Integer32));

            yield return length;

            var getItem = new OperationDefinitionSymbol(this, "GetItem", OriginalDefaultCategoryForNodes)
            {
                IsForeign = true,
                IsBoundToType = true,
                TypeParameters = ImmutableArray<ITypeParameterSymbol>.Empty,
                MemberType = MemberType.IndexerGetter,
                MetadataName = "Item"
            };
            getItem.Inputs = getItem.Inputs.Add(new PinDefinitionSymbol(getItem, ElementKind.StateInputPin, "Input", this.GetInstanceType()));
            getItem.Inputs = getItem.Inputs.Add(new PinDefinitionSymbol(getItem, ElementKind.InputPin, "Index", PlatformTypes.Integer32));
            getItem.Outputs = getItem.Outputs.Add(new PinDefinitionSymbol(getItem, ElementKind.StateOutputPin, "Output", this.GetInstanceType()));
            getItem.Outputs = getItem.Outputs.Add(new PinDefinitionSymbol(getItem, ElementKind.OutputPin, "Item", this.GetElementType()));

            yield return getItem;

            var setItem = new OperationDefinitionSymbol(this, "SetItem", OriginalDefaultCategoryForNodes)
            {
                IsForeign = true,
                IsBoundToType = true,
                TypeParameters = ImmutableArray<ITypeParameterSymbol>.Empty,
                MemberType = MemberType.IndexerSetter,
                MetadataName = "Item"
            };
            setItem.Inputs = setItem.Inputs.Add(new PinDefinitionSymbol(setItem, ElementKind.StateInputPin, "Input", this.GetInstanceType()));
            setItem.Inputs = setItem.Inputs.Add(new PinDefinitionSymbol(setItem, ElementKind.InputPin, "Index", PlatformTypes.Integer32));
            setItem.Inputs = setItem.Inputs.Add(new PinDefinitionSymbol(setItem, ElementKind.InputPin, "Value", this.GetElementType()));
            setItem.Outputs = setItem.Outputs.Add(new PinDefinitionSymbol(setItem, ElementKind.StateOutputPin, "Output", this.GetInstanceType()));

            yield return setItem;
        }

        /// <summary>
        /// Gets the get and set operations for a property.
        /// </summary>
        /// <param name="property">The property to get operations for.</param>
        /// <returns>The property get and set operations.</returns>
        IEnumerable<IOperationDefinitionSymbol> GetPropertyGetAndSetOperations(Microsoft.CodeAnalysis.IPropertySymbol property)
        {
            var getMethod = property.GetMethod;
            if (getMethod is not null && getMethod.DeclaredAccessibility == Accessibility.Public)
                yield return new ImportedPropertyOperationDefinitionSymbol(this, getMethod, property);

            var setMethod = property.SetMethod;
            if (setMethod is not null && setMethod.DeclaredAccessibility == Accessibility.Public && !setMethod.IsInitOnly)
                yield return new ImportedPropertyOperationDefinitionSymbol(this, setMethod, property);
        }

        /// <summary>
        /// Arrays yield a single synthesized TElement parameter; named types yield one parameter
        /// per Roslyn type parameter, for example two for Dictionary&lt;TKey, TValue&gt;.
        /// </summary>
        IEnumerable<ITypeParameterSymbol> CreateParameters()
        {
            if (Symbol is Microsoft.CodeAnalysis.IArrayTypeSymbol)
                yield return new TypeParameterSymbol(this, "TElement", true);

            if (Symbol is INamedTypeSymbol n)
            {
                foreach (var x in n.TypeParameters)
                {
                    yield return new ImportedTypeParameterSymbol(SymbolSource, this, x);
                }
            }
        }

        /// <summary>
        /// When this symbol is an array and the given type is generic, the provider's symbol for
        /// that type's ConstructedFrom definition is instantiated with this array's TElement
        /// parameter. Every other case goes to the base implementation.
        /// </summary>
        protected override IConcreteTypeSymbol MakeInstanceType(INamedTypeSymbol t)
        {
            if (Symbol is Microsoft.CodeAnalysis.IArrayTypeSymbol && t.IsGenericType)
                return SymbolSourceProvider.GetTypeSymbol(t.ConstructedFrom, false).CreateInstance(Parameters);

            return base.MakeInstanceType(t);
        }

        /// <summary>
        /// Checks only direct supertypes: the type counts when one of them is a constructed
        /// instance of the platform's IMonadicValue&lt;T&gt; definition. An implementation
        /// inherited through a base class is not detected.
        /// </summary>
        bool ComputeIsMonadic()
        {
            var monadicObservableBase = this.PlatformTypes.IMonadicValueOfT;
            foreach (var b in this.DirectSuperTypes)
            {
                if (b.IsTypeInstance && b.Definition == monadicObservableBase)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Chooses the pins to preset from the operation name; any other name leaves the pins
        /// untouched. The same operation is returned so the call can be used inside a yield return.
        /// </summary>
        static OperationDefinitionSymbol SetConst(OperationDefinitionSymbol op, ref Locals locals)
        {
            switch (op.Name)
            {
                case "/":
                case "DIV":
                case "MOD":
                    SetConst(op.Inputs[1], ref locals);
                    break;
                case "*":
                    SetConst(op.Inputs[0], ref locals);
                    SetConst(op.Inputs[1], ref locals);
                    break;
            }
            return op;
        }

        /// <summary>
        /// The pin is cast to the concrete PinDefinitionSymbol to set its default value from the
        /// type's constant 1.
        /// </summary>
        static void SetConst(IPinDefinitionSymbol pin, ref Locals locals)
        {
            ((PinDefinitionSymbol)pin).Value = CompileTimeValue.From(RequireNumberType(ref locals));
        }

        /// <summary>
        /// Returns 1 boxed as the exact CLR type of the Roslyn special type, for example (ushort)1
        /// for UInt16 and 1L for Int64, so the constant's type matches the pin. Boolean maps to
        /// true, and any type not listed throws NotImplementedException.
        /// </summary>
        static object RequireNumberType(ref Locals locals)
        {
            switch (locals.type.SpecialType)
            {
                case Microsoft.CodeAnalysis.SpecialType.System_Boolean:
                    return true;
                case Microsoft.CodeAnalysis.SpecialType.System_SByte:
                    return (sbyte)1;
                case Microsoft.CodeAnalysis.SpecialType.System_Byte:
                    return (byte)1;
                case Microsoft.CodeAnalysis.SpecialType.System_Int16:
                    return (short)1;
                case Microsoft.CodeAnalysis.SpecialType.System_UInt16:
                    return (ushort)1;
                case Microsoft.CodeAnalysis.SpecialType.System_Int32:
                    return 1;
                case Microsoft.CodeAnalysis.SpecialType.System_UInt32:
                    return 1u;
                case Microsoft.CodeAnalysis.SpecialType.System_Int64:
                    return 1L;
                case Microsoft.CodeAnalysis.SpecialType.System_UInt64:
                    return 1UL;
                case Microsoft.CodeAnalysis.SpecialType.System_Decimal:
                    return decimal.One;
                case Microsoft.CodeAnalysis.SpecialType.System_Single:
                    return 1f;
                case Microsoft.CodeAnalysis.SpecialType.System_Double:
                    return 1d;
                case Microsoft.CodeAnalysis.SpecialType.System_Char:
                    return '\x01';
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Holds the Roslyn type read by the static helpers.
        /// </summary>
        private struct Locals
        {
            public ITypeSymbol type;
        }

        static readonly object s_SafeToModifyLock = new();
    }
}
