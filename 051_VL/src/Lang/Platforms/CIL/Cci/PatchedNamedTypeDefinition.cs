/*
 * Turns a VL concrete type symbol and its operation symbols into a Microsoft.Cci type definition
 * that the CIL emitter can write out, with most member lists built on first read through cached
 * properties. Fields, methods, nested types, interfaces and explicit interface overrides each come
 * from a Create method, and these methods read one another, so reading Methods first also builds
 * Fields, Constructor, the With method, the user methods and the interface overrides. Each
 * non-interface type becomes a sealed class deriving from the host's VL object type. Its
 * constructor takes a node context, an identity and then one parameter per instance field, in the
 * order that the With method and the lazily built static constructor also use. Instance-side code
 * is generated in a shared InstanceScope where every instance field is bound to a slot on this.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Text;
using System.Security;
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;
using VL.Lang.Symbols;
using VL.Model;
using VL.Lang.Symbols.Mutable;
using System.Reactive.Linq;
using System.Diagnostics;
using System.ComponentModel;
using System.Collections;
using Dummy = Microsoft.Cci.Dummy;

namespace VL.Lang.Platforms.CIL.Cci
{
    internal abstract partial class PatchedNamedTypeDefinition : PatchedDefinition, INamedTypeDefinition, IEmittedTypeDefinition
    {
        /// <summary>
        /// Backing stores for the lazily created values below; the properties fill them on first
        /// read through InterlockedHelper from the matching Create method, so code here reads the
        /// properties rather than these fields.
        /// </summary>
        ImmutableArray<IGenericTypeParameter> FGenericParameters;
        ImmutableArray<IFieldDefinition> FFields;
        ImmutableArray<IMethodDefinition> FMethods;
        ImmutableArray<INestedTypeDefinition> FNestedTypes;
        ImmutableArray<ITypeReference> FInterfaces;
        ImmutableArray<IMethodImplementation> FExplicitImplementationOverrides;
        ImmutableArray<IMethodDefinition> FUserMethods;
        IName FName;
        ITypeDefinition FInstanceType;
        IFieldDefinition FDefaultInstanceField;
        IMethodDefinition FConstructor;
        IMethodDefinition FCreateMethod;
        IMethodDefinition FWithMethod;
        Scope FStaticScope;
        Scope FInstanceScope;
        Dictionary<ITypeParameterSymbol, IGenericParameter> FParameterMap;

        /// <summary>
        /// The operations become the type's user methods; they are copied into an immutable array
        /// at once, so later changes to the passed sequence do not reach the methods built from it.
        /// </summary>
        public PatchedNamedTypeDefinition(
            CilDocument document, 
            IConcreteTypeSymbol typeSymbol,
            IEnumerable<IOperationDefinitionSymbol> operations)
            : base(document, typeSymbol)
        {
            // A member-level name scope of this type's own. Field, parameter and method names are
            // made unique through it, while the type's own Name is drawn from the document's
            // provider.
            NameProvider = new NameProvider(document.CciHost.NameTable);
            this.Operations = operations.ToImmutableArray();
        }

        /// <summary>
        /// Narrows the base symbol to the concrete type symbol that the constructor hands to the
        /// base class.
        /// </summary>
        public new IConcreteTypeSymbol DefinitionSymbol
        {
            get => (IConcreteTypeSymbol)base.DefinitionSymbol;
        }

        /// <summary>
        /// Yields null when the base CLR definition is not a System.Type.
        /// </summary>
        public new Type ClrDefinition
        {
            get => base.ClrDefinition as Type;
        }

        public ImmutableArray<IOperationDefinitionSymbol> Operations { get; }

        public override IDefinitionSymbol TopLevelDefinitionSymbol
        {
            get
            {
                return DefinitionSymbol;
            }
        }

        public IAliasForType AliasForType
        {
            get { return Dummy.AliasForType; }
        }

        public ushort Alignment
        {
            get { return 0; }
        }

        /// <summary>
        /// Only non-interface types report a base class, the host's VL object type. Interfaces
        /// yield an empty sequence.
        /// </summary>
        public IEnumerable<ITypeReference> BaseClasses
        {
            get
            {
                if (IsClass)
                    yield return Host.VLObjectType;
            }
        }

        /// <summary>
        /// Built once by CreateConstructor; for interfaces this is Dummy.MethodDefinition rather
        /// than null.
        /// </summary>
        public IMethodDefinition Constructor
        {
            get
            {
                return InterlockedHelper.CacheNoLock(ref FConstructor, CreateConstructor);
            }
        }

        public IMethodDefinition CreateMethod
        {
            get
            {
                // Picks the first static, non-debug patched method whose operation name equals
                // NameAndVersion.Create. When there is none, the Dummy method is cached instead,
                // so the search does not run again.
                return InterlockedHelper.CacheNoLock(ref FCreateMethod, () => Methods
                    .OfType<PatchedMethodDefinition>()
                    .FirstOrDefault(m => !m.IsDebug && m.IsStatic && m.MemberSymbol.Name == NameAndVersion.Create) 
                    ?? Dummy.MethodDefinition);
            }
        }

        /// <summary>
        /// Maps each VL type parameter symbol to the Cci generic parameter at the same index.
        /// Generic types are translated through it, as in GetInterfaces, the scopes and the
        /// builders.
        /// </summary>
        public IReadOnlyDictionary<ITypeParameterSymbol, IGenericParameter> ParameterMap => 
            InterlockedHelper.CacheNoLock(ref FParameterMap, CreateParameterMap);

        /// <summary>
        /// Recurses into nested patched types and patched methods so their cached state is released
        /// as well. Members of other kinds are skipped.
        /// </summary>
        public void ReleaseCachedProperties()
        {
            foreach (var nested in NestedTypes.OfType<PatchedNamedTypeDefinition>())
            {
                nested.ReleaseCachedProperties();
            }
            foreach (var nested in Methods.OfType<PatchedMethodDefinition>())
            {
                nested.ReleaseCachedProperties();
            }
        }

        /// <summary>
        /// Pairs symbols and parameters by position. For a symbol with parameters T and U, T maps
        /// to GenericParameters[0] and U to GenericParameters[1]. Dictionary.Add throws if the same
        /// symbol occurs twice.
        /// </summary>
        Dictionary<ITypeParameterSymbol, IGenericParameter> CreateParameterMap()
        {
            var result = new Dictionary<ITypeParameterSymbol, IGenericParameter>();
            for (var index = 0; index < GenericParameterCount; index++)
            {
                result.Add(DefinitionSymbol.Parameters[index], (IGenericParameter)GenericParameters[index]);
            }
            return result;
        }

        /// <summary>
        /// Base attributes come first; the Serializable attribute is then added for classes only.
        /// </summary>
        protected override IEnumerable<ICustomAttribute> CreateAttributes()
        {
            foreach (var item in base.CreateAttributes())
                yield return item;

            // We need [Serializable]. Otherwise AppDomain.ExecuteAssembly will fail in case we 
            // resolved a type from a non strong-named assembly.
            if (!IsInterface)
                yield return Host.SerializeableAttribute;
        }

        /// <summary>
        /// Contains a static field declaration to access the default create node for this type.
        /// </summary>
        public IFieldDefinition DefaultInstanceField
        {
            get
            {
                // The factory here always yields Dummy.FieldDefinition, and CreateFields leaves
                // out any field equal to it.
                return InterlockedHelper.CacheNoLock(ref FDefaultInstanceField, () => Dummy.FieldDefinition);
            }
        }

        public IEnumerable<IEventDefinition> Events
        {
            get
            {
                return Enumerable.Empty<IEventDefinition>();
            }
        }

        /// <summary>
        /// Reading this builds every interface implementation method, and CreateMethods appends
        /// their implementing methods to Methods.
        /// </summary>
        public IEnumerable<IMethodImplementation> ExplicitImplementationOverrides
        {
            get
            {
                return InterlockedHelper.CacheNoLock(ref FExplicitImplementationOverrides, CreateExplicitImplementationOverrides);
            }
        }

        /// <summary>
        /// Holds instance fields before static ones. The constructor, the With method and the
        /// static constructor all rely on this order to pair parameters with fields.
        /// </summary>
        public ImmutableArray<IFieldDefinition> Fields
        {
            get { return InterlockedHelper.CacheNoLock(ref FFields, CreateFields); }
        }

        /// <summary>
        /// Reading the count builds the generic parameters if they are not cached yet; the cast to
        /// ushort follows the Cci interface.
        /// </summary>
        public ushort GenericParameterCount
        {
            get
            {
                return (ushort)this.GenericParameters.Length;
            }
        }

        public ImmutableArray<IGenericTypeParameter> GenericParameters
        {
            get { return InterlockedHelper.CacheNoLock(ref FGenericParameters, CreateGenericParameters); }
        }

        public bool HasDeclarativeSecurity
        {
            get { return false; }
        }

        /// <summary>
        /// The type used for this inside generated bodies. For a generic type it is the type
        /// instantiated over its own parameters, otherwise the definition itself.
        /// </summary>
        public ITypeDefinition InstanceType
        {
            get { return InterlockedHelper.CacheNoLock(ref FInstanceType, CreateInstanceType); }
        }

        /// <summary>
        /// The explicit Cci interface member builds a new generic instance reference on every read
        /// instead of using the cached InstanceType.
        /// </summary>
        IGenericTypeInstanceReference ITypeDefinition.InstanceType
        {
            get
            {
                return new Microsoft.Cci.Immutable.GenericTypeInstanceReference(this, GenericParameters, Host.InternFactory);
            }
        }

        public ImmutableArray<ITypeReference> Interfaces
        {
            get { return InterlockedHelper.CacheNoLock(ref FInterfaces, GetInterfaces); }
        }

        /// <summary>
        /// Translates each declared interface into a Cci reference through ParameterMap, dropping
        /// unresolved ones and the VL object interface. It remembers whether the disposable
        /// interface was already listed, so that the interface is appended at most once when
        /// NeedsDispose asks for it.
        /// </summary>
        IEnumerable<ITypeReference> GetInterfaces()
        {
            var disposeType = Host.DisposableInterfaceType;
            var hasDispose = false;
            foreach (var interf in DefinitionSymbol.Interfaces)
            {
                var cciInterface = Compilation.GetCciType(interf, ParameterMap, null);
                if (cciInterface != null && !cciInterface.IsSame(Host.VLObjectInterfaceType))
                {
                    hasDispose = hasDispose || cciInterface.IsSame(disposeType);
                    yield return cciInterface;
                }
            }

            // If we need to dispose but didn't list the interface yet explicitly - list it now
            if (!hasDispose && NeedsDispose(disposeType))
                yield return disposeType;
        }

        /// <summary>
        /// Returns true when the symbol declares an operation named Dispose, or when a managed
        /// field is disposable. Fields typed as this type's own instance are skipped. This reads
        /// Fields, so building Interfaces also builds the fields.
        /// </summary>
        bool NeedsDispose(ITypeReference disposeType)
        {
            // A user defined Dispose operation needs the disposable interface
            if (DefinitionSymbol.OperationDefinitions.Any(o => o.Name.NamePart == nameof(IVLDispose.Dispose)))
                return true;

            // Any managed field that is disposable?
            return Fields
                   .OfType<PatchedFieldDefinition>()
                   .Any(f => f.MemberSymbol.IsManaged && f.Type.InternedKey != InstanceType.InternedKey && f.IsDisposable);
        }

        /// <summary>
        /// Gives each type parameter a consecutive index starting at 0 in symbol order, so
        /// CreateParameterMap can pair them by position. Names come from the parameter's
        /// textual-code name, and the reference and value constraints are copied from the symbol.
        /// </summary>
        IEnumerable<IGenericTypeParameter> CreateGenericParameters()
        {
            ushort index = 0;
            foreach (var parameter in DefinitionSymbol.Parameters)
            {
                yield return new GenericTypeParameter()
                {
                    DefiningType = this,
                    Index = index++,
                    InternFactory = Host.InternFactory,
                    Name = Host.NameTable.GetNameFor(parameter.GetNameForTextualCode()),
                    MustBeReferenceType = parameter.MustBeReferenceType,
                    MustBeValueType = parameter.MustBeValueType,
                    MustHaveDefaultConstructor = false, // AFAIK .NET does not allow (T : new()) within [Copyable] types ("No new() constraint within Copyable type VL.Core.Register")
                    PlatformType = Host.PlatformType,
                    Variance = TypeParameterVariance.NonVariant     // VL does not do variance
                };
            }
        }

        /// <summary>
        /// All flags below follow from IsInterface: an interface is abstract, and every other type
        /// is a sealed, before-field-init reference-type class.
        /// </summary>
        public bool IsAbstract
        {
            get { return IsInterface; }
        }

        public bool IsAlias
        {
            get { return false; }
        }

        public bool IsBeforeFieldInit
        {
            get { return !IsInterface; }
        }

        public bool IsClass
        {
            get { return !IsInterface; }
        }

        public bool IsComObject
        {
            get { return false; }
        }

        public bool IsDelegate
        {
            get { return false; }
        }

        public bool IsEnum
        {
            get { return false; }
        }

        public bool IsGeneric
        {
            // True when the symbol declares at least one type parameter; CreateInstanceType relies
            // on it.
            get { return this.GenericParameters.Length > 0; }
        }

        public bool IsImmutable
        {
            get { return DefinitionSymbol.HasImmutableDefinition; }
        }

        public bool IsInterface
        {
            get { return DefinitionSymbol.IsInterface; }
        }

        public bool IsReferenceType
        {
            get { return true; }
        }

        public bool IsRuntimeSpecial
        {
            get { return false; }
        }

        public bool IsSealed
        {
            get { return !IsInterface; }
        }

        public bool IsSerializable
        {
            get { return false; }
        }

        public bool IsSpecialName
        {
            get { return false; }
        }

        public bool IsStatic
        {
            get { return false; }
        }

        public bool IsStruct
        {
            get { return false; }
        }

        public bool IsValueType
        {
            get { return false; }
        }

        public LayoutKind Layout
        {
            get { return LayoutKind.Auto; }
        }

        public bool MangleName
        {
            get { return true; }
        }

        /// <summary>
        /// Members lists nested types, then fields, properties (always empty here) and methods.
        /// Contains and the name lookups below scan this sequence in order.
        /// </summary>
        public IEnumerable<ITypeDefinitionMember> Members
        {
            get
            {
                return NestedTypes.Concat<ITypeDefinitionMember>(Fields).Concat(Properties).Concat(Methods);
            }
        }

        /// <summary>
        /// Only the methods made from Operations, including their debug twins. Methods adds
        /// constructors, With and interface overrides to these.
        /// </summary>
        public ImmutableArray<IMethodDefinition> UserMethods
        {
            get { return InterlockedHelper.CacheNoLock(ref FUserMethods, CreateUserMethods); }
        }

        public IEnumerable<IMethodDefinition> Methods
        {
            get { return InterlockedHelper.CacheNoLock(ref FMethods, CreateMethods); }
        }

        public IName Name
        {
            get
            {
                // Uses the document's name provider, so type names are unique across the document,
                // while member names come from this type's provider.
                return InterlockedHelper.CacheNoLock(ref FName, () => Document.NameProvider.GetUniqueName(DefinitionSymbol.GetNameForTextualCode()));
            }
        }

        public override NameProvider NameProvider { get; }

        public IEnumerable<INestedTypeDefinition> NestedTypes
        {
            get { return InterlockedHelper.CacheNoLock(ref FNestedTypes, CreateNestedTypes); }
        }

        public IPlatformType PlatformType
        {
            get { return Host.PlatformType; }
        }

        public IEnumerable<ITypeDefinitionMember> PrivateHelperMembers
        {
            get { return Enumerable.Empty<ITypeDefinitionMember>(); }
        }

        public IEnumerable<IPropertyDefinition> Properties
        {
            get { return Enumerable.Empty<IPropertyDefinition>(); }
        }

        public ITypeDefinition ResolvedType
        {
            get { return this; }
        }

        public IEnumerable<ISecurityAttribute> SecurityAttributes
        {
            get { return Enumerable.Empty<ISecurityAttribute>(); }
        }

        public uint SizeOf
        {
            get { return 0; }
        }

        public StringFormatKind StringFormat
        {
            get { return StringFormatKind.Unspecified; }
        }

        public PrimitiveTypeCode TypeCode
        {
            get { return PrimitiveTypeCode.NotPrimitive; }
        }

        public ITypeReference UnderlyingType
        {
            get { return null; }
        }

        /// <summary>
        /// Unlike the other lazy members, this one goes through EnsureMutableValue with a callback
        /// that assigns its result by reference.
        /// </summary>
        public IMethodDefinition WithMethod
        {
            get { return InterlockedHelper.EnsureMutableValue<IMethodDefinition>(ref FWithMethod, CreateWithMethod_); }
        }

        /// <summary>
        /// The interned key comes from the host's intern factory, keyed on this type as a type
        /// reference.
        /// </summary>
        protected override uint CreateInternedKey()
        {
            return Host.InternFactory.GetTypeReferenceInternedKey(this);
        }

        /// <summary>
        /// Builds an instance method With(field values…) that returns an instance holding the given
        /// values. Interfaces and abstract types get Dummy.Method instead. Its parameters pair with
        /// the instance fields from index 0, with no context or identity parameters.
        /// </summary>
        void CreateWithMethod_(ref IMethodDefinition result)
        {
            if (IsInterface || IsAbstract)
            {
                result = Dummy.Method;
                return;
            }

            var method = new MethodDefinition()
            {
                CallingConvention = CallingConvention.HasThis,
                ContainingTypeDefinition = this,
                InternFactory = Host.InternFactory,
                IsCil = true,
                IsHiddenBySignature = true,
                IsStatic = false,
                Name = NameProvider.WithMethodName,
                Parameters = new List<IParameterDefinition>(Fields.Length),
                Type = InstanceType,
                Visibility = TypeMemberVisibility.Public
            };
            // Adds one parameter per instance field, in Fields order, before the body is built,
            // because the pairing below indexes method.Parameters by field position.
            CreateParametersFromField(method);
            result = method;

            var block = new BlockStatement();
            var instanceType = InstanceType;
            // The field/parameter pairs collected next map each instance field to its parameter.
            // For delegate fields the value goes through GetFieldInitExpression, so a null
            // argument is replaced by the field type's default.
            var instance = new ThisReference() { Type = instanceType };

            // Each instance field pairs up with a parameter of the method
            var arguments = instanceType.Fields
                .Where(f => !f.IsStatic)
                .Select((f, i) => new { Field = f, Parameter = method.Parameters[i] })
                .ToDictionary(x => x.Field, x => GetFieldInitExpression(method, x.Field, x.Parameter));

            // Immutable instances get copied on write, mutable ones get written in place
            block.Statements.Add(new ConditionalStatement()
            {
                Condition = instance.Read(Host.VLObjectNodeContextField).Read(Host.NodeContextIsImmutableField),
                TrueBranch = new ReturnStatement() { Expression = GetCopyOnWriteExpression(instance, Constructor, arguments) },
                FalseBranch = new ReturnStatement() { Expression = GetWriteAllFieldsExpression(instance, arguments) }
            });

            // The source location and local scope providers of the compilation are passed on to
            // the generated body.
            method.Body = new SourceMethodBody(Host, Compilation.SourceLocationProvider, Compilation.LocalScopeProvider)
            {
                Block = block,
                LocalsAreZeroed = true,
                MethodDefinition = method
            };
        }

        /// <summary>
        /// Builds an expression that creates a new instance through the constructor. The arguments
        /// are the current node context and identity, followed by one value per instance field: the
        /// supplied argument if the field has one, otherwise the current field value. For reference
        /// types the copy is made only when some supplied value differs from the current one.
        /// </summary>
        IExpression GetCopyOnWriteExpression(IExpression instance, IMethodDefinition constructor, IReadOnlyDictionary<IFieldDefinition, IExpression> arguments)
        {
            var type = instance.Type.ResolvedType;
            var instanceFields = type.Fields.Where(f => !f.IsStatic);

            // StartWith puts context and identity in front of the field values, matching the
            // constructor's leading two parameters.
            var createInstance = new CreateObjectInstance()
            {
                Arguments = instanceFields
                    .Select(x => arguments.ValueOrDefault(x, null) ?? instance.Read(x.ResolvedField))
                    .StartWith(instance.Read(Host.VLObjectNodeContextField), instance.Read(Host.VLObjectIdentityField))
                    .ToList(),
                MethodToCall = constructor,
                Type = type
            };

            // Value types always get the new instance, without a change test.
            if (instance.Type.ResolvedType.IsValueType)
                return createInstance;

            // Only create a new instance if any of the field values changes
            IExpression anyChanged = null;
            // Folds the comparisons into a chain that tests the first argument first. With
            // arguments A, B, C in dictionary order, the reversed walk yields C!=c, then B!=b ?
            // true : (C!=c), and finally A!=a ? true : (B!=b ? true : C!=c).
            var count = 0;
            foreach (var pair in arguments.Reverse())
            {
                var currentValue = instance.Read(pair.Key);
                if (count++ > 0)
                {
                    anyChanged = new Conditional()
                    {
                        Condition = Expr.EqualsNot(pair.Value, currentValue, Host),
                        ResultIfTrue = new CompileTimeConstant() { Value = true, Type = Host.PlatformType.SystemBoolean },
                        ResultIfFalse = anyChanged,
                        Type = Host.PlatformType.SystemBoolean
                    };
                }
                else
                {
                    anyChanged = Expr.EqualsNot(pair.Value, currentValue, Host);
                }
            }

            // With no arguments there is nothing to compare, and the current instance is returned
            // unchanged.
            if (anyChanged != null)
            {
                return new Conditional()
                {
                    Condition = anyChanged,
                    ResultIfTrue = createInstance,
                    ResultIfFalse = instance,
                    Type = instance.Type
                };
            }
            return instance;
        }

        /// <summary>
        /// For a mutable instance, assigns every instance field in place, using the supplied
        /// argument where there is one and otherwise writing back the field's current value. The
        /// result is a block expression whose value is the instance itself.
        /// </summary>
        IExpression GetWriteAllFieldsExpression(IExpression instance, IReadOnlyDictionary<IFieldDefinition, IExpression> arguments)
        {
            var instanceFields = instance.Type.ResolvedType.Fields.Where(f => !f.IsStatic);
            var block = new BlockStatement();
            foreach (var field in instanceFields)
            {
                var target = Expr.Target(field, instance);
                // Fields without a supplied argument are reassigned their own value, so every
                // field gets exactly one assignment.
                var value = arguments.ValueOrDefault(field, null) ?? instance.Read(field);
                block.Add(Expr.Assign(target, value, Host.InternFactory));
            }
            // Evaluates the assignments and then yields the instance, so the With method can
            // return it directly.
            return new BlockExpression()
            {
                BlockStatement = block,
                Expression = instance,
                Type = instance.Type
            };
        }

        INamedTypeDefinition INamedTypeReference.ResolvedType
        {
            get { return this; }
        }

        /// <summary>
        /// These explicit Cci interface members forward to the cached immutable arrays, exposing
        /// them as plain sequences.
        /// </summary>
        IEnumerable<IFieldDefinition> ITypeDefinition.Fields
        {
            get { return Fields; }
        }

        IEnumerable<ITypeReference> ITypeDefinition.Interfaces
        {
            get { return Interfaces; }
        }

        IEnumerable<IGenericTypeParameter> ITypeDefinition.GenericParameters
        {
            get { return GenericParameters; }
        }

        public Scope InstanceScope
        {
            get { return InterlockedHelper.CacheNoLock(ref FInstanceScope, CreateInstanceScope); }
        }

        /// <summary>
        /// A linear search over Members, which compares by the member's own equality.
        /// </summary>
        public bool Contains(ITypeDefinitionMember member)
        {
            return Members.Contains(member);
        }

        /// <summary>
        /// Methods come in a fixed order: the static constructor when any static field exists, then
        /// the instance constructor and With for classes, then the user methods, and last the
        /// implementing methods of the explicit interface overrides.
        /// </summary>
        IEnumerable<IMethodDefinition> CreateMethods()
        {
            // Reading Fields here also builds them, so the field list is complete before any
            // method body is created.
            if (Fields.Any(f => f.IsStatic))
            {
                yield return CreateStaticConstructor();
            }
            if (!IsInterface)
            {
                yield return Constructor;
                yield return WithMethod;
            }
            foreach (var operation in UserMethods)
            {
                yield return operation;
            }
            foreach (var op in ExplicitImplementationOverrides)
            {
                yield return op.ImplementingMethod.ResolvedMethod;
            }
        }

        /// <summary>
        /// For each operation, yields an optional debug twin first and then the actual method,
        /// which receives a reference to the twin. An operation named Update with tracing on a
        /// class therefore gives UpdateDEBUG and then Update, both passed through the type's name
        /// provider.
        /// </summary>
        IEnumerable<IMethodDefinition> CreateUserMethods()
        {
            // Add methods for all operations
            foreach (var operation in Operations)
            {
                IMethodDefinition debugMethod = null;

                // The debug twin is made only when runtime support and tracing are both on, and
                // never for interfaces.
                if (IsRuntimeSupportEnabled && operation.IsTracingEnabled && !IsInterface)
                {
                    // Internal debug method - only for patches (no interfaces, no static methods or static types) since we want to run this with full image cache available to do fast data binding
                    yield return debugMethod = CreateMethodDefinition(operation, true);
                }

                // Actual method
                yield return CreateMethodDefinition(operation, false, debugMethod);
            }
        }

        /// <summary>
        /// For classes, creates a private virtual method plus a MethodImplementation for each
        /// virtual member of System.Object and of every inherited interface, but only when a user
        /// operation of matching name exists or the member is abstract. Each body adapts the
        /// interface signature to the operation's pins, or fills out parameters and the return
        /// value with defaults when no operation exists.
        /// </summary>
        IEnumerable<IMethodImplementation> CreateExplicitImplementationOverrides()
        {
            if (IsInterface)
                yield break;

            // System.Object is visited first, so operations named like its virtual methods (for
            // example ToString) override them. The VL object interface is skipped.
            foreach (var interf in new INamespaceTypeReference[] { Host.PlatformType.SystemObject }.Concat(InstanceType.GetInheritedInterfaces()))
            {
                if (interf.InternedKey == Host.VLObjectInterfaceType.InternedKey)
                    continue;

                var interfName = TypeHelper.GetTypeName(interf, NameFormattingOptions.UseReflectionStyleForNestedTypeNames);

                foreach (var method in interf.ResolvedType.Methods)
                {
                    // Only virtual members can be overridden, so every other member is skipped.
                    if (!method.IsVirtual)
                        continue;

                    // Do we have a method with such a name?
                    var methodName = method.Name.Value;

                    // Maps accessor names to operation names. A special-name get_Count looks for
                    // an operation named Count, and set_Count looks for SetCount. Any other name
                    // is used as it is.
                    var userOperationName = (NameAndVersion)methodName;
                    if (method.IsSpecialName)
                    {
                        if (methodName.StartsWith("set_"))
                        {
                            userOperationName = (NameAndVersion)("Set" + methodName.Substring(4));
                        }
                        else if (methodName.StartsWith("get_"))
                        {
                            userOperationName = (NameAndVersion)(methodName.Substring(4));
                        }
                    }

                    // When an object method has no operation of its name and is not abstract, no
                    // override is made; abstract interface members always get one.
                    var operation = Operations.FirstOrDefault(o => o.Name == userOperationName);
                    // Hack: Should we implement this method explictly?
                    // Not needed if we already have a compatible method (support operator overloading) or if this is an abstract method
                    if (operation != null || method.IsAbstract)
                    {
                        // The reflection-style name Interface.Method keeps implementations of
                        // same-named members from different interfaces apart, and private
                        // visibility keeps them reachable only through the interface.
                        var implementingMethod = new MethodDefinition()
                        {
                            CallingConvention = CallingConvention.HasThis,
                            ContainingTypeDefinition = this,
                            InternFactory = Host.InternFactory,
                            IsCil = true,
                            IsHiddenBySignature = true,
                            IsVirtual = true,
                            Name = Host.NameTable.GetNameFor(interfName + "." + methodName),
                            Type = method.Type,
                            Visibility = TypeMemberVisibility.Private,
                        };

                        // Parameters are copied from the interface method with their index and
                        // type, then re-parented to the new method so Cci treats them as its own.
                        var parameters = implementingMethod.Parameters = new List<IParameterDefinition>((int)method.ParameterCount);
                        foreach (var parameter in method.Parameters)
                        {
                            var newParameter = new ParameterDefinition();
                            newParameter.Copy(parameter, Host.InternFactory);
                            newParameter.ContainingSignature = implementingMethod;
                            parameters.Add(newParameter);
                        }

                        // Pushed from InstanceScope so the body can read and write the instance
                        // fields; the dummy operation symbol is used because the method does not
                        // stand for a user operation itself.
                        var scope = InstanceScope.Push(implementingMethod, VL.Lang.Symbols.Dummy.OperationDefinitionSymbol, ParameterMap, null);
                        var block = scope.Block;

                        // The builder treats this, typed as InstanceType, as the instance on which
                        // patch nodes operate.
                        var patchBuilder = new PatchBuilder(scope, null, ParameterMap, new ThisReference() { Type = InstanceType });

                        var returnExpression = new ReturnStatement();

                        // The method's body is built as a one-node patch that invokes the
                        // operation, with pins wired to parameters, out parameters and the return
                        // value.
                        if (operation != null)
                        {
                            // Wire up parameters
                            var patch = new PatchSymbol(ElementKind.IndependentPatchFlag, null, methodName);
                            // The parameter-to-pin map is indexed by parameter index below, so it
                            // has to cover every parameter of the interface method.
                            var operationDefinition = Compilation.GetVlOperation(method, Document.DocumentSymbols);

                            var parameterPinMap = operationDefinition.GetParameterPinDefinitionMap(Compilation);
                            // The node is added to a fresh independent patch that holds nothing
                            // else, so building that patch emits exactly this call.
                            var node = NodeSymbol.FromDefinition(patch, operation);
                            patch.Symbols.Add(node);

                            foreach (var pin in node.Inputs)
                            {
                                // A state input receives this, so the operation runs on the
                                // current instance.
                                if (pin.IsState)
                                {
                                    // Typically the last pin sets the state of the next invokation
                                    patchBuilder.Bind(pin, new ThisReference() { Type = InstanceType });
                                    continue;
                                }

                                // Better use the type of the matching pin - the IL compiler might sometimes support overloading on properties types - eg IReadableImage vs IImage
                                var pinType = patchBuilder.GetType(pin.Type)?.ResolvedType ?? Dummy.TypeDefinition;

                                // An input takes the first non-out parameter whose mapped pin name
                                // matches and whose type can be assigned to the pin type. An input
                                // with no such parameter is left unbound for the patch builder to
                                // handle.
                                var parameter = parameters
                                .Where(p => !p.IsOut() &&
                                            parameterPinMap[p.Index].Name == pin.Name && 
                                            TypeHelper.TypesAreAssignmentCompatible(p.Type.ResolvedType, pinType.ResolvedType, true))
                                .FirstOrDefault();

                                if (parameter != null)
                                {
                                    // The parameter value is converted to the pin type;
                                    // preferCopyOnWrite is passed along for mutable values.
                                    var convert = (Expression)new ParameterSlot(Host, parameter).Read(scope).Convert(pinType, patchBuilder, preferCopyOnWrite: true);
                                    scope.Bind(pin, new ExpressionSlot(Host, convert));
                                }
                            }

                            // Build the final method call
                            patchBuilder.Build(patch, scope);

                            // Take care of out pins
                            var consumedPins = new HashSet<IPinSymbol>();
                            // Hack: Take care of out parameter ordering. O ordering information is stored yet these might be "use pin result" parameters
                            foreach (var parameter in parameters.Where(p => p.IsOut()))
                            {
                                // Each out parameter takes the first output pin of the same mapped
                                // name and compatible type. consumedPins lets a pin serve only one
                                // out parameter; a parameter that finds no pin, or only a pin
                                // already used, is assigned the type's default.
                                var parameterType = parameter.Type.ResolvedType;

                                // Find where we can we get the result for this from
                                var pinName = parameterPinMap[parameter.Index].Name;
                                var pin = node.Outputs.FirstOrDefault(p => p.Name == pinName && TypeHelper.TypesAreAssignmentCompatible(patchBuilder.GetType(p.Type).ResolvedType, parameterType, true));
                                IExpression result;
                                if (pin != null && consumedPins.Add(pin))
                                {
                                    result = patchBuilder.GetExpressionOrDefault(pin);
                                }
                                else
                                {
                                    result = patchBuilder.Default(parameterType);
                                }

                                block.Add(new BoundExpression() { Definition = parameter, Type = parameter.Type }.Assign(result.Convert(parameterType, patchBuilder, preferCopyOnWrite: true), Host.InternFactory));
                            }

                            // Field disposal runs after the operation call and the out
                            // assignments, and only when the interface is the disposable one.
                            DisposManagedFields(interf, scope);

                            // Pick the return value if the method has a return type
                            if (!implementingMethod.Type.IsSame(Host.PlatformType.SystemVoid))
                            {
                                // The return value is the last output pin that no out parameter
                                // used and whose type fits the return type; without one, the
                                // default assigned further down is returned.
                                var returnPin = node.Outputs
                                    .LastOrDefault(p => !consumedPins.Contains(p) && 
                                                        TypeHelper.TypesAreAssignmentCompatible(patchBuilder.GetType(p.Type)?.ResolvedType ?? Dummy.TypeDefinition, implementingMethod.Type.ResolvedType, true));
                                if (returnPin != null)
                                {
                                    returnExpression.Expression = patchBuilder.GetExpressionOrDefault(returnPin);
                                }
                            }
                        }
                        else
                        {
                            // Without an operation, an abstract disposable member still disposes
                            // the managed fields, and every out parameter is set to its default.
                            DisposManagedFields(interf, scope);

                            // Set out parameters to default
                            foreach (var parameter in parameters.Where(p => p.IsOut()))
                            {
                                block.Add(new BoundExpression() { Definition = parameter, Type = parameter.Type }.Assign(patchBuilder.Default(parameter.Type), Host.InternFactory));
                            }

                            // If the instance type fits the return type, this is returned, for
                            // example for members that return the implementing interface.
                            if (TypeHelper.TypesAreAssignmentCompatible(InstanceType, implementingMethod.Type.ResolvedType, true))
                            {
                                // Just return the current instance
                                returnExpression.Expression = new ThisReference() { Type = InstanceType };
                            }
                        }

                        // Any non-void method still lacking a return expression returns the type's
                        // default, so every path through the body returns a value.
                        if (returnExpression.Expression == null && !implementingMethod.Type.IsSame(Host.PlatformType.SystemVoid))
                        {
                            returnExpression.Expression = patchBuilder.Default(implementingMethod.Type);
                        }

                        block.Statements.Add(returnExpression);
                        implementingMethod.Body = new SourceMethodBody(Host)
                        {
                            LocalsAreZeroed = true,
                            MethodDefinition = implementingMethod,
                            Block = block
                        };

                        // Links the interface member to its private implementation; CreateMethods
                        // also lists the implementing method as a member of this type.
                        yield return new MethodImplementation()
                        {
                            ContainingType = this,
                            ImplementedMethod = method,
                            ImplementingMethod = implementingMethod
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Appends a static SafeDispose call for each non-static, managed, disposable patched field
        /// to the scope's block. For any interface other than the host's disposable interface it
        /// returns without adding anything.
        /// </summary>
        void DisposManagedFields(ITypeReference interf, Scope scope)
        {
            // Exit early if this is anyway not a disposable interface method
            if (!interf.IsSame(Host.DisposableInterfaceType))
                return;

            // Dispose all disposable fields
            foreach (var field in Fields.OfType<PatchedFieldDefinition>())
            {
                // Static fields, unmanaged fields and fields of other definition kinds are
                // skipped; each value is boxed because SafeDispose takes an object argument.
                if (!field.IsStatic && field.MemberSymbol.IsManaged && field.IsDisposable)
                {
                    // Insert a call to SafeDispose for each field
                    var slot = scope.GetSlot(field);
                    scope.Block.Statements.Add(new ExpressionStatement()
                    {
                        Expression = new MethodCall()
                        {
                            Arguments = new List<IExpression>() { slot.Read(scope).Box(Host.PlatformType) },
                            IsStaticCall = true,
                            MethodToCall = Host.SafeDisposeMethod,
                            Type = Host.SafeDisposeMethod.Type
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Picks the static or the instance method class from the operation. Debug twins get DEBUG
        /// appended before the name is made unique in this type's name scope.
        /// </summary>
        IMethodDefinition CreateMethodDefinition(IOperationDefinitionSymbol operation, bool isDebug, IMethodDefinition debugMethod = null)
        {
            var name = NameProvider.GetUniqueName(isDebug ? operation.Name.GetNameForTextualCode() + "DEBUG" : operation.Name.GetNameForTextualCode());
            if (operation.IsStatic)
            {
                return new PatchedStaticMethodDefinition(this, operation, isDebug, debugMethod, name);
            }
            else
            {
                return new PatchedInstanceMethodDefinition(this, operation, isDebug, debugMethod, name);
            }
        }

        /// <summary>
        /// Nested types come first, with no operations and forwards left out, then private helper
        /// types, which carry their own operation definitions.
        /// </summary>
        IEnumerable<INestedTypeDefinition> CreateNestedTypes()
        {
            // Nested public sub-types
            foreach (var item in DefinitionSymbol.NestedTypes.Where(n => !n.IsForward()))
            {
                yield return new PatchedNestedTypeDefinition(this, item, Enumerable.Empty<IOperationDefinitionSymbol>());
            }
            // Nested private helper types
            foreach (var item in DefinitionSymbol.PrivateHelperTypes)
            {
                yield return new PatchedNestedTypeDefinition(this, item, item.OperationDefinitions);
            }
        }

        /// <summary>
        /// Interfaces have no fields. Instance fields of the symbol come before the static fields
        /// created by ImplementationHelpers; static fields of the symbol are not emitted in the
        /// first loop.
        /// </summary>
        IEnumerable<IFieldDefinition> CreateFields()
        {
            if (IsInterface)
                yield break;

            // Included only when it is a real field and not the Dummy placeholder.
            var defaultInstanceField = DefaultInstanceField;
            if (defaultInstanceField != Dummy.FieldDefinition)
                yield return defaultInstanceField;

            // Each instance field takes a unique name in this type's scope, built from its
            // textual-code name.
            foreach (var field in DefinitionSymbol.Fields)
            {
                if (!field.IsStatic)
                    yield return new PatchedFieldDefinition(this, field, NameProvider.GetUniqueName(field.GetNameForTextualCode()));
            }

            foreach (var field in ImplementationHelpers.CreateStaticFields(this))
            {
                yield return field;
            }
        }

        /// <summary>
        /// Builds the public instance constructor (context, identity, then one parameter per
        /// instance field). It calls the VL object base constructor and writes each parameter into
        /// its field. Interfaces get Dummy.MethodDefinition.
        /// </summary>
        IMethodDefinition CreateConstructor()
        {
            if (IsInterface)
                return Dummy.MethodDefinition;

            // The capacity of Fields.Length + 2 leaves room for context and identity; it may be
            // larger than needed because static fields are counted too.
            var method = new MethodDefinition()
            {
                CallingConvention = CallingConvention.HasThis,
                ContainingTypeDefinition = this,
                InternFactory = Host.InternFactory,
                IsCil = true,
                IsHiddenBySignature = true,
                IsRuntimeSpecial = true,
                IsSpecialName = true,
                IsStatic = false,
                Name = Host.NameTable.Ctor,
                Parameters = new List<IParameterDefinition>(Fields.Length + 2),
                Type = Host.PlatformType.SystemVoid,
                Visibility = TypeMemberVisibility.Public
            };

            // Context and identity must be added before the field parameters so they take indices
            // 0 and 1, which StaticConstructorBlock and GetCopyOnWriteExpression depend on.
            var contextParameter = CreateContextParameter(method);
            var identityParameter = CreateIdentityParameter(method);
            CreateParametersFromField(method);

            // Pushed from InstanceScope, so field slots resolve to fields on this inside the
            // constructor body.
            var scope = InstanceScope.Push(method, null, ParameterMap, null);
            var patchBuilder = new PatchBuilder(scope, null, ParameterMap, new ThisReference() { Type = InstanceType });

            // Call to base class constructor
            if (IsClass)
            {
                var nodeContext = contextParameter.Bind();
                var identity = identityParameter.Bind();

                // For non-flexible types the context passed to the base is first rewritten with
                // the type's immutability flag, so instances carry whether they are copy-on-write.
                if (!DefinitionSymbol.IsFlexible())
                {
                    // Validate identity
                    nodeContext = nodeContext.Call(Host.NodeContextWithIsImmutableMethod, Host,
                        new CompileTimeConstant() { Type = Host.PlatformType.SystemBoolean, Value = DefinitionSymbol.HasImmutableDefinition });
                }

                // The base constructor is referenced by signature on the VL object type, taking a
                // node context and a UInt32 identity.
                scope.Block.Statements.Add(new ExpressionStatement()
                {
                    Expression = new MethodCall
                    {
                        Arguments = new List<IExpression>
                        {
                            nodeContext,
                            identity
                        },
                        MethodToCall = new MethodReference(Host, Host.VLObjectType, CallingConvention.HasThis, Host.PlatformType.SystemVoid, method.Name, 0, Host.NodeContextType, Host.PlatformType.SystemUInt32),
                        ThisArgument = new ThisReference() { Type = InstanceType },
                        Type = Host.PlatformType.SystemVoid,
                    }
                });
            }

            // Field parameters start at index 2, after context and identity; statics are skipped
            // in the same Fields order used by CreateParametersFromField, so position i always
            // matches the field.
            var i = 2;
            foreach (var field in Fields)
            {
                if (!field.IsStatic)
                {
                    // constructor parameters always pair up with fields
                    var parameter = method.Parameters[i++];
                    scope.GetSlot(field).WriteToBlock(scope, GetFieldInitExpression(method, field, parameter), patchBuilder);
                }
            }

            method.Body = new SourceMethodBody(Host, Compilation.SourceLocationProvider, Compilation.LocalScopeProvider)
            {
                Block = scope.Block,
                LocalsAreZeroed = true,
                MethodDefinition = method
            };

            return method;
        }

        /// <summary>
        /// Creates the private static constructor, whose block is a StaticConstructorBlock that
        /// builds the statements on first read. CreateMethods only adds it when at least one static
        /// field exists.
        /// </summary>
        IMethodDefinition CreateStaticConstructor()
        {
            // Create static constructor to initialize the static fields
            var method = new MethodDefinition()
            {
                CallingConvention = CallingConvention.Default,
                ContainingTypeDefinition = this,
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

            // The body of the static constructor is built lazily on first access
            var body = new SourceMethodBody(Host, Compilation.SourceLocationProvider, Compilation.LocalScopeProvider)
            {
                Block = new StaticConstructorBlock(this, method),
                LocalsAreZeroed = true,
                MethodDefinition = method
            };

            method.Body = body;

            return method;
        }

        /// <summary>
        /// Appends one parameter per instance field in Fields order. The constructor and With both
        /// use it, so their field parameters line up with the same fields.
        /// </summary>
        void CreateParametersFromField(MethodDefinition method)
        {
            foreach (var field in Fields)
            {
                if (!field.IsStatic)
                {
                    // fields always pair up with constructor parameters
                    var parameter = CreateParameterFromField(method, field);
                    method.Parameters.Add(parameter);
                }
            }
        }

        /// <summary>
        /// Adds a parameter typed like the VL object's node context field, at whatever index is
        /// next.
        /// </summary>
        ParameterDefinition CreateContextParameter(MethodDefinition method)
        {
            var parameter = CreateParameterFromField(method, Host.VLObjectNodeContextField);
            method.Parameters.Add(parameter);
            return parameter;
        }       

        /// <summary>
        /// Adds a parameter typed like the VL object's identity field, at whatever index is next.
        /// </summary>
        ParameterDefinition CreateIdentityParameter(MethodDefinition method)
        {
            var parameter = CreateParameterFromField(method, Host.VLObjectIdentityField);
            method.Parameters.Add(parameter);
            return parameter;
        }

        /// <summary>
        /// The index is the current parameter count, so the result must be added to
        /// method.Parameters before the next one is made. The name is the lowercased field name
        /// made unique; a field named Position becomes position unless that is taken.
        /// </summary>
        ParameterDefinition CreateParameterFromField(MethodDefinition method, IFieldDefinition field)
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
        /// Reads the parameter, except for delegate-typed fields, where a parameter equal to its
        /// default value is replaced by the default value expression for the field type.
        /// </summary>
        IExpression GetFieldInitExpression(MethodDefinition method, IFieldDefinition field, IParameterDefinition parameter)
        {
            IExpression result = new BoundExpression() { Definition = parameter, Type = parameter.Type };
            if (field.Type.ResolvedType.IsDelegate)
            {
                // Replace null delegates by the default value
                var builder = new ExpressionBuilder(Host, method, null, Compilation, Document.DocumentSymbols, ParameterMap, null);
                // The conditional compares the parameter with default(parameterType) and picks the
                // field type's default expression when they are equal.
                result = new Conditional
                {
                    Condition = new Equality
                    {
                        LeftOperand = result,
                        RightOperand = new DefaultValue() { DefaultValueType = parameter.Type, Type = parameter.Type },
                        Type = Host.PlatformType.SystemBoolean,
                    },
                    ResultIfTrue = builder.GetDefaultValueExpression(field.Type),
                    ResultIfFalse = result,
                    Type = parameter.Type,
                };
            }
            return result;
        }

        /// <summary>
        /// Filters Members by the predicate in member order; the predicate is called once per
        /// member.
        /// </summary>
        public IEnumerable<ITypeDefinitionMember> GetMatchingMembers(Function<ITypeDefinitionMember, bool> predicate)
        {
            foreach (var item in Members)
            {
                if (predicate(item))
                    yield return item;
            }
        }

        /// <summary>
        /// Matches by the name's unique key, or by its case-insensitive key when ignoreCase is set,
        /// and then applies the predicate.
        /// </summary>
        public IEnumerable<ITypeDefinitionMember> GetMatchingMembersNamed(IName name, bool ignoreCase, Function<ITypeDefinitionMember, bool> predicate)
        {
            foreach (var item in Members)
            {
                if (item.Name.UniqueKey == name.UniqueKey || (ignoreCase && name.UniqueKeyIgnoringCase == item.Name.UniqueKeyIgnoringCase))
                {
                    if (predicate(item))
                        yield return item;
                }
            }
        }

        /// <summary>
        /// The same name match as above, without a predicate.
        /// </summary>
        public IEnumerable<ITypeDefinitionMember> GetMembersNamed(IName name, bool ignoreCase)
        {
            foreach (var item in Members)
            {
                if (item.Name.UniqueKey == name.UniqueKey || (ignoreCase && name.UniqueKeyIgnoringCase == item.Name.UniqueKeyIgnoringCase))
                {
                    yield return item;
                }
            }
        }

        /// <summary>
        /// The element attribute receives a single named argument, IsImmutable, taken from the
        /// symbol's immutability.
        /// </summary>
        protected override IEnumerable<IMetadataNamedArgument> CreateElementAttributeArguments()
        {
            yield return new MetadataNamedArgument()
            {
                ArgumentName = Host.NameTable.GetNameFor("IsImmutable"),
                ArgumentValue = new MetadataConstant()
                {
                    Value = IsImmutable,
                    Type = Host.PlatformType.SystemBoolean
                },
                Type = Host.PlatformType.SystemBoolean
            };
        }

        /// <summary>
        /// Creates the scope shared by all instance code: the node context is read from this
        /// through the VL object type, and each instance field is bound to a slot on the instance
        /// type. Constructors, With and interface overrides push their own scopes on top of it.
        /// </summary>
        protected virtual Scope CreateInstanceScope()
        {
            // Create a parent scope for all instance fields
            var nodeContext = new BoundExpression()
            {
                Definition = Host.VLObjectNodeContextField,
                Type = Host.VLObjectNodeContextField.Type,
                Instance = new ThisReference() { Type = Host.VLObjectType }
            };
            // The instance scope is a child of StaticScope, so static fields stay visible from
            // instance code.
            var scope = StaticScope.Push(false, nodeContext);

            var thisSlot = new ThisSlot(Host, InstanceType);
            foreach (var f in Fields)
            {
                if (!f.IsStatic)
                {
                    BindField(scope, f, thisSlot);
                }
            }
            return scope;
        }

        /// <summary>
        /// Binds the Cci field, its member symbol and, where present, the symbol's slot to one
        /// FieldSlot, so a lookup through any of the three reaches the same storage.
        /// </summary>
        void BindField(Scope scope, IFieldDefinition field, ThisSlot thisSlot = null)
        {
            var s = new FieldSlot(Host, field, thisSlot);
            scope.Bind(field, s);

            if (field is PatchedFieldDefinition f)
            {
                var ps = f.MemberSymbol;
                scope.Bind(ps, s);

                var sl = ps.Slot;
                if (sl != null)
                {
                    scope.Bind(sl, s);
                }
            }
        }

        /// <summary>
        /// The name includes the compilation's Age, which tells apart definitions of the same type
        /// from different compilations.
        /// </summary>
        public override string ToString()
        {
            return $"{TypeHelper.GetTypeName(this)} (Patched, Compilation {Compilation.Age})";
        }

        /// <summary>
        /// For a generic type Foo&lt;T&gt; this returns Foo&lt;T&gt; instantiated over its own
        /// parameter, the type of this inside its methods; for other types it returns the
        /// definition itself.
        /// </summary>
        ITypeDefinition CreateInstanceType()
        {
            if (IsGeneric)
                return Microsoft.Cci.Immutable.GenericTypeInstance.GetGenericTypeInstance(this, GenericParameters, Host.InternFactory);
            return this;
        }

        /// <summary>
        /// A block that stands in for the static constructor's statements and builds them on first
        /// read. It initialises every static field: the default instance, pin value fields, fields
        /// with an initial value, and the rest with defaults.
        /// </summary>
        sealed class StaticConstructorBlock : IBlockStatement
        {
            private readonly PatchedNamedTypeDefinition FType;
            private readonly IMethodDefinition FStaticConstructor;
            private IBlockStatement FBlock;

            public StaticConstructorBlock(PatchedNamedTypeDefinition type, IMethodDefinition staticConstructor)
            {
                FType = type;
                FStaticConstructor = staticConstructor;
            }

            /// <summary>
            /// The real block is created by CreateBlock on first read and reused afterwards.
            /// </summary>
            IBlockStatement Block => InterlockedHelper.Cache(ref FBlock, this, CreateBlock);

            /// <summary>
            /// Walks the static fields in Fields order and writes one initialisation into the
            /// static scope's block per field.
            /// </summary>
            IBlockStatement CreateBlock()
            {
                var expressionBuilder = new ExpressionBuilder(FType.Host, FStaticConstructor, null, FType.Compilation, FType.Document.DocumentSymbols, FType.ParameterMap, null);
                var scope = FType.StaticScope.Push(FStaticConstructor, null, FType.ParameterMap, null);
                var patchBuilder = new PatchBuilder(scope, null, FType.ParameterMap, null);

                foreach (var field in FType.Fields)
                {
                    if (field.IsStatic)
                    {
                        // A default instance field is filled from a user CreateDefault method when
                        // one exists, otherwise from the constructor called with default
                        // arguments.
                        var slot = scope.GetSlot(field);

                        // Default instance field?
                        if (field == FType.DefaultInstanceField)
                        {
                            // Just one overload for now

                            var createMethod = FType.Methods.FirstOrDefault(m => m.IsStatic && 
                                                                             m.Name.Value == "CreateDefault" && 
                                                                             m.ParameterCount == 0 && 
                                                                             m.Type.IsSame(FType));
                            // Only a static, parameterless CreateDefault that returns this type is
                            // used.
                            if (createMethod != null)
                            {
                                // Forward to user CreateDefault method
                                var call2 = new MethodCall
                                {
                                    IsStaticCall = true,
                                    MethodToCall = createMethod,
                                    Type = createMethod.Type
                                };
                                slot.WriteToBlock(scope, call2, patchBuilder);
                            }
                            else
                            {
                                // The constructor arguments are a default node context, a default
                                // identity, and then one value per instance field.
                                var ctor = ImplementationHelpers.GetInstanceMember(FType, FType.Constructor);

                                // Call constructor with default values
                                var arguments = new List<IExpression>((int)ctor.ParameterCount);
                                // NodeContext
                                arguments.Add(expressionBuilder.GetDefaultValueExpression(patchBuilder.Host.NodeContextType));
                                // Identity
                                arguments.Add(expressionBuilder.GetDefaultValueExpression(patchBuilder.Host.VLObjectIdentityField.Type));

                                // Parameters after the first two pair by position with the
                                // instance fields, in the same order the constructor itself uses.
                                var index = 0;
                                var fields = FType.Fields.Where(f => !f.IsStatic).ToArray();
                                foreach (var parameter in ctor.Parameters.Skip(2))
                                {
                                    var instanceField = fields[index++];
                                    if (instanceField is PatchedFieldDefinition f)
                                    {
                                        // Pull the initial value of the field definition symbol as that might be different to the pin.DefaultValue 
                                        // E.g. PatchEditors use this mechanism to set the visible property for shapes
                                        var symbol = f.MemberSymbol;
                                        // Patched fields use their symbol's initial value or the
                                        // type default, so values set on the field definition
                                        // carry over into the default instance.
                                        arguments.Add(expressionBuilder.GetValueOrDefaultExpression(symbol.InitialValue, symbol.Type));
                                    }
                                    else
                                    {
                                        // Other fields use the default of the parameter type.
                                        arguments.Add(expressionBuilder.GetDefaultValueExpression(parameter.Type));
                                    }
                                }

                                var call = new CreateObjectInstance
                                {
                                    Arguments = arguments,
                                    MethodToCall = ctor,
                                    Type = FType.InstanceType
                                };
                                slot.WriteToBlock(scope, call, patchBuilder);
                            }
                        }
                        else
                        {
                            // Pin value fields take the pin's value, converted to the field type.
                            if (field is PinValueFieldDefinition f)
                            {
                                slot.WriteToBlock(scope, expressionBuilder.GetValueExpression(f.Pin.Value, f.Type), patchBuilder);
                            }
                            else
                            {
                                // Might still be a pin value field - but not recognized since Cci class members are copied e.g. visual shape properties
                                if (field is PatchedFieldDefinition f2 && f2.MemberSymbol.InitialValue != null)
                                {
                                    // Patched fields with a non-null initial value take that
                                    // value; every other static field gets its type's default.
                                    slot.WriteToBlock(scope, expressionBuilder.GetValueExpression(f2.MemberSymbol.InitialValue, f2.Type), patchBuilder);
                                }
                                else
                                {
                                    slot.WriteToBlock(scope, expressionBuilder.GetDefaultValueExpression(field.Type), patchBuilder);
                                }
                            }
                        }
                    }
                }

                return scope.Block;
            }

            /// <summary>
            /// These members forward to the built block, so the first read of any of them triggers
            /// CreateBlock.
            /// </summary>
            public IEnumerable<ILocation> Locations => ((IObjectWithLocations)Block).Locations;

            public IEnumerable<IStatement> Statements => Block.Statements;

            public bool UseCheckedArithmetic => Block.UseCheckedArithmetic;

            /// <summary>
            /// Visits this wrapper as a block statement; the visitor reaches the generated
            /// statements through Statements.
            /// </summary>
            public void Dispatch(ICodeVisitor visitor)
            {
                visitor.Visit(this);
            }
        }
    }
}
