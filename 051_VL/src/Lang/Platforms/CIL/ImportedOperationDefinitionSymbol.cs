/*
 * Wraps imported metadata members (methods, property accessors and fields) as atomic node
 * definitions whose inputs and outputs are pins. The abstract base builds the input, output and
 * parameter-pin lists once, on first access, by calling the subclass's CreateInputs, CreateOutputs
 * and CreateParameterPinMap. The operation subclasses derive pins from whether the method is
 * static, whether it is a constructor, its return type and its out parameters. Property accessors
 * reuse that logic but take their name and documentation id from the property. Field getters
 * expose the field value as one output pin. Region, forwarding and body members return fixed
 * dummies or constants, because an imported member has no patch of its own.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Cecil = Microsoft.Cci;
using VL.Lang.Symbols;
using VL.Model;
using VL.Core.Import;

namespace VL.Lang.Platforms.CIL
{
    /// <summary>
    /// ContainingMember is the member the node stands for when that differs from the definition, as
    /// with a property whose accessor method is the definition; otherwise it stays null.
    /// </summary>
    abstract class ImportedNodeDefinitionSymbol : ImportedDefinitionSymbol, INodeDefinitionSymbol
    {
        public ImportedNodeDefinitionSymbol(ImportedConcreteTypeSymbol containingType, Cecil.ITypeDefinitionMember definition, Cecil.ITypeDefinitionMember containingMember = null)
            : base(containingType.Importer, definition)
        {
            ContainingType = containingType;
            ContainingMember = containingMember;
        }

        /// <summary>
        /// Narrows the stored definition back to the member type the constructor received; the
        /// operation and field subclasses narrow it further.
        /// </summary>
        public new Cecil.ITypeDefinitionMember Definition => base.Definition as Cecil.ITypeDefinitionMember;

        public override ModuleSymbolSource SymbolSource => ContainingType.SymbolSource;

        public ImportedConcreteTypeSymbol ContainingType { get; }

        public Cecil.ITypeDefinitionMember ContainingMember { get; }

        public abstract ImmutableArray<ITypeParameterSymbol> TypeParameters { get; }

        public abstract bool IsBoundToType { get; }

        public override ISymbol Parent => ContainingType;

        public ITypeParameterSymbol RegionStateType => Dummy.TypeParameterSymbol;

        public virtual IOperationDefinitionSymbol ForwardedOperation => Dummy.OperationDefinitionSymbol;

        public IEnumerable<IConcreteTypeSymbol> PrivateHelperTypes => Enumerable.Empty<IConcreteTypeSymbol>();

        public virtual IPatchSymbol Body => Dummy.PatchSymbol;

        public IEnumerable<ElementKind> ApplicationKinds => this.GetApplicationKinds();

        protected override string GetName() => ImportHelper.GetNodeName(Definition, Importer.Host);

        protected override CategoryAndSmell GetCategory() => ContainingType.DefaultCategoryForNodes;

        protected override string GetDocuId() => ImportHelper.GetDocuID(Definition);

        protected abstract IEnumerable<IPinDefinitionSymbol> CreateInputs();

        ImmutableArray<IPinDefinitionSymbol> _inputs;
        /// <summary>
        /// Built on the first read through CreateInputs and then reused, so the subclass factories
        /// must not depend on state that changes after construction.
        /// </summary>
        public ImmutableArray<IPinDefinitionSymbol> Inputs => InterlockedHelper.CacheNoLock(ref _inputs, CreateInputs);

        public bool IsAdaptiveLeave => this.GetIsAdaptiveLeave();

        public bool IsAtomic => true;

        public bool IsPlaceholder => false;

        /// <summary>
        /// A node counts as generic as soon as it declares at least one type parameter.
        /// </summary>
        public bool IsGeneric => TypeParameters.Any();

        public bool IsRecursive => false;

        public bool NeverInline => false;

        protected abstract IEnumerable<IPinDefinitionSymbol> CreateOutputs();

        ImmutableArray<IPinDefinitionSymbol> _outputs;
        public ImmutableArray<IPinDefinitionSymbol> Outputs => InterlockedHelper.CacheNoLock(ref _outputs, CreateOutputs);

        public IEnumerable<IPinDefinitionSymbol> Pins => Inputs.Concat(Outputs);

        public IEnumerable<IPatch> InnerPatches => Enumerable.Empty<IPatch>();

        protected abstract ImmutableArray<IPinDefinitionSymbol> CreateParameterPinMap();

        ImmutableArray<IPinDefinitionSymbol> _parameterPinMap;
        public ImmutableArray<IPinDefinitionSymbol> ParameterPinMap => InterlockedHelper.Initialize(ref _parameterPinMap, CreateParameterPinMap);

        /// <summary>
        /// The category is shown only for instance members, as decided by
        /// ImportHelper.IsInstanceMember.
        /// </summary>
        public bool ShowCategory => ImportHelper.IsInstanceMember(Definition, Importer.Host);

        /// <summary>
        /// Picks the first input flagged as state; yields null when no input is flagged.
        /// </summary>
        public IPinDefinitionSymbol StateInput => Inputs.FirstOrDefault(p => p.IsState);

        public IPinDefinitionSymbol StateOutput => Outputs.FirstOrDefault(p => p.IsState);

        /// <summary>
        /// Prefers the state input's type and falls back to the state output's type; null when
        /// neither pin exists.
        /// </summary>
        public ITypeSymbol StateType => (StateInput?.Type) ?? StateOutput?.Type;

        public ControlPointKind SupportedBorderControlPoints => ControlPointKind.None;

        public INodeDefinitionSymbol UnspecializedVersion => null;

        IConcreteTypeSymbol INodeDefinitionSymbol.ContainingType => ContainingType;

        IReadOnlyList<ITypeParameterSymbol> INodeDefinitionSymbol.TypeParameters => TypeParameters;

        IReadOnlyList<INodeDefinitionSymbol> INodeDefinitionSymbol.NodeParameters => Array.Empty<INodeDefinitionSymbol>();

        IReadOnlyList<ITypeSymbol> INodeDefinitionSymbol.TypeArguments => Array.Empty<ITypeSymbol>();

        /// <summary>
        /// The same this-pin class serves both sides; isInput selects whether the pin takes the
        /// instance in or hands it back out.
        /// </summary>
        protected ImportedThisPinDefinitionSymbol CreateThisPin(bool isInput) => new ImportedThisPinDefinitionSymbol(this, isInput);

        public bool RegionIsSynchronous => false;

        public bool RegionExecutesOnlyOnce => false;

        public ITypeSymbol GetControlPointType(IBorderControlPointSymbol cp, ITypeSymbol innerType) => innerType;
    }

    /// <summary>
    /// Base for method-backed nodes: pins come from the method signature, and the parameter pin map
    /// places each parameter pin at its metadata index.
    /// </summary>
    abstract class ImportedOperationDefinitionSymbol : ImportedNodeDefinitionSymbol, IOperationDefinitionSymbol
    {
        public ImportedOperationDefinitionSymbol(ImportedConcreteTypeSymbol containingType, Cecil.IMethodDefinition methodDefinition, Cecil.ITypeDefinitionMember containingMember = null)
            : base(containingType, methodDefinition, containingMember)
        {
        }

        public new Cecil.IMethodDefinition Definition => base.Definition as Cecil.IMethodDefinition;

        public sealed override uint InternedKey => Definition.InternedKey;

        public IOperationDefinitionSymbol ImplementationOf => null;

        public bool IsAbstract => Definition.IsAbstract;

        /// <summary>
        /// Extension methods are presented as free nodes rather than members of their declaring
        /// type, so they are not bound to it.
        /// </summary>
        public override bool IsBoundToType => !IsExtensionMethod;

        bool? _isExtensionMethod;
        /// <summary>
        /// Computed once through ImportHelper and kept in a nullable field, so that null means the
        /// value has not been computed yet.
        /// </summary>
        public bool IsExtensionMethod => InterlockedHelper.CacheNoLock(ref _isExtensionMethod, () => ImportHelper.IsExtensionMethod(Definition, Importer.Host));

        /// <summary>
        /// ImplementationOf is always null in this class, so this is always false.
        /// </summary>
        public bool IsInterfaceOperation => ImplementationOf != null;

        public bool IsStatic => Definition.IsStatic;

        public bool IsTracingEnabled => false;

        public override ElementKind Kind => ElementKind.OperationFlag;

        public abstract MemberType MemberType { get; }

        ImmutableArray<ITypeParameterSymbol> _typeParameters;
        public override ImmutableArray<ITypeParameterSymbol> TypeParameters => InterlockedHelper.CacheNoLock(ref _typeParameters, CreateTypeParameters);

        bool? _isUnused;
        /// <summary>
        /// Marks the node unused when the return type or any parameter type resolves to a dummy,
        /// that is, when it could not be resolved.
        /// </summary>
        public override bool IsUnused => InterlockedHelper.CacheNoLock(ref _isUnused, () => 
            (Definition.Type.ResolvedType is Cecil.Dummy) || 
            Definition.Parameters.Any(p => p.Type.ResolvedType is Cecil.Dummy));

        Dictionary<string, string> _parameterNameMap;
        /// <summary>
        /// Maps each metadata parameter name to its pin's display name. It is built lazily without
        /// synchronization, it covers parameter pins only, and ToDictionary throws if two
        /// parameters share a metadata name.
        /// </summary>
        internal IReadOnlyDictionary<string, string> ParameterNameMap
        {
            get => _parameterNameMap ?? (_parameterNameMap = this.GetPins().OfType<ImportedParameterPinDefinitionSymbol>().ToDictionary(p => p.Definition.Name.Value, p => p.Name.ToString()));
        }

        IEnumerable<ITypeParameterSymbol> CreateTypeParameters()
        {
            foreach (var p in Definition.GenericParameters)
            {
                yield return (ITypeParameterSymbol)Importer.GetImportedTypeSymbol(p);
            }
        }

        /// <summary>
        /// Order is the this pin, then every non-out parameter in declaration order. Constructors
        /// get no this input because the instance is what they produce. For example, an instance
        /// method Foo(int a, out int b) gets the inputs this and a.
        /// </summary>
        protected override IEnumerable<IPinDefinitionSymbol> CreateInputs()
        {
            if (!Definition.IsStatic && !Definition.IsConstructor)
                yield return CreateThisPin(true);

            foreach (var p in Definition.Parameters)
                if (!Helpers.IsOut(p))
                    yield return new ImportedParameterPinDefinitionSymbol(this, p);
        }

        /// <summary>
        /// Order is the this pin for every non-static method, constructors included, then one
        /// result pin unless the return type is void, then the out parameters. For example, void
        /// Foo(int a, out int b) on an instance gets the outputs this and b.
        /// </summary>
        protected override IEnumerable<IPinDefinitionSymbol> CreateOutputs()
        {
            if (!Definition.IsStatic)
                yield return CreateThisPin(false);

            if (Definition.Type.TypeCode != Cecil.PrimitiveTypeCode.Void)
            {
                // A getter that comes from a property reports its result as a property pin rather
                // than as a plain return value.
                if (ContainingMember is Cecil.IPropertyDefinition p)
                    yield return new ImportedPropertyPinDefinitionSymbol(this, p);
                else
                    yield return new ImportedReturnValuePinDefinitionSymbol(this, Definition);
            }

            foreach (var p in Definition.Parameters)
                if (Helpers.IsOut(p))
                    yield return new ImportedParameterPinDefinitionSymbol(this, p);
        }

        /// <summary>
        /// Each parameter, in or out, becomes exactly one parameter pin, and that pin is written at
        /// its metadata index. For example, Foo(a, out b) maps index 0 to a's input pin and index 1
        /// to b's output pin.
        /// </summary>
        protected override ImmutableArray<IPinDefinitionSymbol> CreateParameterPinMap()
        {
            var builder = ImmutableArray.CreateBuilder<IPinDefinitionSymbol>(Definition.ParameterCount);
            // Setting Count to Capacity lets the indexer write slots in any order, and it is
            // required by MoveToImmutable, which throws unless Count equals Capacity.
            builder.Count = builder.Capacity;

            var pins = Pins;
            foreach (var p in pins.OfType<ImportedParameterPinDefinitionSymbol>())
            {
                builder[p.Definition.Index] = p;
            }

            return builder.MoveToImmutable();
        }
    }

    sealed class ImportedMethodOperationDefinitionSymbol : ImportedOperationDefinitionSymbol
    {
        public ImportedMethodOperationDefinitionSymbol(ImportedConcreteTypeSymbol containingType, Cecil.IMethodDefinition methodDefinition)
            : base(containingType, methodDefinition, null)
        {
        }

        public override MemberType MemberType => MemberType.Method;

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        /// <summary>
        /// Compares equal only to another method operation; any other symbol kind becomes null
        /// through the cast.
        /// </summary>
        public override bool Equals(ImportedCategorizableSymbol other) => base.Equals(other as ImportedMethodOperationDefinitionSymbol);
    }

    sealed class ImportedPropertyOperationDefinitionSymbol : ImportedOperationDefinitionSymbol
    {
        public Cecil.IPropertyDefinition PropertyDefinition { get; }

        public ImportedPropertyOperationDefinitionSymbol(ImportedConcreteTypeSymbol containingType, Cecil.IMethodDefinition accessorDefinition, Cecil.IPropertyDefinition propertyDefinition)
            : base(containingType, accessorDefinition, propertyDefinition)
        {
            PropertyDefinition = propertyDefinition;
        }

        /// <summary>
        /// Accessors are matched by interned key; a property without a getter yields null here,
        /// which never equals the key.
        /// </summary>
        public bool IsGetter => PropertyDefinition.Getter?.InternedKey == Definition.InternedKey;

        public bool IsSetter => PropertyDefinition.Setter?.InternedKey == Definition.InternedKey;

        /// <summary>
        /// Any accessor that is not the getter is treated as the setter.
        /// </summary>
        public override MemberType MemberType => IsGetter ? MemberType.PropertyGetter : MemberType.PropertySetter;

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public override bool Equals(ImportedCategorizableSymbol other) => base.Equals(other as ImportedPropertyOperationDefinitionSymbol);

        protected override string GetDocuId()
        {
            return ImportHelper.GetDocuID(PropertyDefinition);
        }

        /// <summary>
        /// A plain getter takes the property's node name unchanged; an indexed getter, which has
        /// parameters, gets a "Get" prefix; a setter always gets a "Set" prefix. For example, an
        /// indexer yields a "Get…" node and a "Set…" node.
        /// </summary>
        protected override string GetName() 
            => IsGetter 
                ? (PropertyDefinition.Parameters.Any() ? "Get" + ImportHelper.GetNodeName(PropertyDefinition, Host) : ImportHelper.GetNodeName(PropertyDefinition, Host))
                : "Set" + ImportHelper.GetNodeName(PropertyDefinition, Host);
    }

    /// <summary>
    /// Reads a field as an operation node: no type parameters, no parameter pins, and a single
    /// field value pin as its result.
    /// </summary>
    sealed class ImportedFieldGetNodeDefinitionSymbol : ImportedNodeDefinitionSymbol, IOperationDefinitionSymbol
    {
        public new Cecil.IFieldDefinition Definition => base.Definition as Cecil.IFieldDefinition;

        public override uint InternedKey => Definition.InternedKey;

        public IOperationDefinitionSymbol ImplementationOf => null;

        public bool IsAbstract => false;

        public override bool IsBoundToType => true;

        public bool IsInterfaceOperation => false;

        public bool IsManaged => false;

        public bool IsStatic => Definition.IsStatic;

        public bool IsTracingEnabled => false;

        public override ElementKind Kind => ElementKind.OperationFlag;

        public override ImmutableArray<ITypeParameterSymbol> TypeParameters => ImmutableArray<ITypeParameterSymbol>.Empty;

        /// <summary>
        /// The node is unused when the field's type could not be resolved.
        /// </summary>
        public override bool IsUnused => Definition.Type.ResolvedType is Cecil.Dummy;

        public ImportedFieldGetNodeDefinitionSymbol(ImportedConcreteTypeSymbol containingType, Cecil.IFieldDefinition fieldDefinition)
            : base(containingType, fieldDefinition, null)
        {
        }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        protected override IEnumerable<IPinDefinitionSymbol> CreateInputs()
        {
            if (!Definition.IsStatic)
                yield return CreateThisPin(true);
        }

        protected override IEnumerable<IPinDefinitionSymbol> CreateOutputs()
        {
            // Instance fields pass the instance through only when the containing type is not
            // immutable; a static field has no this pin on either side.
            if (!Definition.IsStatic && !ContainingType.IsImmutableDefinition)
                yield return CreateThisPin(false);

            // The field value pin is always emitted, for static and instance fields alike.
            yield return new ImportedFieldPinDefinitionSymbol(this, Definition);
        }

        protected override ImmutableArray<IPinDefinitionSymbol> CreateParameterPinMap()
        {
            return ImmutableArray<IPinDefinitionSymbol>.Empty;
        }

        /// <summary>
        /// Compares equal only to another field getter; other symbol kinds become null through the
        /// cast.
        /// </summary>
        public override bool Equals(ImportedCategorizableSymbol other) => base.Equals(other as ImportedFieldGetNodeDefinitionSymbol);
    }
}
