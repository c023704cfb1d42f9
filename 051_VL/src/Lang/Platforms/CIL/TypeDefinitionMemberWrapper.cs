/*
 * Wraps the fields, properties, methods and parameters of an imported CCI type definition and
 * lazily turns each member into VL OperationDefinitions with typed pins. Node and pin attributes
 * start from names derived from the member. They are then overridden by the first available
 * source: a TIMember description, a supplied default, or a matching custom attribute on the
 * member. A property hands its work to getter and setter MethodDefinitionWrappers, whose
 * attributes are derived from the property's own. Method loading picks a category and reuses a
 * matching built-in operation if one exists; otherwise it builds the pins in a fixed order,
 * freezes the operation and registers it with the importer's CciMapper.
 */
using Microsoft.Cci;
using SharpDX;
using System;
using System.Collections.Generic;
using System.Linq;
using VL.Core;
using VL.Lang.Compiler;
using VL.Lang.Symbols;
using VL.Lang.Utils;
using VL.TypeImporter;
using VL.Model;

namespace VL.Lang.Platforms.CIL
{
    #region Member types and accessors
    /// <summary>
    /// Common base for member wrappers. It holds the importer, the containing type wrapper and the
    /// CCI member, and subclasses build operations from them. The pin name sets below belong to the
    /// wrapper instance, so every pin created through one wrapper draws from the same pool of
    /// names.
    /// </summary>
    abstract class TypeDefinitionMemberWrapper<TMember>
        : IImportedTypeDefinitionMember
        where TMember : ITypeDefinitionMember
    {
        protected readonly Importer Importer;
        protected readonly IImportedTypeDefinition containingTypeWrapper;
        protected readonly TMember member;
        protected readonly MemberType memberType;
        protected readonly TIMember tiMember;
        /// <summary>
        /// Only consulted by NodeAttribute when no tiMember was given; property wrappers pass their
        /// derived getter and setter attributes through here.
        /// </summary>
        private readonly NodeAttribute defaultAttribute;

        public TypeDefinitionMemberWrapper(Importer importer, IImportedTypeDefinition containingTypeDefinition, TMember member, MemberType memberType, TIMember tiMember = null, NodeAttribute defaultAttribute = null)
        {
            Importer = importer;
            this.containingTypeWrapper = containingTypeDefinition;
            this.member = member;
            this.memberType = memberType;
            this.tiMember = tiMember;
            this.defaultAttribute = defaultAttribute;
        }

        public ITypeDefinitionMember ImportedMember
        {
            get { return member; }
        }

        private NodeAttribute nodeAttribute;
        /// <summary>
        /// Built once and cached. A base attribute gets the node name from ImportHelper and shows
        /// its category only for instance members. Exactly one override source is then applied, in
        /// priority order: tiMember's attribute, else defaultAttribute, else the member's custom
        /// attribute whose type has the host's NodeAttributeType interned key. If none is found,
        /// the name-derived base stays as is.
        /// </summary>
        public NodeAttribute NodeAttribute
        {
            get
            {
                if (nodeAttribute == null)
                {
                    nodeAttribute = new NodeAttribute()
                    {
                        Name = ImportHelper.GetNodeName(member, Importer.Host),
                        ShowCategory = ImportHelper.IsInstanceMember(member, Importer.Host)
                    };

                    NodeAttribute nodeAttributeFromImportedMember = null;
                    if (tiMember != null)
                    {
                        nodeAttributeFromImportedMember = tiMember.NodeAttribute;
                    }
                    else if (defaultAttribute != null)
                    {
                        nodeAttributeFromImportedMember = defaultAttribute;
                    }
                    else
                    {
                        var nodeAttributeType = Importer.Host.NodeAttributeType;
                        var nodeAttributeKey = nodeAttributeType.InternedKey;
                        // This local shadows the cached field only inside this else block; the
                        // Override call further down works on the field.
                        var nodeAttribute = member.Attributes.FirstOrDefault(a => a.Type.InternedKey == nodeAttributeKey);
                        if (nodeAttribute != null)
                        {
                            nodeAttributeFromImportedMember = Core.NodeAttribute.ToNodeAttribute(nodeAttribute);
                        }
                    }

                    if (nodeAttributeFromImportedMember != null)
                    {
                        nodeAttribute.Override(nodeAttributeFromImportedMember);
                    }
                }

                return nodeAttribute;
            }
        }

        public abstract IEnumerable<OperationDefinition> ExportedOperations { get; }

        public virtual bool IsBuiltIn
        {
            get { return false; }
        }

        /// <summary>
        /// State pins carry the containing type's instance through the node. They are named "Input"
        /// or "Output", which GetUniquePinName may suffix if the name is already taken in that
        /// direction.
        /// </summary>
        protected Pin CreateStatePin(OperationDefinition node, bool isInput, ushort index)
        {
            var prefix = isInput ? "Input" : "Output";
            return new Pin(node, isInput, index)
            {
                IsState = true,
                Name = GetUniquePinName(prefix, isInput),
                Type = containingTypeWrapper.ExportedInstanceType
            };
        }

        /// <summary>
        /// Input and output names are tracked separately, so an input and an output may share a
        /// name, but two inputs (or two outputs) of this wrapper may not.
        /// </summary>
        private readonly HashSet<string> inputNames = new HashSet<string>();
        private readonly HashSet<string> outputNames = new HashSet<string>();

        /// <summary>
        /// Takes the pin's name from the parameter's PinAttribute and exports its type. A default
        /// value is attached only when the parameter declares one. Registering the pin with
        /// CciMapper links it back to its CCI parameter.
        /// </summary>
        protected Pin CreatePin(OperationDefinition node, IImportedParameterDefinition parameter, bool isInput, ushort index)
        {
            var pin = new Pin(node, isInput, index)
            {
                Name = GetUniquePinName(parameter.PinAttribute.Name, isInput),
                Type = Importer.GetExportedType(parameter.ImportedParameter.Type),
                Help = parameter.PinAttribute.GetHelpString()
            };

            if (parameter.ImportedParameter.HasDefaultValue)
            {
                pin.DefaultValue = ImportHelper.ToValue(parameter.ImportedParameter.DefaultValue, Importer, parameter.ImportedParameter.Type);
            }

            Importer.CciMapper.RegisterParameter(pin, parameter.ImportedParameter);
            return pin;
        }

        /// <summary>
        /// Boolean input defaulting to true, flagged as the enabled pin so it can be recognised
        /// apart from ordinary inputs.
        /// </summary>
        protected Pin CreateEnabledPin(OperationDefinition node, ushort index)
        {
            return new Pin(node, true, index)
            {
                Name = GetUniquePinName("Enabled", true),
                Type = Importer.SymbolHost.Boolean,
                IsEnabledPin = true,
                DefaultValue = new PrimitiveValue(Importer.SymbolHost.Boolean, true)
            };
        }

        /// <summary>
        /// Returns the name unchanged if it is free; otherwise it appends the lowest free counter
        /// starting at 1. Example: with "Value" and "Value 1" already taken, the loop tries "Value
        /// 1" and then returns "Value 2", tracing a warning. The returned name is recorded, so
        /// asking twice for "Value" yields "Value" and then "Value 1".
        /// </summary>
        protected string GetUniquePinName(string pinName, bool isInput)
        {
            var postfixedPinName = pinName;
            var postfix = 1;

            var names = isInput ? inputNames : outputNames;
            if (names.Contains(pinName))
            {
                while (names.Contains(postfixedPinName))
                {
                    postfixedPinName = string.Format("{0} {1}", pinName, postfix++);
                }

                System.Diagnostics.Trace.TraceWarning("Conflicting pin names in {0}. Renamed \"{1}\" to \"{2}\".", this, pinName, postfixedPinName);
            }

            names.Add(postfixedPinName);
            return postfixedPinName;
        }

        public override string ToString()
        {
            return member.ToString() + " (Imported)";
        }
    }
    #endregion

