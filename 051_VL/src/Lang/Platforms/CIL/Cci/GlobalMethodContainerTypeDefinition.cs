/*
 * Describes, for the Microsoft.Cci code model, a public static class that collects a category's
 * global VL operations as methods, with the private helper types those operations need as nested
 * types and the static fields produced by ImplementationHelpers. The constructor registers the
 * instance in the document's namespace for its category, so creating it is enough to place it in
 * that namespace. Most metadata answers are constants describing a non-generic, abstract, sealed
 * class. The costly parts (name, interned key, CLR type, nested types, fields) are computed on
 * first access through CacheNoLock and kept in the F-prefixed fields. ReleaseCachedProperties
 * passes cache release on to the nested types and patched methods.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.Cci;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Platforms.CIL.Cci
{
    using Cci = Microsoft.Cci.MutableCodeModel;
    using Mce = Microsoft.Cci.MutableCodeModel.ExpressionExtensions;

    sealed partial class GlobalMethodContainerTypeDefinition : INamespaceTypeDefinition, IEmittedTypeDefinition
    {
        /// <summary>
        /// The namespace is resolved and stored before the instance adds itself to that namespace's
        /// Members, so anything that enumerates the namespace right away already sees a type whose
        /// ContainingUnitNamespace is set.
        /// </summary>
        public GlobalMethodContainerTypeDefinition(CilDocument document, Category category, ImmutableArray<IOperationDefinitionSymbol> operations)
        {
            Document = document;
            Category = category;
            FContainingUnitNamespace = document.GetOrAddNamespace(category);
            FContainingUnitNamespace.Members.Add(this);
            Operations = operations;
        }

        public CilCompilation Compilation => Document.Compilation;
        public CilDocument Document { get; }

        public Category Category { get; }
        public ImmutableArray<IOperationDefinitionSymbol> Operations { get; }

        public HostEnvironment Host => Document.CciHost;

        /// <summary>
        /// On first access the compilation is asked for the runtime Type matching this definition,
        /// and the answer is kept in FClrDefinition.
        /// </summary>
        public Type ClrDefinition => this.FClrDefinition.CacheNoLock(() => Compilation.GetClrType(this));
        Type FClrDefinition;

        Scope FStaticScope;

        public bool IsRuntimeSupportEnabled => Document.IsRuntimeSupportEnabled;

        public NameProvider NameProvider
        {
            // Built over the host's name table on first access; this is separate from
            // Compilation.NameProvider, which produces the type's own name.
            get => FNameProvider.CacheNoLock(() => new NameProvider(Host.NameTable));
        }
        private NameProvider FNameProvider;

        /// <summary>
        /// Empty because the type declares no generic parameters, so symbol types map to CCI types
        /// without any substitution.
        /// </summary>
        public IReadOnlyDictionary<ITypeParameterSymbol, IGenericParameter> ParameterMap => ImmutableDictionary<ITypeParameterSymbol, IGenericParameter>.Empty;

        public IElement Element => Document.Document;

        public IAliasForType AliasForType => Dummy.AliasForType;
        public ushort Alignment => 0;
        public IEnumerable<ITypeReference> BaseClasses => Enumerable.Empty<ITypeReference>();
        public INamespaceDefinition Container { get => ContainingUnitNamespace; }
        public INamespaceDefinition ContainingNamespace => ContainingUnitNamespace;
        public IScope<INamespaceMember> ContainingScope => ContainingUnitNamespace;
        /// <summary>
        /// Whatever namespace in the document it would end up in.
        /// </summary>
        public IUnitNamespace ContainingUnitNamespace => FContainingUnitNamespace;
        Cci.UnitNamespace FContainingUnitNamespace;
        public IEnumerable<IEventDefinition> Events => Enumerable.Empty<IEventDefinition>();
        public IEnumerable<IMethodImplementation> ExplicitImplementationOverrides => Enumerable.Empty<IMethodImplementation>();
        public IEnumerable<IFieldDefinition> Fields => FFields.CacheNoLock(CreateFields);
        public ushort GenericParameterCount => 0;
        public IEnumerable<IGenericTypeParameter> GenericParameters => Enumerable.Empty<IGenericTypeParameter>();
        public bool HasDeclarativeSecurity => false;
        public IGenericTypeInstanceReference InstanceType => null;
        public IEnumerable<ITypeReference> Interfaces => Enumerable.Empty<ITypeReference>();
        /// <summary>
        /// The host's intern factory assigns the key on first access; the nullable field records
        /// whether it has been computed yet.
        /// </summary>
        public uint InternedKey => FInternedKey.CacheNoLock(() => Host.InternFactory.GetTypeReferenceInternedKey(this));
        uint? FInternedKey;

        /// <summary>
        /// Abstract together with sealed is how CIL encodes a static class: no instances can be
        /// created and nothing can derive from it, which fits Constructor being null.
        /// </summary>
        public bool IsAbstract => true;
        public bool IsAlias => false;
        /// <summary>
        /// Lets the runtime run the type initializer at any time before the first static field
        /// access, rather than exactly at first use of the type.
        /// </summary>
        public bool IsBeforeFieldInit => true;
        public bool IsClass => true;
        public bool IsComObject => false;
        public bool IsDelegate => false;
        public bool IsEnum => false;
        public bool IsForeignObject => false;
        public bool IsGeneric => false;
        public bool IsInterface => false;
        public bool IsPublic => true;
        public bool IsReferenceType => true;
        public bool IsRuntimeSpecial => false;
        public bool IsSealed => true;
        public bool IsSerializable => false;
        public bool IsSpecialName => false;
        public bool IsStatic => true;
        public bool IsStruct => false;
        public bool IsValueType => false;
        public bool KeepDistinctFromDefinition => false;
        public LayoutKind Layout => LayoutKind.Auto;

        public IEnumerable<ILocation> Locations => Enumerable.Empty<ILocation>();
        public bool MangleName => false;

        /// <summary>
        /// The requested text carries the compilation's Age and passes through GetUniqueName; for
        /// Age 3 the request is __GlobalMethods_3__, so containers from different compilation ages
        /// ask for different type names.
        /// </summary>
        public IName Name => FName.CacheNoLock(() => Compilation.NameProvider.GetUniqueName($"__GlobalMethods_{Compilation.Age}__"));
        IName FName;

        /// <summary>
        /// Order is nested types, fields, properties (always empty here), then methods.
        /// </summary>
        public IEnumerable<ITypeDefinitionMember> Members => NestedTypes.Concat<ITypeDefinitionMember>(Fields).Concat(Properties).Concat(Methods);
        public ImmutableArray<IMethodDefinition> UserMethods => Methods;

        public ImmutableArray<PatchedNestedTypeDefinition> NestedTypes => FNestedTypes.CacheNoLock(CreateNestedTypes);
        ImmutableArray<PatchedNestedTypeDefinition> FNestedTypes;

        public IPlatformType PlatformType => Host.PlatformType;
        public IEnumerable<ITypeDefinitionMember> PrivateHelperMembers => Enumerable.Empty<ITypeDefinitionMember>();
        public IEnumerable<IPropertyDefinition> Properties => Enumerable.Empty<IPropertyDefinition>();
        public INamespaceTypeDefinition ResolvedType => this;
        public IEnumerable<ISecurityAttribute> SecurityAttributes => Enumerable.Empty<ISecurityAttribute>();
        public uint SizeOf => 0;
        public StringFormatKind StringFormat => StringFormatKind.Unspecified;
        public PrimitiveTypeCode TypeCode => PrimitiveTypeCode.NotPrimitive;
        public ITypeReference UnderlyingType => null;

        IUnitNamespaceReference INamespaceTypeReference.ContainingUnitNamespace => ContainingUnitNamespace;

        ITypeDefinition ITypeReference.ResolvedType => this;
        INamedTypeDefinition INamedTypeReference.ResolvedType => this;

        /// <summary>
        /// In the CIL world we don't want the type to be the "surface", the type is merely for bundling all it's methods nicely.
        /// </summary>
        public IConcreteTypeSymbol DefinitionSymbol => null;

        /// <summary>
        /// In the CIL world the "type" simply bundles all it's methods.
        /// </summary>
        public Scope InstanceScope => null;

        public bool IsImmutable => false;

        public IMethodDefinition Constructor => null;
        /// <summary>
        /// The IEmittedTypeDefinition view of the instance type is the type itself, unlike the
        /// public InstanceType above, which is null because this type is not a generic instance.
        /// </summary>
        ITypeDefinition IEmittedTypeDefinition.InstanceType => this;


        IEnumerable<INestedTypeDefinition> ITypeDefinition.NestedTypes => NestedTypes;
        IEnumerable<IMethodDefinition> ITypeDefinition.Methods => Methods;

        IEnumerable<ICustomAttribute> IReference.Attributes => Attributes;
        ImmutableArray<ICustomAttribute> FAttributes;
        ImmutableArray<IFieldDefinition> FFields;
        ImmutableArray<IMethodDefinition> FMethods;

        public IEnumerable<ICustomAttribute> AttributesFor(ITypeReference implementedInterface) => Enumerable.Empty<ICustomAttribute>();

        public bool Contains(ITypeDefinitionMember member) => false;

        public void Dispatch(IMetadataVisitor visitor)
        {
            visitor.Visit(this);
        }

        public void DispatchAsReference(IMetadataVisitor visitor)
        {
            // The cast selects the visitor's Visit overload for a namespace type reference instead
            // of the definition overload that Dispatch reaches.
            visitor.Visit((INamespaceTypeReference)this);
        }

        public IEnumerable<ITypeDefinitionMember> GetMatchingMembers(Function<ITypeDefinitionMember, bool> predicate)
        {
            return Enumerable.Empty<ITypeDefinitionMember>();
        }

        public IEnumerable<ITypeDefinitionMember> GetMatchingMembersNamed(IName name, bool ignoreCase, Function<ITypeDefinitionMember, bool> predicate)
        {
            return Enumerable.Empty<ITypeDefinitionMember>();
        }

        public IEnumerable<ITypeDefinitionMember> GetMembersNamed(IName name, bool ignoreCase)
        {
            return Enumerable.Empty<ITypeDefinitionMember>();
        }

        /// <summary>
        /// Creates the nested types from the private helper types of the operations.
        /// </summary>
        private IEnumerable<PatchedNestedTypeDefinition> CreateNestedTypes()
        {
            // Helper types are deduplicated across all operations: if operations A and B both list
            // helper H, only the first encounter yields a nested type for H.
            var hashset = new HashSet<IConcreteTypeSymbol>();
            foreach (var operationDefinition in Operations)
            {
                foreach (var helperType in operationDefinition.PrivateHelperTypes)
                {
                    // might already have been encountered through a different path
                    if (hashset.Add(helperType))
                    {
                        // Each nested type receives the helper type's own operation definitions,
                        // not the container's operation list.
                        yield return new PatchedNestedTypeDefinition(this, helperType, helperType.OperationDefinitions);
                    }
                }
            }
        }

        /// <summary>
        /// Every field comes from ImplementationHelpers.CreateStaticFields; this type adds no
        /// instance fields of its own.
        /// </summary>
        private IEnumerable<IFieldDefinition> CreateFields()
        {
            // create the static fields
            foreach (var field in ImplementationHelpers.CreateStaticFields(this))
                yield return field;
        }

        public void ReleaseCachedProperties()
        {
            // Only nested types implementing IEmittedTypeDefinition and methods that are
            // PatchedMethodDefinition are asked to release their caches; other members are left
            // untouched.
            foreach (var dynamicTypeDefinition in NestedTypes.OfType<IEmittedTypeDefinition>())
                dynamicTypeDefinition.ReleaseCachedProperties();
            foreach (var method in Methods.OfType<PatchedMethodDefinition>())
                method.ReleaseCachedProperties();
        }
    }
}
