/*
 * Turns Roslyn method, property-accessor and field symbols into VL operation node definitions,
 * deciding which pins each node gets and what they are called. The abstract base builds input pins
 * from the receiver and the non-out parameters, and output pins from the receiver, the return
 * value and the out parameters. It then renames pins whose names clash. Two sealed subclasses fix
 * the node name and member kind for plain methods and for property accessors; the accessor variant
 * reads attributes from the property instead. A separate field-getter class exposes a field as a
 * node with an optional receiver passed through plus the field value as output.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.CodeAnalysis;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Import;
using VL.Core.Utils;
using VL.Lang.Symbols;
using VL.Model;
using ISymbol = Microsoft.CodeAnalysis.ISymbol;
using ITypeSymbol = Microsoft.CodeAnalysis.ITypeSymbol;
using IMethodSymbol = Microsoft.CodeAnalysis.IMethodSymbol;
using IPropertySymbol = Microsoft.CodeAnalysis.IPropertySymbol;
using IFieldSymbol = Microsoft.CodeAnalysis.IFieldSymbol;
using ITypeParameterSymbol = VL.Lang.Symbols.ITypeParameterSymbol;

namespace VL.Lang.Platforms.Roslyn
{
    /// <summary>
    /// Base for imported methods and accessors; the fragment attribute and type parameters are
    /// computed on first access and cached in the fields below.
    /// </summary>
    abstract class ImportedOperationDefinitionSymbol : ImportedNodeDefinitionSymbol<IMethodSymbol>, IOperationDefinitionSymbol
    {
        ImmutableArray<ITypeParameterSymbol> _typeParameters;
        /// <summary>
        /// Null until FragmentAttribute is first read or assigned.
        /// </summary>
        Lazy<FragmentAttribute> _fragmentAttribute;

        public ImportedOperationDefinitionSymbol(ImportedConcreteTypeSymbol containingType, IMethodSymbol methodDefinition, ISymbol containingMember = null)
            : base(containingType, methodDefinition, containingMember)
        {
        }

        /// <summary>
        /// Always the dummy here, and IsOverride below is derived from this value.
        /// </summary>
        public IOperationDefinitionSymbol ImplementationOf => Dummy.OperationDefinitionSymbol;

        public bool IsAbstract => Symbol.IsAbstract;

        /// <summary>
        /// A method named "Update" is the default fragment even without a FragmentAttribute;
        /// otherwise the attribute's IsDefault decides, and a missing attribute gives false.
        /// </summary>
        public bool IsDefaultFragment => Name == "Update" || FragmentAttribute?.IsDefault == true;

        /// <summary>
        /// Extension methods are not treated as bound to their containing type; every other method
        /// is.
        /// </summary>
        public override bool IsBoundToType => !IsExtensionMethod;

        public bool IsExtensionMethod => Symbol.IsExtensionMethod;

        public bool IsOverride => ImplementationOf.IsNotDummy();

        public bool IsTracingEnabled => false;

        public bool IsVirtual => Symbol.IsVirtual;

        public FragmentAttribute FragmentAttribute 
        { 
            get
            {
                // Attributes are scanned only when first asked for; a later set replaces the Lazy
                // with one returning the assigned value, overriding what the attributes say.
                if (_fragmentAttribute == null)
                {
                    // Takes the first attribute whose full metadata name equals
                    // FragmentAttribute's full name; with no match the result is null.
                    // GetSymbolToCollectAttributesFrom lets a subclass choose which symbol is
                    // searched.
                    _fragmentAttribute = new Lazy<FragmentAttribute>(() =>
                        GetSymbolToCollectAttributesFrom()
                            .GetAttributes()
                            .FirstOrDefault(a => a.AttributeClass.GetFullMetadataName() == typeof(FragmentAttribute).FullName)
                            ?.ToFragmentAttribute());
                }
                return _fragmentAttribute.Value;
            }
            set
            {
                _fragmentAttribute = new Lazy<FragmentAttribute>(() => value);
            }
        }

        protected override bool GetShowCategory()
        {
            // Don't show category if we live in an adaptive interface
            if (ContainingType.IsAdaptiveInterface)
                return false;

            // Extension methods always show their category; other methods follow the base rule.
            return IsExtensionMethod || base.GetShowCategory();
        }

        protected override CategoryAndSmell GetCategory(bool isOriginal)
        {
            var c = base.GetCategory(isOriginal);

            // An extension method inherits the category from its first argument
            if (SymbolSource is DirectImportSymbolSource && IsExtensionMethod)
            {
                // Without any input pin there is no first argument to borrow a category from, so
                // the base result is kept.
                if (Inputs.Length > 0)
                {
                    var inputCategory = Inputs[0].Type.DefaultCategoryForNodes;
                    // The category comes from the first input's type, while the smells of that
                    // type and of the base result are combined with a bitwise OR so neither is
                    // lost.
                    return new CategoryAndSmell(inputCategory.Category, inputCategory.Smell | c.Smell);
                }
            }

            return c;
        }

        protected override SymbolSmell GetSmell()
        {
            var smell = base.GetSmell();

            // Operations declared on enum types are additionally marked Advanced.
            if (ContainingType.IsEnum())
                smell |= SymbolSmell.Advanced;

            return smell;
        }

        protected override ElementKind GetKind()
        {
            return ElementKind.OperationFlag;
        }

        public override ImmutableArray<ITypeParameterSymbol> TypeParameters
        {
            get
            {
                // A default array means not yet computed; the value returned by
                // InterlockedHelper.Init is cached for later reads.
                if (_typeParameters.IsDefault)
                    return InterlockedHelper.Init(ref _typeParameters, CreateTypeParameters());

                return _typeParameters;
            }
        }

        /// <summary>
        /// Yields false only when the base says used, the return type and every parameter type pass
        /// IsUsed, and no input or output pin type is unused. For example, a method returning an
        /// interface type is always reported as unused.
        /// </summary>
        protected override bool GetIsUnused()
        {
            if (!base.GetIsUnused())
            {
                if (IsUsed(Symbol.ReturnType.TypeKind))
                {
                    if (Symbol.Parameters.Any(p => !IsUsed(p.Type.TypeKind)))
                        return true;
                    if (Inputs.Any(p => p.Type.IsUnused))
                        return true;
                    return Outputs.Any(p => p.Type.IsUnused);
                }
            }

            return true;
        }

        protected override bool GetTypesAreResolveable()
        {
            // TypeKind.Error marks a type Roslyn could not resolve; one such type in the return or
            // any parameter makes the node unresolvable.
            if (Symbol.ReturnType.TypeKind == TypeKind.Error)
                return false;

            return Symbol.Parameters.All(p => p.Type.TypeKind != TypeKind.Error);
        }

        ImmutableArray<ITypeParameterSymbol> CreateTypeParameters()
        {
            var tps = Pooled.GetArrayBuilder<ITypeParameterSymbol>();
            foreach (var tp in Symbol.TypeParameters)
            {
                // A value-type-constrained type parameter named "AdM" is not exposed as a node
                // type parameter; NodeParameters in the method subclass reads its constraints
                // instead.
                if (tp.Name == "AdM" && tp.HasValueTypeConstraint)
                    continue;

                tps.Add(new ImportedTypeParameterSymbol(SymbolSource, this, tp));
            }
            return tps.ToImmutableAndFree();
        }

        /// <summary>
        /// Error types and interfaces both count as not usable; GetIsUnused applies this to the
        /// return type and each parameter.
        /// </summary>
        internal static bool IsUsed(TypeKind kind)
        {
            if (kind == TypeKind.Error)
                return false;

            if (kind == TypeKind.Interface)
                return false;

            return true;
        }

        protected override ImmutableArray<IPinDefinitionSymbol> CreateInputs()
        {
            var pins = Pooled.GetArrayBuilder<IPinDefinitionSymbol>();
            ImportedThisPinDefinitionSymbol thisPin = null;
            // A receiver input is added first, ahead of the parameters, only for instance methods
            // that are not constructors and not on an adaptive interface.
            if (!Symbol.IsStatic && Symbol.MethodKind != MethodKind.Constructor && !ContainingType.IsAdaptiveInterface)
                pins.Value.Add(thisPin = CreateThisPin(ContainingType, isInput: true));

            using var names = Pooled.GetHashSet<string>();
            foreach (var p in Symbol.Parameters)
            {
                // Out parameters are skipped here; CreateOutputs turns them into output pins.
                if (p.RefKind != RefKind.Out)
                {
                    var parameterPin = new ImportedParameterPinDefinitionSymbol(this, p);
                    pins.Add(parameterPin);
                    names.Add(parameterPin.Name);
                }
            }

            // When a parameter already uses the receiver pin's name, the receiver is renamed: to
            // "State Input" if the method has the platform element attribute and no parameter is
            // named that, otherwise by appending, so a clashing name X becomes "X (this)".
            if (thisPin != null && names.Contains(thisPin.Name))
            {
                if (AttributeExtensions.GetAttribute(Symbol, Platform.ElementAttribute) != null && !names.Contains("State Input"))
                    thisPin.SetName("State Input");
                else
                    thisPin.SetName(thisPin.Name + " (this)");
            }

            return pins.ToImmutableAndFree();
        }

        protected override ImmutableArray<IPinDefinitionSymbol> CreateOutputs()
        {
            bool thisPinIsOutput = false;

            var pins = Pooled.GetArrayBuilder<IPinDefinitionSymbol>();
            using var names = Pooled.GetHashSet<string>();

            var returnTypeAttribute = Symbol.GetReturnTypeAttributes().GetImportPinAttribute();
            // An import pin attribute on the return value marked as state makes the result pin
            // carry the modified instance instead of a separate receiver output.
            if (returnTypeAttribute?.IsState == true)
            {
                // The user explicitly asked for this method to be the state modifier
                thisPinIsOutput = true;
            }
            else if (!Symbol.IsStatic && !Symbol.ReturnsVoid && ContainingType.IsImmutableDefinition && SymbolEqualityComparer.Default.Equals(Symbol.ReturnType, Symbol.ReceiverType))
            {
                // If this is an immutable type and we return it again then provide a state modifier pin
                thisPinIsOutput = true;
            }

            ImportedThisPinDefinitionSymbol thisPin = null;
            // The receiver becomes an output for constructors, and for instance methods whose
            // state is not already returned through the result and that are not on an adaptive
            // interface.
            if (Symbol.MethodKind == MethodKind.Constructor || !Symbol.IsStatic && !thisPinIsOutput && !ContainingType.IsAdaptiveInterface)
                pins.Add(thisPin = CreateThisPin(ContainingType, false, ThisPinIsOptional()));

            ImportedReturnValuePinDefinitionSymbol resultPin = null;
            if (!Symbol.ReturnsVoid)
            {
                // A property getter's value gets a property pin; resultPin stays null, so the
                // clash renaming below leaves it alone.
                if (ContainingMember is IPropertySymbol ps)
                {
                    pins.Add(new ImportedPropertyPinDefinitionSymbol(this, ps));
                }
                else
                {
                    // A result that carries the state is named "Output", otherwise "Result"; a
                    // return-value attribute may override the name and visibility.
                    var pinName = thisPinIsOutput ? "Output" : "Result";
                    var pinVisibility = PinVisibility.Default;
                    if (returnTypeAttribute != null)
                    {
                        if (returnTypeAttribute.Name != null)
                            pinName = returnTypeAttribute.Name;
                        if (returnTypeAttribute.GetVisibility() != null)
                            pinVisibility = returnTypeAttribute.Visibility;
                    }
                    else if (thisPin == null && FirstInputHasSameType(Symbol.ReturnType))
                    {
                        // With no receiver output and a return type matching the first input, the
                        // result is named "Output" as a pass-through, except for "=" and "!=",
                        // which keep the default name.
                        pinName = Name switch
                        {
                            "=" or "!=" => pinName,
                            _ => "Output"
                        };
                    }

                    pins.Add(resultPin = new ImportedReturnValuePinDefinitionSymbol(this, Symbol, thisPinIsOutput, pinName, pinVisibility));
                }
            }

            // Out parameters follow the receiver and result in declaration order; their names are
            // collected so the checks below can detect clashes.
            foreach (var p in Symbol.Parameters)
            {
                if (p.RefKind == RefKind.Out)
                {
                    var parameterPin = new ImportedParameterPinDefinitionSymbol(this, p);
                    pins.Add(parameterPin);
                    names.Add(parameterPin.Name);
                }
            }

            // An out parameter sharing the receiver's name pushes a " (this)" suffix onto the
            // receiver, and one sharing the result's name pushes " (return)" onto the result.
            if (thisPin != null && names.Contains(thisPin.Name))
            {
                thisPin.SetName(thisPin.Name + " (this)");
            }

            if (resultPin != null && names.Contains(resultPin.Name))
            {
                resultPin.SetName(resultPin.Name + " (return)");
            }

            // Both can't have the same name
            if (thisPin != null && resultPin != null && thisPin.Name == resultPin.Name)
            {
                thisPin.SetName(thisPin.Name + " (this)");
            }

            bool FirstInputHasSameType(ITypeSymbol type)
            {
                // The return type is resolved through SymbolSourceProvider and compared with the
                // first input's type after both are uninstantiated and unspecialized, so different
                // instantiations of one generic type compare equal.
                var typeSymbol = SymbolSourceProvider.GetTypeSymbol(type, true);
                var firstInput = Inputs.ElementAtOrDefault(0)?.Type.UninstantiateAndUnspecialize();
                return Equals(firstInput, typeSymbol.UninstantiateAndUnspecialize());
            }

            // The receiver output is optional only on immutable types and never for constructors.
            bool ThisPinIsOptional()
            {
                if (Symbol.MethodKind == MethodKind.Constructor)
                    return false;

                if (ContainingType.IsImmutableDefinition)
                    return true;

                return false;
            }

            return pins.ToImmutableAndFree();
        }

        /// <summary>
        /// Creates a dictionary that maps from the reflected name (odd in case it was renamed by the user for view purpose) to the actual name which
        /// is what the parameters, or properties, look like in the calling code.
        /// </summary>
        internal IReadOnlyDictionary<string, string> GetParameterNameMap()
        {
            // Only parameter pins are included, so receiver, result and property pins never
            // appear; keys are Roslyn parameter names and values the displayed pin names.
            return this.GetPins()
                .OfType<ImportedParameterPinDefinitionSymbol>()
                .ToDictionary(p => p.Symbol.Name, p => p.Name);
        }
    }

    /// <summary>
    /// Operation node for a plain method, constructor, operator or conversion.
    /// </summary>
    sealed class ImportedMethodOperationDefinitionSymbol : ImportedOperationDefinitionSymbol
    {
        public ImportedMethodOperationDefinitionSymbol(ImportedConcreteTypeSymbol containingType, IMethodSymbol methodDefinition, bool isCompilerGenerated)
            : base(containingType, methodDefinition)
        {
            // A name given through the platform's attribute wins over the name derived from the
            // method.
            Name = ImportHelper.GetNameFromAttribute(methodDefinition, Platform) ?? ImportHelper.GetNodeName(methodDefinition);
            IsCompilerGenerated = isCompilerGenerated;
        }

        public override string Name { get; }

        public bool IsCompilerGenerated { get; }

        public override MemberType MemberType
        {
            get
            {
                switch (Symbol.MethodKind)
                {
                    case MethodKind.Constructor:
                        return MemberType.Constructor;
                    // Conversions are grouped with operators.
                    case MethodKind.Conversion:
                        return MemberType.Operator;
                    case MethodKind.UserDefinedOperator:
                    case MethodKind.BuiltinOperator:
                        return MemberType.Operator;
                    case MethodKind.PropertySet:
                        return MemberType.PropertySetter;
                    case MethodKind.PropertyGet:
                        return MemberType.PropertyGetter;
                    default:
                        return MemberType.Method;
                }
            }
        }

        ImmutableArray<INodeDefinitionSymbol> _nodeParameters;
        public override ImmutableArray<INodeDefinitionSymbol> NodeParameters
        {
            get
            {
                // Applies only when the last type parameter is named "AdM" and is value-type
                // constrained. Then, for each constraint type, the first operation definition of
                // that type becomes a node parameter; constraint types without operations add
                // nothing. For example, with constraints on IA and IB that each have operations,
                // the result holds two entries, in constraint order.
                ImmutableArray<INodeDefinitionSymbol> Compute()
                {
                    // Must have at least 1 type parameter
                    if (Symbol.TypeParameters.Length == 0)
                        return ImmutableArray<INodeDefinitionSymbol>.Empty;

                    // Last type parameter must be named AdM
                    var lastTypeParameter = Symbol.TypeParameters.Last();
                    if (lastTypeParameter.MetadataName != "AdM" || !lastTypeParameter.HasValueTypeConstraint)
                        return ImmutableArray<INodeDefinitionSymbol>.Empty;

                    var pins = Pooled.GetArrayBuilder<INodeDefinitionSymbol>();
                    foreach (var c in lastTypeParameter.ConstraintTypes)
                    {
                        var type = SymbolSourceProvider.GetTypeSymbol(c, false) as IConcreteTypeSymbol;
                        if (type.OperationDefinitions.Any())
                            pins.Add(type.OperationDefinitions[0]);
                    }
                    return pins.ToImmutableAndFree();
                }

                // Compute runs only while the cached array is still default.
                return _nodeParameters.IsDefault ? InterlockedHelper.Init(ref _nodeParameters, Compute()) : _nodeParameters;
            }
        }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit(this);
    }

    sealed class ImportedPropertyOperationDefinitionSymbol : ImportedOperationDefinitionSymbol
    {
        /// <summary>
        /// Operation node for one accessor of a property or indexer; the containing member passed
        /// to the base is the property itself.
        /// </summary>
        public ImportedPropertyOperationDefinitionSymbol(ImportedConcreteTypeSymbol containingType, IMethodSymbol accessorDefinition, IPropertySymbol propertyDefinition)
            : base(containingType, accessorDefinition, propertyDefinition)
        {
            PropertySymbol = propertyDefinition;
            Name = GetName();
        }

        public override string Name { get; }

        public IPropertySymbol PropertySymbol { get; }

        /// <summary>
        /// Compared by symbol equality; an accessor that is not the get method is treated as a
        /// setter by MemberType and GetName.
        /// </summary>
        public bool IsGetter => SymbolEqualityComparer.Default.Equals(PropertySymbol.GetMethod, Symbol);

        public bool IsSetter => SymbolEqualityComparer.Default.Equals(PropertySymbol.SetMethod, Symbol);

        public override string MetadataName => PropertySymbol.MetadataName;

        /// <summary>
        /// Indexers get the indexer member types, ordinary properties the property ones, split by
        /// getter versus setter.
        /// </summary>
        public override MemberType MemberType => IsGetter ? (PropertySymbol.IsIndexer ? MemberType.IndexerGetter : MemberType.PropertyGetter) : (PropertySymbol.IsIndexer ? MemberType.IndexerSetter : MemberType.PropertySetter);

        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit(this);

        /// <summary>
        /// A plain getter uses the property's metadata name unchanged; a getter with parameters
        /// gets a "Get" prefix, and a setter always gets "Set". For an indexer whose metadata name
        /// is "Item" this yields "GetItem" and "SetItem".
        /// </summary>
        string GetName()
        {
            string propertyName = PropertySymbol.MetadataName;
            if (IsGetter)
            {
                if (PropertySymbol.Parameters.Any())
                    return "Get" + propertyName;
                return propertyName;
            }
            return "Set" + propertyName;
        }

        /// <summary>
        /// The inherited FragmentAttribute lookup searches the property's attributes rather than
        /// the accessor's.
        /// </summary>
        protected override ISymbol GetSymbolToCollectAttributesFrom() => PropertySymbol;
    }

    /// <summary>
    /// Read-only node for a field. It is never abstract, virtual or an override, has no type
    /// parameters, and is always bound to its type.
    /// </summary>
    sealed class ImportedFieldGetNodeDefinitionSymbol : ImportedNodeDefinitionSymbol<IFieldSymbol>, IOperationDefinitionSymbol
    {
        public ImportedFieldGetNodeDefinitionSymbol(ImportedConcreteTypeSymbol containingType, IFieldSymbol fieldDefinition) 
            : base(containingType, fieldDefinition)
        {
            Name = ImportHelper.GetNodeName(fieldDefinition);
        }

        public override string Name { get; }

        public IOperationDefinitionSymbol ImplementationOf => Dummy.OperationDefinitionSymbol;

        public bool IsAbstract => false;

        public bool IsDefaultFragment => false;

        public override bool IsBoundToType => true;

        public bool IsOverride => false;

        public bool IsTracingEnabled => false;

        public bool IsVirtual => false;

        protected override ElementKind GetKind()
        {
            return ElementKind.OperationFlag;
        }

        public override MemberType MemberType => MemberType.FieldGetter;

        public override ImmutableArray<ITypeParameterSymbol> TypeParameters => ImmutableArray<ITypeParameterSymbol>.Empty;

        protected override bool GetTypesAreResolveable()
        {
            return Symbol.Type.TypeKind != TypeKind.Error;
        }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit(this);

        protected override ImmutableArray<IPinDefinitionSymbol> CreateInputs()
        {
            var pins = Pooled.GetArrayBuilder<IPinDefinitionSymbol>();
            // Static fields need no instance, so they get no input pin.
            if (!Symbol.IsStatic)
                pins.Value.Add(CreateThisPin(ContainingType, isInput: true));
            return pins.ToImmutableAndFree();
        }

        protected override ImmutableArray<IPinDefinitionSymbol> CreateOutputs()
        {
            var pins = Pooled.GetArrayBuilder<IPinDefinitionSymbol>();

            // For instance fields the receiver is passed through as an output, optional when the
            // containing type is immutable; the field value pin always follows it.
            if (!Symbol.IsStatic)
                pins.Value.Add(CreateThisPin(ContainingType, isInput: false, ContainingType.IsImmutableDefinition));

            pins.Value.Add(new ImportedFieldPinDefinitionSymbol(this, Symbol));
            return pins.ToImmutableAndFree();
        }
    }
}