    #region Field wrapper

    /// <summary>
    /// Exposes a field as one operation that reads it: an optional instance input and one output
    /// holding the field's value.
    /// </summary>
    class FieldDefinitionWrapper
        : TypeDefinitionMemberWrapper<IFieldDefinition>, IImportedFieldDefinition
    {
        private OperationDefinition operationDefinition;
        private bool isLoaded = false;

        public FieldDefinitionWrapper(Importer importer, IImportedTypeDefinition containingTypeDefinition, IFieldDefinition member, TIMember tiMember = null) 
            : base(importer, containingTypeDefinition, member, MemberType.Field, tiMember)
        {
        }

        public IFieldDefinition ImportedField { get { return member; } }

        public override IEnumerable<OperationDefinition> ExportedOperations
        {
            get
            {
                // The flag is set before the signature check, so a rejected field is never checked
                // again and yields nothing later. Being an iterator, this body runs only when the
                // sequence is enumerated, not when the property is read.
                if (!isLoaded)
                {
                    isLoaded = true;

                    var importer = Importer;

                    if (!importer.CheckSignature(member))
                        yield break;

                    var containingType = containingTypeWrapper.ExportedType;
                    operationDefinition = new OperationDefinition(containingType, containingType.DefaultCategoryForNodes)
                    {
                        Name = NodeAttribute.Name,
                        ShowCategory = NodeAttribute.ShowCategory,
                        Version = NodeAttribute.Version,
                        HiddenForGUI = NodeAttribute.Hidden,
                        Help = NodeAttribute.GetHelpString()
                    };

                    // Static fields need no instance, so only instance fields get a state input.
                    if (!member.IsStatic)
                        operationDefinition.Inputs.Add(CreateStatePin(operationDefinition, true, operationDefinition.InputCount));

                    // The single value output's name is derived from the node name, and its type
                    // comes from the field's CCI type.
                    operationDefinition.Outputs.Add(new Pin(operationDefinition, false, operationDefinition.OutputCount)
                    {
                        Name = ImportHelper.MemberNameToPinName(NodeAttribute.Name),
                        Type = importer.GetExportedType(member.Type)
                    });

                    importer.CciMapper.RegisterMember(operationDefinition, member);
                }

                if (operationDefinition != null)
                    yield return operationDefinition;
            }
        }

        public override string ToString()
        {
            return member.ToString() + "(Imported)";
        }
    }

