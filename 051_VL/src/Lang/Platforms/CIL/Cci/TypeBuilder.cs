/*
 * Builds one CCI mutable type definition from a VL concrete type, together with its generic
 * parameters, fields, instance constructor, optional static constructor and methods. A
 * visitor-based factory picks the concrete builder subclass for the kind of type, and a patch
 * traverser creates nested builders for the helper types of loop regions found in operation
 * patches. Callers construct a builder, call Initialize to declare type parameters, fields and
 * method signatures, then call Compile to emit the bodies. Static members are bound in a root
 * scope and instance members in a scope pushed from it. Members such as the static constructor,
 * the debug flag field and trace counters are created lazily on first request.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Lang.Model;
using VL.Lang.Platforms.CIL;
using VL.Lang.Symbols;
using VL.Lang.Symbols.Backend;
using Type = VL.Lang.Symbols.Type;

namespace VL.Lang.Platforms.CIL.Cci
{
    /// <summary>
    /// Abstract base for the per-kind builders; subclasses fill in fields, method builders and
    /// extra code through the protected Do* hooks and CreateMethodBuilder.
    /// </summary>
    internal abstract class TypeBuilder
    {
        #region factory
        /// <summary>
        /// Visitor that maps each kind of VL type to its builder subclass, forwarding the same
        /// compilation context and container to every builder it creates.
        /// </summary>
        class Factory : TypeVisitor<TypeBuilder>
        {
            readonly Compiler Compiler;
            readonly CciCompilation Compilation;
            /// <summary>
            /// Either an IUnitNamespace for top-level types or the parent's type definition for
            /// nested ones; the builder constructor decides nested versus namespace type from it.
            /// </summary>
            readonly object Container;
            readonly bool WithRuntimeSupport;
            readonly NameProvider TypeNameProvider;

            public Factory(Compiler compiler, CciCompilation compilation, object container, bool withRuntimeSupport, NameProvider typeNameProvider)
            {
                Compiler = compiler;
                Compilation = compilation;
                Container = container;
                WithRuntimeSupport = withRuntimeSupport;
                TypeNameProvider = typeNameProvider;
            }

            public override TypeBuilder Visit(NullType type)
            {
                // The container is cast to IUnitNamespace, so a NullType can only be built at
                // namespace level; reaching this from the nested Create overload would throw an
                // InvalidCastException.
                return new NullTypeBuilder(Compiler, Compilation, type, (IUnitNamespace)Container, WithRuntimeSupport, TypeNameProvider);
            }

            public override TypeBuilder VisitImmutable(ProductType type)
            {
                return new ImmutableProductTypeBuilder(Compiler, Compilation, type, Container, WithRuntimeSupport, TypeNameProvider);
            }

            public override TypeBuilder VisitMutable(ProductType type)
            {
                return new MutableProductTypeBuilder(Compiler, Compilation, type, Container, WithRuntimeSupport, TypeNameProvider);
            }
        }
        #endregion

        #region nested factory
        /// <summary>
        /// Collects builders for the private helper types of loop regions in a patch, each nested
        /// inside the given builder's type.
        /// </summary>
        class NestedFactory : PatchTraverser
        {
            readonly TypeBuilder TypeBuilder;
            public readonly List<TypeBuilder> TypeBuilders = new List<TypeBuilder>();

            public NestedFactory(TypeBuilder typeBuilder)
            {
                TypeBuilder = typeBuilder;
                // Needed so the traversal enters regions and can reach loop regions placed inside
                // other regions.
                TraverseIntoRegions = true;
            }

            public override void TraverseChildren(LoopRegion region)
            {
                var helperType = region.PrivateHelperType;
                if (helperType != null)
                {
                    // Passing the outer builder makes the helper type a NestedTypeDefinition of
                    // the outer type.
                    var nestedTypeBuilder = Create(helperType, TypeBuilder);
                    TypeBuilders.Add(nestedTypeBuilder);
                }

                // Calling the base afterwards keeps the walk going into the region, so loops
                // nested in this loop get their own helper types too.
                base.TraverseChildren(region);
            }
        }
        #endregion

        /// <summary>
        /// Entry point for top-level types: the container is a namespace, so the result is a public
        /// namespace type.
        /// </summary>
        public static TypeBuilder Create(Type type, Compiler compiler, CciCompilation compilation, IUnitNamespace @namespace, bool withRuntimeSupport, NameProvider typeNameProvider)
        {
            var factory = new Factory(compiler, compilation, @namespace, withRuntimeSupport, typeNameProvider);
            return type.Dispatch(factory);
        }

        /// <summary>
        /// Creates a builder for a type nested in typeBuilder's type, reusing its compiler,
        /// compilation, debug flag and the shared type-name provider.
        /// </summary>
        public static TypeBuilder Create(Type type, TypeBuilder typeBuilder)
        {
            var factory = new Factory(typeBuilder.Compiler, typeBuilder.Compilation, typeBuilder.TypeDefinition, typeBuilder.Debug, typeBuilder.TypeNameProvider);
            return type.Dispatch(factory);
        }

        /// <summary>
        /// Walks every operation's patch of the builder's type and returns one builder per loop
        /// region that has a helper type, in traversal order.
        /// </summary>
        public static IEnumerable<TypeBuilder> CreateNested(TypeBuilder typeBuilder)
        {
            var factory = new NestedFactory(typeBuilder);

            foreach (var operationDefinition in typeBuilder.Type.OperationDefinitions)
            {
                factory.Traverse(operationDefinition.Patch);
            }

            return factory.TypeBuilders;
        }

        /// <summary>
        /// Set from withRuntimeSupport; when true each operation gets an extra debug method and
        /// DebugEnabledField creates a static flag field.
        /// </summary>
        public readonly bool Debug;
        public readonly HostEnvironment Host;
        /// <summary>
        /// Per-type provider for member names (fields, hub fields, constructor parameters),
        /// separate from TypeNameProvider, which is shared with nested builders for type names.
        /// </summary>
        public readonly NameProvider NameProvider;
        public readonly NameProvider TypeNameProvider;
        protected readonly Compiler FCompiler;
        protected readonly CciCompilation FCompilation;
        protected readonly ConcreteType FConcreteType;
        protected readonly NamedTypeDefinition FTypeDefinition;
        /// <summary>
        /// InitializeCtor and CompileCtor both enumerate this map and skip static fields, and rely
        /// on getting the same order so parameter i pairs with field i; changing its entries
        /// between those calls would misalign them.
        /// </summary>
        protected readonly Dictionary<ProductTypeField, FieldDefinition> FFields = new Dictionary<ProductTypeField, FieldDefinition>();

        /// <summary>
        /// Stays null until InitializeMethods runs, so Compile and MethodBuilders require
        /// Initialize to have been called first.
        /// </summary>
        protected List<MethodBuilder> FMethodBuilders;

        private readonly TypeMemberVisibility FVisibility;
        /// <summary>
        /// Root scope holding static field slots; FInstanceScope is pushed from it and holds
        /// instance slots, so instance code is compiled in a scope layered over the static one.
        /// </summary>
        private readonly Scope FScope;
        private readonly Scope FInstanceScope;
        private Document FDocument;
        private MethodDefinition FCctor;
        private Scope FCctorScope;
        private FieldDefinition FDebugEnabledField;
        private Dictionary<Patch, IFieldDefinition> FTraceCountFields;

        protected MethodDefinition FCtor;

        /// <summary>
        /// The container decides the definition kind: an ITypeDefinition yields a nested type with
        /// the given visibility, anything else a public namespace type.
        /// </summary>
        public TypeBuilder(Compiler compiler, CciCompilation compilation, ConcreteType concreteType, object container, bool withRuntimeSupport, TypeMemberVisibility visibility, NameProvider typeNameProvider)
        {
            FCompiler = compiler;
            Host = compiler.Host;
            FCompilation = compilation;
            FConcreteType = concreteType;
            Debug = withRuntimeSupport;
            FVisibility = visibility;
            TypeNameProvider = typeNameProvider;

            NameProvider = new NameProvider(Host.NameTable);

            FScope = new Scope(this);
            FInstanceScope = FScope.Push();

            var containingTypeDefinition = container as ITypeDefinition;
            if(containingTypeDefinition != null)
            {
                FTypeDefinition = new NestedTypeDefinition()
                {
                    ContainingTypeDefinition = containingTypeDefinition,
                    Visibility = visibility
                };
            }
            else
            {
                // A null or non-namespace container falls back to the dummy namespace rather than
                // failing.
                var containingUnitNamespace = container as IUnitNamespace ?? Dummy.UnitNamespace;
                FTypeDefinition = new NamespaceTypeDefinition()
                {
                    ContainingUnitNamespace = containingUnitNamespace,
                    NestedTypes = new List<INestedTypeDefinition>(),
                    IsPublic = true,
                };
            }

            // base class
            FTypeDefinition.BaseClasses = new List<ITypeReference>()
            {
                Host.PlatformType.SystemObject
            };

            // Fields is pre-sized only for product types; for other kinds it stays null until a
            // lazy member such as DebugEnabledField or a hub field creates it, which is why those
            // members check for null.
            var productType = concreteType as ProductType;
            if (productType != null)
                FTypeDefinition.Fields = new List<IFieldDefinition>(productType.Fields.Count());

            // Only the capacity is set here; the parameters themselves are added in
            // InitializeTypeParameters.
            FTypeDefinition.GenericParameters = new List<IGenericTypeParameter>(concreteType.Parameters.Count);

            FTypeDefinition.Interfaces = concreteType.Interfaces
                .Select(t => Mapper.GetType(t)).ToList();

            FTypeDefinition.InternFactory = Host.InternFactory;
            FTypeDefinition.IsBeforeFieldInit = true;
            FTypeDefinition.IsClass = true;
            FTypeDefinition.IsSealed = true;
            FTypeDefinition.IsStatic = false;
            FTypeDefinition.Methods = new List<IMethodDefinition>();

            // Drawn from the shared type-name provider, so names stay distinct among all types
            // using that provider.
            FTypeDefinition.Name = typeNameProvider.GetUniqueName(concreteType.NameForTextualCode);

            // A type with a destructor is given the IDisposable interface, added only once even if
            // the VL type already lists it.
            if (concreteType.Destructor != null && !FTypeDefinition.Interfaces.Contains(compiler.Host.DisposableInterfaceType))
                FTypeDefinition.Interfaces.Add(compiler.Host.DisposableInterfaceType);
        }

        public Compiler Compiler
        {
            get { return FCompiler; }
        }

        public CciCompilation Compilation
        {
            get { return FCompilation; }
        }

        public NamedTypeDefinition TypeDefinition
        {
            get { return FTypeDefinition; }
        }

        public ConcreteType Type
        {
            get { return FConcreteType; }
        }

        public CciMapper Mapper
        {
            get { return FCompilation.CciMapper; }
        }

        /// <summary>
        /// For a generic definition, code inside the type must refer to the type applied to its own
        /// parameters; this is only generic after InitializeTypeParameters has filled
        /// GenericParameters.
        /// </summary>
        public ITypeReference CciInstanceType
        {
            get
            {
                if (this.TypeDefinition.IsGeneric)
                    return this.TypeDefinition.InstanceType;
                else
                    return this.TypeDefinition;
            }
        }

        public ConcreteType InstanceType
        {
            get
            {
                // VL-side counterpart of CciInstanceType: instantiates the generic definition with
                // its own parameters.
                if (Type.IsGenericTypeDefinition)
                {
                    return Type.CreateInstance(Type.Parameters.ToArray());
                }
                return Type;
            }
        }

        public Document Document
        {
            get
            {
                // Built on first use from the type's source element, which is assumed to be a
                // VLCodeElement.
                if (FDocument == null)
                {
                    var code = FConcreteType.Source as VLCodeElement;
                    FDocument = new Document(Host.NameTable, code.Document);
                }
                return FDocument;
            }
        }

        public MethodDefinition Cctor
        {
            get
            {
                // Created on first access and immediately added to Methods, so merely reading
                // Cctor or CctorScope gives the type a static constructor.
                if (FCctor == null)
                {
                    FCctor = new MethodDefinition()
                    {
                        CallingConvention = CallingConvention.Default,
                        ContainingTypeDefinition = TypeDefinition,
                        InternFactory = Host.InternFactory,
                        IsCil = true,
                        IsRuntimeSpecial = true,
                        IsSpecialName = true,
                        IsStatic = true,
                        IsHiddenBySignature = true,
                        Name = Host.NameTable.Cctor,
                        Type = Host.PlatformType.SystemVoid,
                        Visibility = TypeMemberVisibility.Private
                    };

                    TypeDefinition.Methods.Add(FCctor);
                }

                return FCctor;
            }
        }

        public Scope CctorScope
        {
            get
            {
                if (FCctorScope == null)
                {
                    // Pushed from the static root scope, so static constructor code can see static
                    // slots but not instance slots; Compile checks this field to decide whether to
                    // emit the static constructor.
                    FCctorScope = FScope.Push(Cctor, Mapper);
                }

                return FCctorScope;
            }
        }

        public ILocation GetLocation(PatchSymbol symbol)
        {
            if (Document == null)
                return SourceDummy.SourceLocation;

            return new PatchSymbolLocation(Document, symbol);
        }

        public IFieldDefinition DebugEnabledField
        {
            get
            {
                // Returns null when runtime support is off, so callers must handle a missing flag.
                if (!Debug)
                    return null;

                if (FDebugEnabledField == null)
                {
                    // A single public static bool named Debug is created per type and cached for
                    // later calls.
                    FDebugEnabledField = new FieldDefinition()
                    {
                        ContainingTypeDefinition = TypeDefinition,
                        InternFactory = Host.InternFactory,
                        IsStatic = true,
                        Name = Host.NameTable.GetNameFor("Debug"),
                        Type = Host.PlatformType.SystemBoolean,
                        Visibility = TypeMemberVisibility.Public
                    };

                    if (TypeDefinition.Fields == null)
                    {
                        TypeDefinition.Fields = new List<IFieldDefinition>(1);
                    }

                    TypeDefinition.Fields.Add(FDebugEnabledField);
                }

                return FDebugEnabledField;
            }
        }

        public IFieldDefinition GetTraceCountField(Patch patch)
        {
            // One public static int counter per patch, named from the patch's secondary label and
            // cached, so repeated calls for the same patch return the same field.
            if (FTraceCountFields == null)
                FTraceCountFields = new Dictionary<Patch, IFieldDefinition>();

            IFieldDefinition fieldDefinition;
            if (!FTraceCountFields.TryGetValue(patch, out fieldDefinition))
            {
                var containingTypeDefinition = TypeDefinition;

                fieldDefinition = new FieldDefinition()
                {
                    ContainingTypeDefinition = containingTypeDefinition,
                    InternFactory = Host.InternFactory,
                    IsStatic = true,
                    Name = Host.NameTable.GetNameFor("TraceCount" + patch.SecondaryLabel),
                    Type = Host.PlatformType.SystemInt32,
                    Visibility = TypeMemberVisibility.Public
                };

                if (containingTypeDefinition.Fields == null)
                {
                    containingTypeDefinition.Fields = new List<IFieldDefinition>(1);
                }
                containingTypeDefinition.Fields.Add(fieldDefinition);

                FTraceCountFields.Add(patch, fieldDefinition);
            }

            return fieldDefinition;
        }

        /// <summary>
        /// Declares a public static field for a data hub and appends its initialisation from
        /// sourceExpression to the static constructor block, so hub fields are initialised in the
        /// order this method is called.
        /// </summary>
        public IFieldDefinition CreateStaticFieldForHub(DataHub dataHub, IExpression sourceExpression)
        {
            var fieldDefinition = new FieldDefinition()
            {
                ContainingTypeDefinition = TypeDefinition,
                InternFactory = Host.InternFactory,
                IsStatic = true,
                Name = NameProvider.GetUniqueName(dataHub.Name),
                Type = Mapper.GetType(dataHub.Type),
                Visibility = TypeMemberVisibility.Public
            };

            TypeDefinition.Fields = TypeDefinition.Fields ?? new List<IFieldDefinition>(1);
            TypeDefinition.Fields.Add(fieldDefinition);

            // Going through CctorScope forces the static constructor to exist even if no other
            // static member needed it.
            CctorScope.Block.Statements.Add(
                new ExpressionStatement
                {
                    Expression = new Assignment
                    {
                        Source = sourceExpression,
                        Target = new TargetExpression
                        {
                            Definition = fieldDefinition,
                            Type = fieldDefinition.Type
                        },
                        Type = fieldDefinition.Type
                    },
                    Locations = new List<ILocation> { new TypeLocation(Document, Type) } 
                }
            );

            // Registering the field lets GetField and other mapper lookups resolve the hub to this
            // field.
            Mapper.RegisterMember(dataHub, fieldDefinition);
            return fieldDefinition;
        }

        /// <summary>
        /// Returns null when no field has been registered for the hub, for example before
        /// CreateStaticFieldForHub ran for it.
        /// </summary>
        public IFieldDefinition GetField(DataHub dataHub)
        {
            IFieldReference field;
            if (Mapper.TryGetField(dataHub, out field))
                return field.ResolvedField;

            return null;
        }

        public IEnumerable<MethodBuilder> MethodBuilders
        {
            get { return FMethodBuilders; }
        }

        /// <summary>
        /// Order matters: type parameters must be registered before field types are mapped, and
        /// FFields must be filled before InitializeMethods builds constructor parameters from it.
        /// </summary>
        public void Initialize()
        {
            InitializeTypeParameters();

            var productType = FConcreteType as ProductType;
            if (productType != null)
                InitializeFields(productType);

            InitializeMethods();
        }

        void InitializeTypeParameters()
        {
            foreach (var typeParameter in FConcreteType.Parameters)
            {
                // Index is read before the Add below, so parameters get 0, 1, 2 in order; for
                // parameters T and U, T gets 0 and U gets 1.
                var genericTypeParameter = new GenericTypeParameter()
                {
                    DefiningType = TypeDefinition,
                    Index = TypeDefinition.GenericParameterCount,
                    InternFactory = FCompiler.Host.InternFactory,
                    Name = FCompiler.Host.NameTable.GetNameFor(typeParameter.NameForTextualCode),
                    MustBeReferenceType = false,
                    MustBeValueType = false,
                    MustHaveDefaultConstructor = false,
                    PlatformType = Host.PlatformType,
                    Variance = TypeParameterVariance.NonVariant
                };

                // Registered so later Mapper.GetType calls for field and method types that use
                // this parameter resolve to the CCI generic parameter.
                Mapper.RegisterType(typeParameter, genericTypeParameter);

                TypeDefinition.GenericParameters.Add(genericTypeParameter);
            }
        }

        void InitializeFields(ProductType productType)
        {
            // A single this-slot of the instance type is shared by all instance field slots.
            var containingType = new ThisSlot(Host.InternFactory, CciInstanceType);

            foreach (var productTypeField in productType.Fields)
            {
                var fieldDefinition = new FieldDefinition()
                {
                    ContainingTypeDefinition = TypeDefinition,
                    InternFactory = Host.InternFactory,
                    IsStatic = productTypeField.IsStatic,
                    Name = NameProvider.GetUniqueName(productTypeField.NameForTextualCode),
                    Type = Mapper.GetType(productTypeField.Type),
                    Visibility = TypeMemberVisibility.Public
                };

                FFields[productTypeField] = fieldDefinition;
                // Fields is non-null here because the constructor created it for product types,
                // the only kind passed to this method.
                TypeDefinition.Fields.Add(fieldDefinition);

                Mapper.RegisterMember(productTypeField, fieldDefinition);

                // Static fields are bound in the root scope with no instance, instance fields in
                // the instance scope via this, which decides where methods can see them.
                if (productTypeField.IsStatic)
                {
                    var fieldSlot = new FieldSlot(Host.InternFactory, fieldDefinition, null);
                    FScope.Bind(productTypeField, fieldSlot);
                }
                else
                {
                    var fieldSlot = new FieldSlot(Host.InternFactory, fieldDefinition, containingType);
                    FInstanceScope.Bind(productTypeField, fieldSlot);
                }                
            }

            // Subclass hook runs after all product fields exist, so it can rely on FFields being
            // complete.
            DoInitializeFields();
        }

        void InitializeMethods()
        {
            if (!FTypeDefinition.IsStatic)
            {
                FCtor = InitializeCtor(FVisibility);

                FTypeDefinition.Methods.Add(FCtor);
            }

            FMethodBuilders = new List<MethodBuilder>();
            foreach (var operation in FConcreteType.OperationDefinitions)
            {
                // Static constructor operations get no method builder here.
                if (operation.IsStaticConstructor)
                    continue;

                IMethodDefinition debugDefinition = null;

                // With runtime support each operation gets two methods: the debug variant is built
                // first and its definition is handed to the regular builder; only the regular
                // method is registered in the mapper. For example, three operations yield six
                // methods besides the constructor.
                if (Debug)
                {
                    var debugMethodBuilder = CreateMethodBuilder(operation, null);

                    debugDefinition = debugMethodBuilder.MethodDefinition;
                    FMethodBuilders.Add(debugMethodBuilder);
                    FTypeDefinition.Methods.Add(debugMethodBuilder.MethodDefinition);
                }

                var methodBuilder = CreateMethodBuilder(operation, debugDefinition);

                FMethodBuilders.Add(methodBuilder);
                FTypeDefinition.Methods.Add(methodBuilder.MethodDefinition);
                Mapper.RegisterMember(operation, methodBuilder.MethodDefinition);
            }

            // Runs before the virtual-marking passes below, so methods added by subclasses are
            // included in them.
            DoInitializeMethods();

            foreach (var interfRef in Helpers.GetInheritedInterfaces(FTypeDefinition))
            {
                // CIL requires interface implementations to be virtual; Single throws unless
                // exactly one method of the type has the interface method's name.
                foreach (var interfMethod in interfRef.ResolvedType.Methods)
                {
                    (FTypeDefinition.Methods.Single(m => m.Name == interfMethod.Name) as MethodDefinition).IsVirtual = true;
                }
            }
            
            foreach (var b in FTypeDefinition.BaseClasses)
            {
                // Public, virtual, non-sealed base methods (such as those of System.Object) are
                // overridden by any method with the same name and parameter count; parameter types
                // are not compared.
                foreach (var baseMethod in b.ResolvedType.Methods
                    .Where(m => m.IsVirtual && !m.IsSealed && m.Visibility == TypeMemberVisibility.Public))
                {
                    foreach (var m in FTypeDefinition.Methods
                        .Where(m => m.Name == baseMethod.Name && m.ParameterCount == baseMethod.ParameterCount))
                    {
                        (m as MethodDefinition).IsVirtual = true;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the instance constructor signature with one parameter per instance field, in
        /// FFields order; static fields are skipped, so the capacity is an upper bound.
        /// </summary>
        protected MethodDefinition InitializeCtor(TypeMemberVisibility visibility)
        {
            var ctor = new MethodDefinition()
            {
                CallingConvention = CallingConvention.HasThis,
                ContainingTypeDefinition = TypeDefinition,
                InternFactory = Host.InternFactory,
                IsCil = true,
                IsHiddenBySignature = true,
                IsRuntimeSpecial = true,
                IsSpecialName = true,
                IsStatic = false,
                Name = Host.NameTable.Ctor,
                Parameters = new List<IParameterDefinition>(FFields.Count),
                Type = Host.PlatformType.SystemVoid,
                Visibility = visibility
            };

            foreach (var field in FFields.Values)
            {
                if (field.IsStatic)
                    continue;

                var parameter = CreateParameterFromField(ctor, field);
                ctor.Parameters.Add(parameter);
            }

            return ctor;
        }


        /// <summary>
        /// Index is the current parameter count, so this must be called just before adding the
        /// parameter; the name is the lower-cased field name made unique through the per-type name
        /// provider.
        /// </summary>
        protected ParameterDefinition CreateParameterFromField(MethodDefinition method, IFieldDefinition field)
        {
            return new ParameterDefinition()
            {
                ContainingSignature = method,
                Index = method.ParameterCount,
                Name = NameProvider.GetUniqueName(field.Name.Value.ToLower()),
                Type = field.Type
            };
        }

        /// <summary>
        /// Requires Initialize first. The constructor body is emitted before method bodies, then
        /// the subclass hook, and last the static constructor, so anything that touched CctorScope
        /// earlier is included.
        /// </summary>
        public void Compile()
        {
            if (FCtor != null)
            {
                CompileCtor(FCtor);
            }

            foreach (MethodBuilder methodBuilder in FMethodBuilders)
            {
                methodBuilder.Compile(methodBuilder.IsStatic ? FScope : FInstanceScope);
            }

            DoCompile(FScope);

            // A static constructor is emitted if something created its scope or if any static
            // field exists; in the latter case CctorScope creates it here.
            if (FCctorScope != null || (FTypeDefinition.Fields != null && FTypeDefinition.Fields.Any(f => f.IsStatic)))
            {
                CompileStaticCtor();
            }
        }

        void CompileCtor(MethodDefinition ctor)
        {
            // The constructor scope is pushed from the instance scope so instance field slots can
            // be written through this.
            var outerScope = FInstanceScope.Push(ctor, Mapper);

            // call base constructor
            if (FTypeDefinition.IsClass) {
                // System.Object's parameterless constructor is called first, before any field is
                // assigned.
                var ctorCall = new MethodCall()
                {
                    ThisArgument = new ThisReference() { Type = FTypeDefinition },
                    MethodToCall =
                        new MethodReference(Host, Host.PlatformType.SystemObject, CallingConvention.HasThis,
                            Host.PlatformType.SystemVoid, Host.NameTable.Ctor, 0),
                    Type = Host.PlatformType.SystemVoid
                };

                var ctorCallStatement = new ExpressionStatement()
                {
                    Expression = ctorCall,
                    Locations = new List<ILocation>(1) {new TypeLocation(Document, Type)}
                };

                outerScope.Block.Statements.Add(ctorCallStatement);
            }

            var parameterIndex = 0;
            foreach (var keyValue in FFields)
            {
                var productTypeField = keyValue.Key;

                if (productTypeField.IsStatic)
                    continue;

                // The index advances only for instance fields, mirroring the skip in
                // InitializeCtor so each field receives its own parameter.
                var parameter = ctor.Parameters[parameterIndex++];

                outerScope.GetSlot(productTypeField).WriteToBlock(outerScope, GetFieldInitExpression(ctor, productTypeField, parameter));
            }

            ctor.Body = new SourceMethodBody(Host, Compilation.SourceLocationProvider, Compilation.LocalScopeProvider, spilledLocalsMap: null)
            {
                Block = outerScope.Block,
                LocalsAreZeroed = true,
                MethodDefinition = ctor
            };
        }

        void CompileStaticCtor()
        {
            var expressionBuilder = new ExpressionBuilder(Host, Cctor, Mapper);
            var scope = CctorScope;

            foreach (var keyValue in FFields)
            {
                var productTypeField = keyValue.Key;

                if (productTypeField.IsStatic)
                {
                    // Each static field is set to its type's default value; statements already in
                    // this block, such as hub field assignments, stay ahead of these defaults.
                    scope.GetSlot(productTypeField).WriteToBlock(scope, expressionBuilder.GetDefaultValueExpression(productTypeField.Type));
                }
            }

            // Subclass statements are appended after the field defaults and end up last in the
            // static constructor.
            DoCompileStaticCtor(expressionBuilder, scope);

            // Compile body
            var body = new SourceMethodBody(Host, Compilation.SourceLocationProvider, Compilation.LocalScopeProvider, spilledLocalsMap: null)
            {
                Block = scope.Block,
                LocalsAreZeroed = true,
                MethodDefinition = FCctor
            };
            FCctor.Body = body;
        }

        /// <summary>
        /// Builds the expression that stores a constructor parameter into a field; for
        /// function-typed fields a default-valued argument is replaced by the field type's default
        /// value expression, so passing null for a function field stores that default instead.
        /// </summary>
        protected Expression GetFieldInitExpression(MethodDefinition ctor, ProductTypeField productTypeField, IParameterDefinition parameter)
        {
            Expression parameterExpression = new BoundExpression()
            {
                Definition = parameter,
                Type = parameter.Type,
                Locations = new List<ILocation>(1) { new TypeLocation(Document, Type) }
            };

            var functionType = productTypeField.Type as FuncType;
            if (functionType != null)
            {
                var expressionBuilder = new ExpressionBuilder(Host, ctor, Mapper);

                var defaultExpression = new Conditional()
                {
                    Condition = new Equality()
                    {
                        LeftOperand = parameterExpression,
                        RightOperand = new DefaultValue
                        {
                            DefaultValueType = parameter.Type,
                            Type = parameter.Type
                        },
                        Type = Host.PlatformType.SystemBoolean,
                        Locations = new List<ILocation>(1) { new TypeLocation(Document, Type) }
                    },
                    ResultIfTrue = expressionBuilder.GetDefaultValueExpression(productTypeField.Type),
                    ResultIfFalse = parameterExpression,
                    Type = parameter.Type,
                    Locations = new List<ILocation>(1) { new TypeLocation(Document, Type) }
                };

                parameterExpression = defaultExpression;
            }

            // Non-function fields receive the parameter unchanged.
            return parameterExpression;
        }

        /// <summary>
        /// Hooks called in this order: DoInitializeFields and
        /// CreateMethodBuilder/DoInitializeMethods during Initialize, then DoCompile and
        /// DoCompileStaticCtor during Compile.
        /// </summary>
        protected abstract void DoInitializeFields();
        protected abstract MethodBuilder CreateMethodBuilder(OperationDefinition nodeDefinition, IMethodReference debugMethod);
        protected abstract void DoInitializeMethods();
        protected abstract void DoCompile(Scope outerScope);
        protected abstract void DoCompileStaticCtor(ExpressionBuilder expressionBuilder, Scope scope);

    }
}