    #endregion

    #region Property wrapper

    /// <summary>
    /// Exposes a property through up to two accessor wrappers. Its operations are simply those of
    /// the getter followed by those of the setter.
    /// </summary>
    class PropertyDefinitionWrapper
        : TypeDefinitionMemberWrapper<IPropertyDefinition>, IImportedPropertyDefinition
    {
        private MethodDefinitionWrapper getter;
        private MethodDefinitionWrapper setter;
        private List<IImportedParameterDefinition> parameters = null;

        public PropertyDefinitionWrapper(Importer importer, IImportedTypeDefinition containingTypeDefinition, IPropertyDefinition property, TIMember tiMember = null) 
            : base(importer, containingTypeDefinition, property, MemberType.Property, tiMember)
        {
        }

        public IPropertyDefinition ImportedProperty { get { return member; } } 

        public override IEnumerable<OperationDefinition> ExportedOperations
        {
            get
            {
                foreach (var accessor in Accessors)
                {
                    foreach (var operation in accessor.ExportedOperations)
                    {
                        yield return operation;
                    }
                }
            }
        }

        public IEnumerable<IImportedMethodDefinition> Accessors
        {
            get
            {
                if (Getter != null)
                    yield return Getter;
                if (Setter != null)
                    yield return Setter;
            }
        }

        public IImportedMethodDefinition Getter
        {
            get
            {
                if (getter == null)
                {
                    // A getter is wrapped only if it exists, is not a CCI Dummy and is publicly
                    // visible. Because the field stays null when this fails, the test runs again
                    // on every access.
                    if (member.Getter != null && !(member.Getter is Dummy) && member.Getter.ResolvedMethod.IsPublicAndVisible())
                    {
                        NodeAttribute nodeAttributeFromProperty = NodeAttribute;
                        // Indexed properties get a distinct getter name: an indexer whose node
                        // name is "Item" becomes "GetItem". A plain property keeps the property's
                        // own attribute unchanged.
                        if (member.Parameters.Any())
                        {
                            // If we have Getter with parameters use Get prefix for Getter.
                            nodeAttributeFromProperty = new NodeAttribute();
                            nodeAttributeFromProperty.Override(NodeAttribute);
                            nodeAttributeFromProperty.Name = "Get" + NodeAttribute.Name;
                        }
                        getter = new MethodDefinitionWrapper(Importer, containingTypeWrapper, member.Getter.ResolvedMethod, MemberType.PropertyGetter, defaultAttribute: nodeAttributeFromProperty, containingMember: member);
                    }
                }
                return getter;
            }
        }

        public IImportedMethodDefinition Setter
        {
            get
            {
                if (setter == null)
                {
                    // Setters are skipped on immutable types as well as on missing, Dummy or
                    // non-public setters.
                    if (member.Setter != null && !(member.Setter is Dummy) && member.Setter.ResolvedMethod.IsPublicAndVisible() && !containingTypeWrapper.ExportedType.IsImmutableDefinition) // = No property setter for immutable types
                    {
                        // Always use the Name property for "SetSomething". This typically looks much better.
                        var setName = "Set" + NodeAttribute.Name;
                        // The setter's attribute copies the property's and then renames it, e.g.
                        // "Color" becomes "SetColor". It also sets AutoEvaluate.
                        var nodeAttributeFromProperty = new NodeAttribute();
                        nodeAttributeFromProperty.Override(NodeAttribute);
                        nodeAttributeFromProperty.Name = setName;
                        nodeAttributeFromProperty.AutoEvaluate = true;

                        setter = new MethodDefinitionWrapper(Importer, containingTypeWrapper, member.Setter.ResolvedMethod, MemberType.PropertySetter, defaultAttribute: nodeAttributeFromProperty, containingMember: member);
                    }
                }
                return setter;
            }
        }

        /// <summary>
        /// The property's index parameters, wrapped once and cached. When a tiMember exists, its
        /// parameters are paired with the CCI parameters by position, so tiMember.Parameters needs
        /// at least as many entries as the property has parameters.
        /// </summary>
        public IEnumerable<IImportedParameterDefinition> ImportedParameters
        {
            get
            {
                if (parameters == null)
                {
                    parameters = new List<IImportedParameterDefinition>();
                    if (tiMember != null)
                    {
                        int i = 0;
                        foreach (var p in member.Parameters)
                        {
                            var tiParameter = tiMember.Parameters[i++];
                            var wrapper = new ParameterDefinitionWrapper<IPropertyDefinition>(Importer, this, p, tiParameter);
                            parameters.Add(wrapper);
                        }
                    }
                    else
                    {
                        foreach (var p in member.Parameters)
                        {
                            var wrapper = new ParameterDefinitionWrapper<IPropertyDefinition>(Importer, this, p, null);
                            parameters.Add(wrapper);
                        }
                    }
                }
                return parameters;
            }
        }
    }

    #endregion

    #region Method wrapper

    /// <summary>
    /// Wraps methods, constructors and property accessors; memberType tells these cases apart
    /// during loading. containingMember is set only for accessors, where it is the owning property.
    /// </summary>
    class MethodDefinitionWrapper
        : TypeDefinitionMemberWrapper<IMethodDefinition>, IImportedMethodDefinition
    {
        private readonly ITypeDefinitionMember containingMember;
        private PinAttribute returnValuePinAttribute;
        private bool isBuiltIn;
        private bool isLoaded = false;
        private OperationDefinition exportedOperation;
        private List<IImportedParameterDefinition> parameters = null;

        public MethodDefinitionWrapper(Importer importer, IImportedTypeDefinition containingTypeDefinition, IMethodDefinition method, MemberType memberType, TIMember tiMember = null, NodeAttribute defaultAttribute = null, ITypeDefinitionMember containingMember = null) 
            : base(importer, containingTypeDefinition, method, memberType, tiMember, defaultAttribute)
        {
            this.containingMember = containingMember;
        }

        public IMethodDefinition ImportedMethod { get { return member; } }

        /// <summary>
        /// Cached. The default name comes from the owning property when there is one, otherwise
        /// from the method, and depends on whether the containing type is immutable. It is then
        /// overridden from tiMember's return-value pin attribute if present, else from a
        /// return-value custom attribute of the host's PinAttributeType.
        /// </summary>
        public PinAttribute ReturnValuePinAttribute
        {
            get
            {
                if (returnValuePinAttribute == null)
                {
                    var host = this.Importer.Host;
                    returnValuePinAttribute = new PinAttribute()
                    {
                        Name = containingMember != null
                            ? ImportHelper.GetPinNameForReturnValue(containingMember, host, containingTypeWrapper.ExportedType.IsImmutableDefinition) 
                            : ImportHelper.GetPinNameForReturnValue(member, host, containingTypeWrapper.ExportedType.IsImmutableDefinition)
                    };

                    if (tiMember != null && tiMember.ReturnValue != null && tiMember.ReturnValue.PinAttribute != null)
                    {
                        ImportHelper.Override(returnValuePinAttribute, tiMember.ReturnValue.PinAttribute);
                    }
                    else
                    {
                        var pinAttributeType = host.PinAttributeType;
                        var pinAttributeKey = pinAttributeType.InternedKey;
                        var pinAttribute = member.ReturnValueAttributes.FirstOrDefault(a => a.Type.InternedKey == pinAttributeKey);

                        if (pinAttribute != null)
                        {
                            ImportHelper.Override(returnValuePinAttribute, ImportHelper.ToPinAttribute(pinAttribute));
                        }
                    }
                }

                return returnValuePinAttribute;
            }
        }

        /// <summary>
        /// Reading this forces the operation to load, because only loading can discover a built-in
        /// match.
        /// </summary>
        public override bool IsBuiltIn
        {
            get
            {
                if (!isLoaded)
                    LoadExportedOperation();
                return isBuiltIn;
            }
        }

        public override IEnumerable<OperationDefinition> ExportedOperations
        {
            get
            {
                if (!isLoaded)
                    LoadExportedOperation();
                if (exportedOperation != null)
                    yield return exportedOperation;
            }
        }

        /// <summary>
        /// Runs at most once; isLoaded is set first, so a failed signature check leaves
        /// exportedOperation null for good. Steps run in this order: choose a category, try a
        /// built-in match, and otherwise build type parameters, inputs, outputs and the enabled
        /// pin, then freeze and register.
        /// </summary>
        private void LoadExportedOperation()
        {
            isLoaded = true;

            var importer = Importer;

            if (!importer.CheckSignature(member))
                return;

            var cciMapper = importer.CciMapper;
            var containingType = containingTypeWrapper.ExportedType;
            var isExtensionMethod = member.IsExtensionMethod(importer.Host);

            Category category = null;
            // An explicit category in the node attribute wins, and the category is created by full
            // name if needed.
            if (!string.IsNullOrEmpty(NodeAttribute.Category))
            {
                category = importer.SymbolHost.GetCategoryForFullName(NodeAttribute.Category, true);
            }
            else if (isExtensionMethod)
            {
                // Extension methods are grouped under the type of their first parameter. A generic
                // instance such as List<int> is reduced to its generic type, and a bare generic
                // parameter is skipped, which falls back to the containing type's category.
                var typeReference = ImportedParameters.First().ImportedParameter.Type;
                if (!(typeReference is IGenericParameterReference))
                {
                    var genericTypeInstanceReference = typeReference as IGenericTypeInstanceReference;
                    if (genericTypeInstanceReference != null)
                    {
                        typeReference = genericTypeInstanceReference.GenericType;
                    }

                    var first = importer.GetExportedType(typeReference) as ConcreteType;
                    if (first != null)
                    {
                        category = first.DefaultCategoryForNodes;
                    }
                    else
                    {
                        // A first parameter whose exported type is not a ConcreteType leaves
                        // category null, so the containing type's category is used below.
                        System.Diagnostics.Trace.TraceWarning("Failed to put the extension method '{0}' into the node category of the type '{1}' because no import was set for it.", member, typeReference);
                    }
                }
            }

            if (category == null)
            {
                category = containingType.DefaultCategoryForNodes;
            }

            // Looks for an existing built-in operation with the same name whose parent category is
            // the very same object, with the same number of generic parameters and the same
            // version. A match replaces building a new operation.
            exportedOperation = importer.SymbolHost.BuiltInSymbolResolver.ResolveByName<OperationDefinition>(NodeAttribute.Name, false)
                .Where(o =>
                       (object) o.ParentCategory == (object) category 
                    && o.GenericParameters.Count == member.GenericParameterCount
                    && o.Version == NodeAttribute.Version
                    ).SingleOrDefaultIfNoneOrMany();

            if (exportedOperation != null)
            {
                // A reused built-in gets no pins from this wrapper; it is only frozen and mapped
                // to this CCI method.
                isBuiltIn = true;
                exportedOperation.Freeze();
                cciMapper.RegisterMember(exportedOperation, member);
                return; // Present in built-in platform
            }

            // Constructors become create nodes, and dispose methods, as judged by the importer,
            // become destructors. Extension methods are not bound to the containing type.
            exportedOperation = new OperationDefinition(containingType, category)
            {
                IsACreate = member.IsConstructor,
                IsDestructor = importer.IsDisposeMethod(member),
                ShowCategory = NodeAttribute.ShowCategory,
                Name = NodeAttribute.Name,
                BoundToType = !isExtensionMethod,

                Version = NodeAttribute.Version,
                HiddenForGUI = NodeAttribute.Hidden,
                Help = NodeAttribute.GetHelpString()
            };

            if (member.IsGeneric)
            {
                // First pass: create and register every type parameter, so each one is registered
                // with the mapper before any constraint, which may name another of the method's
                // type parameters, is exported.
                foreach (var genericMethodParameter in member.GenericParameters)
                {
                    var typeParameter = new TypeParameter()
                    {
                        Name = genericMethodParameter.Name.Value,
                        DefiningSymbol = exportedOperation,
                        IsContraVariant = genericMethodParameter.Variance == TypeParameterVariance.Contravariant,
                        IsCoVariant = genericMethodParameter.Variance == TypeParameterVariance.Covariant,
                        MustBeValueType = genericMethodParameter.MustBeValueType,
                        MustBeReferenceType = genericMethodParameter.MustBeReferenceType,
                    };
                    cciMapper.RegisterType(typeParameter, genericMethodParameter);
                    exportedOperation.GenericParameters.Add(typeParameter);
                }

                var i = 0;
                // Second pass: the counter i keeps the CCI generic parameters aligned with the
                // list built above. Constraints that do not export to a type are dropped.
                foreach (var genericMethodParameter in member.GenericParameters)
                {
                    if (genericMethodParameter.Constraints.Any())
                    {
                        var tp = exportedOperation.GenericParameters[i];
                        var typeConstraints = genericMethodParameter.Constraints
                            .Select(c => importer.GetExportedType(c))
                            .Where(t => t != null);

                        tp.TypeConstraints = TypeConstraint.AddByImport(tp, typeConstraints);
                    }
                    i++;
                }
            }

            // Instance methods take the instance as their first input; constructors produce it
            // instead of taking it.
            if (!member.IsStatic && !member.IsConstructor)
                exportedOperation.Inputs.Add(CreateStatePin(exportedOperation, true, exportedOperation.InputCount));

            // Parameters are sorted by PinAttribute.Order. OrderBy is stable, so parameters with
            // equal order keep their declaration order.
            var sortedParameters = ImportedParameters.OfType<IImportedParameterDefinition>().OrderBy(p => p.PinAttribute.Order).ToList();

            // Add input pins first
            foreach (var parameter in sortedParameters)
            {
                // Every parameter that is not out, including ref parameters, becomes an input
                // after the state input.
                if (!parameter.ImportedParameter.IsOut)
                {
                    exportedOperation.Inputs.Add(CreatePin(exportedOperation, parameter, true, exportedOperation.InputCount));
                }
            }

            // Determine if we want a return value
            var hasReturnValue = member.Type.TypeCode != Microsoft.Cci.PrimitiveTypeCode.Void;

            // Determine if we need a state output pin
            var hasStateOutput = false;
            // Ordinary methods output the instance unless they are static or destructors. On an
            // immutable type they do so only if they return the containing type itself.
            // Constructors always do.
            if (memberType == MemberType.Method)
            {
                // Always add S output for all methods - but not static methods or destructor
                hasStateOutput = !member.IsStatic && !exportedOperation.IsDestructor;

                // If immutable definition only for methods which actually return the containing instance
                hasStateOutput &= containingType.IsImmutableDefinition ? containingTypeWrapper.ExportedInstanceType == importer.GetExportedType(member.Type) : true;

                // Always add state output to constructors
                hasStateOutput |= member.IsConstructor;
            }
            // A non-static setter always outputs the instance, whether or not the type is
            // immutable.
            if (memberType == MemberType.PropertySetter)            // member instance is IMethodDefinition
            {
                // A non-static setter always outputs the instance so that changes can be chained,
                // while non-static getters output it only for mutable types.
                hasStateOutput = !member.IsStatic;
            }
            // Getters output the instance only on mutable, non-static cases.
            if (memberType == MemberType.PropertyGetter)
            {
                hasStateOutput = !member.IsStatic && !containingType.IsImmutableDefinition;
            }

            // Immutable types never return themselves
            if (containingType.IsImmutableDefinition)
            {
                // On an immutable type the state output replaces the return value. Example: an
                // immutable method returning its own type gets hasStateOutput true, so its result
                // leaves through the state output and no separate return pin is added.
                hasReturnValue &= !hasStateOutput;
            }

            // Add state output
            if (hasStateOutput) 
            {
                exportedOperation.Outputs.Add(CreateStatePin(exportedOperation, false, exportedOperation.OutputCount));
            }

            // Add return value if present
            if (hasReturnValue)
            {
                var returnValueName = ReturnValuePinAttribute.Name;
                // The state output already took the name "Output"; a return value also named
                // "Output" becomes "Result" rather than "Output 1".
                if (hasStateOutput && returnValueName == "Output")
                {
                    returnValueName = "Result";
                    System.Diagnostics.Trace.TraceWarning("Conflicting pin names in {0}. Renamed \"{1}\" to \"{2}\".", this, ReturnValuePinAttribute.Name, returnValueName);
                }

                exportedOperation.Outputs.Add(
                    new Pin(exportedOperation, false, exportedOperation.OutputCount)
                    {
                        Name = GetUniquePinName(returnValueName, false),
                        Type = importer.GetExportedType(member.Type),
                        Help = ReturnValuePinAttribute.GetHelpString()
                    });
            }

            // Add output of out parameters
            foreach (var parameter in sortedParameters)
            {
                // Out parameters come last among the outputs, after the state output and the
                // return value, in the same sorted order.
                if (parameter.ImportedParameter.IsOut)
                {
                    exportedOperation.Outputs.Add(CreatePin(exportedOperation, parameter, false, exportedOperation.OutputCount));
                }
            }

            exportedOperation.MarkPinGroups();
            // The enabled pin is added after pin groups are marked and after all other inputs, so
            // it always has the highest input index.
            if (exportedOperation.SupportsEnabledPin())
            {
                exportedOperation.Inputs.Add(CreateEnabledPin(exportedOperation, exportedOperation.InputCount));
            }

            if (exportedOperation.IsAdaptiveLeave)
            {
                exportedOperation.FUsedAdaptiveNodeSpecializations.SetTrivialSpecialization(exportedOperation);
            }

            // Freezing happens only once all pins are in place, and the operation is then mapped
            // back to this CCI method.
            exportedOperation.Freeze();
            cciMapper.RegisterMember(exportedOperation, member);
        }

        /// <summary>
        /// Same caching and positional pairing with tiMember parameters as the property version,
        /// applied to the method's parameters.
        /// </summary>
        public IEnumerable<IImportedParameterDefinition> ImportedParameters
        {
            get
            {
                if (parameters == null)
                {
                    parameters = new List<IImportedParameterDefinition>();
                    if (tiMember != null)
                    {
                        int i = 0;
                        foreach (var p in member.Parameters)
                        {
                            var tiParameter = tiMember.Parameters[i++];
                            var wrapper = new ParameterDefinitionWrapper<IMethodDefinition>(Importer, this, p, tiParameter);
                            parameters.Add(wrapper);
                        }
                    }
                    else
                    {
                        foreach (var p in member.Parameters)
                        {
                            var wrapper = new ParameterDefinitionWrapper<IMethodDefinition>(Importer, this, p, null);
                            parameters.Add(wrapper);
                        }
                    }
                }
                return parameters;
            }
        }
    }

    #endregion


    #region Parameter wrapper
    /// <summary>
    /// Supplies the PinAttribute for one parameter of a property or method wrapper.
    /// </summary>
    class ParameterDefinitionWrapper<TMember> : IImportedParameterDefinition
        where TMember : ITypeDefinitionMember
    {
        private readonly Importer importer;
        private readonly TypeDefinitionMemberWrapper<TMember> containingMember;
        private readonly IParameterDefinition parameter;
        private readonly TIParameter tiParameter;

        public ParameterDefinitionWrapper(Importer importer, TypeDefinitionMemberWrapper<TMember> containingMember, IParameterDefinition parameter, TIParameter tiParameter = null)
        {
            this.importer = importer;
            this.containingMember = containingMember;
            this.parameter = parameter;
            this.tiParameter = tiParameter;
        }

        public IParameterDefinition ImportedParameter { get { return parameter; } }

        private PinAttribute pinAttribute;
        /// <summary>
        /// Cached. The name comes from the parameter itself and is then overridden from
        /// tiParameter's attribute when present, else from the parameter's custom attribute of the
        /// host's PinAttributeType. The local at the lookup shadows the field, hence
        /// this.pinAttribute when applying the override.
        /// </summary>
        public PinAttribute PinAttribute
        {
            get
            {
                if (pinAttribute == null)
                {
                    var host = this.importer.Host;
                    pinAttribute = new PinAttribute()
                    {
                        Name = parameter.GetPinName(host)
                    };

                    if (tiParameter != null && tiParameter.PinAttribute != null)
                    {
                        ImportHelper.Override(pinAttribute, tiParameter.PinAttribute);
                    }
                    else
                    {
                        var pinAttributeType = host.PinAttributeType;
                        var pinAttributeKey = pinAttributeType.InternedKey;
                        var pinAttribute = parameter.Attributes.FirstOrDefault(a => a.Type.InternedKey == pinAttributeKey);

                        if (pinAttribute != null)
                        {
                            ImportHelper.Override(this.pinAttribute, ImportHelper.ToPinAttribute(pinAttribute));
                        }
                    }
                }
                return pinAttribute;
            }
        }

        public override string ToString()
        {
            return parameter.ToString() + " (Imported)";
        }
    }
    #endregion
}
