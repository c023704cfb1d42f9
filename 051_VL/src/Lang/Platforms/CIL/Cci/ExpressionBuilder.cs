/*
 * Turns VL symbols into Microsoft CCI mutable code-model expressions: operation calls (methods,
 * fields, or an inlined single-node body), default values for types, constants from compile-time
 * value symbols, collection creation and tuple creation. Calls go through
 * GetCallOperationExpression, which lines up pin definitions with parameter positions and fills
 * missing inputs with constant or default values. Defaults go through GetDefaultValueExpression,
 * which may in turn call an operation, so the two recurse into each other. One instance serves one
 * method being built: its method definition, operation, type parameter map, scope and name
 * provider apply to every expression it creates.
 */
using System.Collections.Generic;
using VL.Lang.Symbols;
using VL.Lang.Symbols.Mutable;
using System.Collections.Immutable;
using VL.Model;
using Microsoft.Cci.MutableCodeModel;
using Microsoft.Cci;
using Microsoft.Cci.Immutable;
using System.Linq;
using VL.Core;
using System;
using System.Xml.Linq;

namespace VL.Lang.Platforms.CIL.Cci
{
    /// <summary>
    /// Expression factory bound to one method context. Each public method returns a fresh,
    /// unattached expression tree that the caller places into the method body.
    /// </summary>
    public class ExpressionBuilder
    {
        private readonly HostEnvironment Host;
        private readonly IMethodDefinition MethodDefinition;
        /// <summary>
        /// The operation whose body is being built. GetDefaultValueExpression compares against it
        /// so that this operation is never emitted as a call to produce its own default value.
        /// </summary>
        private readonly IOperationDefinitionSymbol Operation;
        private readonly CilCompilation Compilation;
        /// <summary>
        /// Maps VL type parameters to the CCI generic parameters of the method being built. It is
        /// passed to GetCciType wherever open generic types must resolve against this method.
        /// </summary>
        private readonly IReadOnlyDictionary<ITypeParameterSymbol, IGenericParameter> ParameterMap;
        /// <summary>
        /// Supplies unique local names for out parameters that have no target. When none is given,
        /// one is created over the host's name table.
        /// </summary>
        private readonly NameProvider NameProvider;
        public readonly IScope Scope;

        /// <summary>
        /// Set only by EnableRuntimeSupport; in this class it is read only by WithRuntimeSupport.
        /// </summary>
        private PatchedDefinition TypeBuilder;

        public ExpressionBuilder(HostEnvironment host, IMethodDefinition methodDefinition, IOperationDefinitionSymbol operation, CilCompilation compilation, IScope scope, IReadOnlyDictionary<ITypeParameterSymbol, IGenericParameter> parameterMap, NameProvider nameProvider = null)
        {
            Host = host;
            MethodDefinition = methodDefinition;
            Operation = operation;
            Compilation = compilation;
            Scope = scope;
            ParameterMap = parameterMap;
            this.NameProvider = nameProvider ?? new NameProvider(host.NameTable);
        }

        public bool WithRuntimeSupport => TypeBuilder != null;

        internal void EnableRuntimeSupport(PatchedDefinition typeBuilder)
        {
            this.TypeBuilder = typeBuilder;
        }

        public Expression GetCallOperationExpression(IOperationDefinitionSymbol operation)
        {
            // Convenience overload: no arguments are bound, so every input falls back to its pin's
            // default value.
            return GetCallOperationExpression(operation, ImmutableDictionary<IPinDefinitionSymbol, IExpression>.Empty);
        }

        public Expression GetCallOperationExpression(IOperationDefinitionSymbol operation, IReadOnlyDictionary<IPinDefinitionSymbol, IExpression> arguments)
        {
            return GetCallOperationExpression(operation, arguments, ImmutableDictionary<IPinDefinitionSymbol, IExpression>.Empty);
        }

        /// <summary>
        /// Returns null when the operation resolves to neither a method nor a field, so callers
        /// must check the result and supply their own fallback.
        /// </summary>
        public Expression GetCallOperationExpression(IOperationDefinitionSymbol operation, IReadOnlyDictionary<IPinDefinitionSymbol, IExpression> arguments, IReadOnlyDictionary<IPinDefinitionSymbol, IExpression> results)
        {
            // Check if the node can be inlined
            if (operation.CanInline())
            {
                // Only the first node symbol found in the inlinable body is used; any further
                // nodes are ignored.
                var node = operation.Body.Symbols.OfType<INodeSymbol>().FirstOrDefault();
                if (node != null)
                {
                    // Map arguments from the outer node to the inner one
                    var newArgs = new Dictionary<IPinDefinitionSymbol, IExpression>();
                    // Outer arguments are re-keyed by their pin in the patch, so an inner pin can
                    // find its value through the data hub that feeds it. ToDictionary throws if
                    // two arguments share the same pin in the patch.
                    var argsPerDataHub = arguments.ToDictionary(e => e.Key.PinInPatch, e => e.Value);
                    foreach (var pin in node.Inputs)
                    {
                        // LastOrDefault picks the furthest upstream hub, following through boxes.
                        // Inner inputs with no upstream hub get no entry and later take their pin
                        // default in the method overload.
                        var upstreamDataHub = pin.GetUpstreamDataHubs(stopAtBoxes: false).LastOrDefault();
                        if (upstreamDataHub != null)
                        {
                            // With no outer argument for that hub, the hub's own constant value is
                            // used, or the default of its source type.
                            var arg = argsPerDataHub.ValueOrDefault(upstreamDataHub) ?? GetValueOrDefaultExpression(upstreamDataHub, upstreamDataHub.SourceType);
                            newArgs.Add(pin.Definition, arg);
                        }
                    }

                    // Map result targets the same way: an outer output's pin in the patch is fed
                    // by the inner output pin that gets its target.
                    var newResults = new Dictionary<IPinDefinitionSymbol, IExpression>();
                    foreach (var result in results)
                    {
                        if (result.Key.PinInPatch.GetUpstreamDataHubs(stopAtBoxes: false).LastOrDefault() is IPinSymbol upstreamPin && node.Outputs.Contains(upstreamPin))
                            newResults.Add(upstreamPin.Definition, result.Value);
                    }

                    // Recurses on the inner node's definition with the remapped pins; the hard
                    // cast throws if that definition is not an operation definition.
                    return GetCallOperationExpression((IOperationDefinitionSymbol)node.NodeDefinition, newArgs, newResults);
                }
            }

            // Resolved with an empty type parameter map, unlike most other lookups here, which
            // pass ParameterMap.
            var member = Compilation.GetCciMember(operation, ImmutableDictionary<ITypeParameterSymbol, IGenericParameter>.Empty);
            if (member is IMethodDefinition method)
            {
                return GetCallOperationExpression(operation, arguments, results, method);
            }
            
            var field = member as IFieldDefinition;
            if (field != null)
            {
                return GetCallOperationExpression(operation, arguments, results, field);
            }

            return null;
        }

        /// <summary>
        /// Builds a constructor call or method call whose argument list follows the method's
        /// parameter order, then decides whether to return the bare call or a block that also
        /// assigns outputs.
        /// </summary>
        private Expression GetCallOperationExpression(IOperationDefinitionSymbol operation, IReadOnlyDictionary<IPinDefinitionSymbol, IExpression> arguments, IReadOnlyDictionary<IPinDefinitionSymbol, IExpression> results, IMethodDefinition method)
        {
            // Keyed by parameter index, so each CCI parameter finds the VL pin it stands for.
            var pinDefinitions = operation.GetParameterPinDefinitionMap(Compilation);
            var ctArgs = new List<IExpression>(method.ParameterCount);
            var outputs = new Dictionary<IPinDefinitionSymbol, IExpression>();
            var statements = new List<IStatement>();
            foreach (var parameter in method.Parameters)
            {
                var pinDefinition = pinDefinitions[parameter.Index];
                IExpression ctArg;
                // Out parameters take the caller's target for that pin or, failing that, a fresh
                // local, so the call always has a storage location to write to.
                if (Helpers.IsOut(parameter))
                {
                    var result = results.ValueOrDefault(pinDefinition);
                    if (result == null)
                    {
                        result = new LocalDefinition()
                        {
                            Name = NameProvider.GetUniqueName(parameter.Name),
                            Type = parameter.Type
                        }.ToBoundExpression();
                    }
                    // Every out parameter is recorded here; a non-empty map later stops the
                    // bare-call return for void methods.
                    outputs.Add(pinDefinition, result);
                    ctArg = result.ToOutArgument(Host.InternFactory);
                }
                else
                {
                    // Inputs take the caller's argument, or else the pin's default value converted
                    // to the parameter type; GetValueExpression boxes value types when the
                    // parameter is a reference type.
                    ctArg = arguments.ValueOrDefault(pinDefinition) ?? GetValueExpression(pinDefinition.DefaultValue, parameter.Type);
                    // By-reference parameters receive the address of the argument instead of its
                    // value.
                    if (parameter.IsByReference)
                        ctArg = ctArg.AsReference();
                }
                ctArgs.Add(ctArg);
            }

            Expression ctExpression;
            // Constructors become object creation typed as the containing type; every other method
            // becomes a call whose static and virtual flags come from the method.
            if (method.IsConstructor)
                ctExpression = new CreateObjectInstance()
                {
                    Arguments = ctArgs,
                    MethodToCall = method,
                    Type = method.ContainingType
                };
            else
            {
                ctExpression = new MethodCall()
                {
                    Arguments = ctArgs,
                    MethodToCall = method,
                    Type = method.Type,
                    IsStaticCall = method.IsStatic,
                    IsVirtualCall = method.IsVirtual
                };
            }

            // Add this argument if required
            var methodCall = ctExpression as MethodCall;
            // Instance methods get their receiver from the state input, or from a default value of
            // the receiver type when no state argument is bound.
            if (methodCall != null && !method.IsStatic)
            {
                var @this = GetInstanceExpression(operation, arguments, method);
                methodCall.ThisArgument = @this.WrapThisArgument(Host.InternFactory);
            }

            // Despite its name, returnsVoid is true when the call yields a value: either a
            // constructor or a method whose return type is not void.
            var returnsVoid = method.IsConstructor || method.Type.TypeCode != PrimitiveTypeCode.Void;
            var hasOutputs = outputs.Any();
            // A value-producing call is stored into the target bound to the operation's first
            // output, if the caller supplied one; otherwise no statement is added here.
            if (returnsVoid)
            {
                // Return value in the result if required
                var firstVoidMethodOutput = operation.Outputs.FirstOrDefault();
                var voidResult = firstVoidMethodOutput != null ? results.ValueOrDefault(firstVoidMethodOutput) : null;
                if (voidResult != null)
                {
                    var assign = new Assignment()
                    {
                        Source = ctExpression,
                        Target = voidResult.Target(Host.InternFactory),
                        Type = voidResult.Type
                    };
                    statements.Add(new ExpressionStatement() { Expression = assign });
                }
            }
            else
            {
                // A true void call is kept as a statement so its side effects and out-parameter
                // writes still happen.
                statements.Add(new ExpressionStatement() { Expression = ctExpression });
            }

            // A void call with no out parameters has no value, so it is wrapped as a block made
            // only of the call statement.
            if (!returnsVoid && !hasOutputs)
            {
                return new BlockExpression()
                {
                    BlockStatement = new BlockStatement()
                    {
                        Statements = statements
                    }
                };
            }

            // With no result targets, the raw call expression is returned and the caller uses its
            // value directly.
            if (results.Count == 0)
                return ctExpression;

            // The block's value is the last entry in the results enumeration. Example: int
            // TryGet(out x) with a target r bound only to the first output gives statements [r =
            // TryGet(out tmp)], then value r of type int.
            var lastResult = results.Values.LastOrDefault();
            return new BlockExpression()
            {
                BlockStatement = new BlockStatement()
                {
                    Statements = statements
                },
                Expression = lastResult,
                Type = lastResult.Type
            };
        }
        
        /// <summary>
        /// Fields: compile-time constants become literals; other fields become a bound field
        /// reference, which gets an instance only when the field is not static.
        /// </summary>
        Expression GetCallOperationExpression(IOperationDefinitionSymbol operation, IReadOnlyDictionary<IPinDefinitionSymbol, IExpression> arguments, IReadOnlyDictionary<IPinDefinitionSymbol, IExpression> results, IFieldDefinition field)
        {
            if (field.IsCompileTimeConstant)
            {
                return new CompileTimeConstant()
                {
                    Value = field.CompileTimeValue.Value,
                    Type = field.CompileTimeValue.Type
                };
            }

            var expression = new BoundExpression()
            {
                Definition = field,
                Type = field.Type
            };
            if (!field.IsStatic)
                expression.Instance = GetInstanceExpression(operation, arguments, field);

            return expression;
        }

        /// <summary>
        /// Receiver lookup shared by method and field access. The state input's argument wins;
        /// without a bound argument a default of the state type is built, and without a state input
        /// a default of the member's containing type.
        /// </summary>
        IExpression GetInstanceExpression(IOperationDefinitionSymbol operation, IReadOnlyDictionary<IPinDefinitionSymbol, IExpression> arguments, ITypeDefinitionMember member)
        {
            var state = operation.GetStateInput();
            if (state != null)
                return arguments.ValueOrDefault(state) ?? GetDefaultValueExpression(state.Type);

            return GetDefaultValueExpression(member.ContainingType);
        }

        /// <summary>
        /// Without a size the collection is created empty, with a constant Int32 size of 0.
        /// </summary>
        public Expression CreateCollectionExpression(ITypeReference collectionType, IExpression sizeExpression = null)
        {
            if (sizeExpression == null)
            {
                sizeExpression = new CompileTimeConstant()
                {
                    Value = 0,
                    Type = Host.PlatformType.SystemInt32
                };
            }

            var arrayType = collectionType as IArrayTypeReference;
            // Arrays are always created one-dimensional, with the single size expression as their
            // length.
            if (arrayType != null)
            {
                return new CreateArray()
                {
                    ElementType = arrayType.ElementType,
                    Rank = 1,
                    Sizes = new List<IExpression>() { sizeExpression },
                    Type = arrayType
                };
            }

            var platformType = Host.PlatformType;
            // Other collection types must have exactly one constructor taking a single Int32;
            // Single throws when there is none or more than one.
            var constructor = collectionType.ResolvedType.Methods
                .Single(m => m.IsConstructor && m.ParameterCount == 1 && m.Parameters.First().Type.IsSame(platformType.SystemInt32));
            return new CreateObjectInstance()
            {
                Arguments = new List<IExpression>() { sizeExpression },
                MethodToCall = constructor,
                Type = collectionType
            };
        }

        public IMethodReference GetTupleCreateMethod(IEnumerable<ITypeSymbol> types)
        {
            // VL types are resolved through the parameter map so generic output types stay open
            // over the method's own generic parameters.
            var cciTypes = types.Select(t => Compilation.GetCciType(t, ParameterMap)).ToArray();
            return GetTupleCreateMethod(cciTypes);
        }

        public IMethodReference GetTupleCreateMethod(params ITypeReference[] types)
        {
            var tupleType = UnitHelper.FindType(Host.NameTable, Host.CoreAssembly.ResolvedAssembly, "System.Tuple");
            // Picks the Create overload whose generic arity equals the type count; for example,
            // three types choose Create<T1,T2,T3>. First throws when no overload has that arity.
            var createMethod = tupleType.Methods.Where(m => m.Name.Value == "Create" && m.GenericParameterCount == types.Length).First();
            return new GenericMethodInstanceReference(createMethod, types, Host.InternFactory);
        }

        /// <summary>
        /// Values that can't be CIL literals are rebuilt at run time from their serialized form; a
        /// null serialization yields default(T) instead.
        /// </summary>
        Expression GetNonPrimitiveValueExpression(ICompileTimeValueSymbol value)
        {
            var cciFactory = Compilation.StaticFactory;
            var serializedValue = value.GetSerializedValue(cciFactory);
            var cciType = Compilation.GetCciType(value.Type);
            if (serializedValue == null)
            {
                return new DefaultValue()
                {
                    DefaultValueType = cciType,
                    Type = cciType
                };
            }

            var xValue = serializedValue as XElement ?? new XElement("X", serializedValue); // Always xml
            // Host.DeserializeMethod is instantiated for the value's type and called statically
            // with the XML text as its only argument.
            var method = new GenericMethodInstanceReference(Host.DeserializeMethod, new ITypeReference[] { cciType }, Host.InternFactory);
            return new MethodCall()
            {
                Arguments = new List<IExpression>(1)
                {
                    new CompileTimeConstant()
                    {
                        Type = Host.PlatformType.SystemString,
                        Value = xValue.ToString()
                    }
                },
                IsStaticCall = true,
                MethodToCall = method,
                Type = cciType
            };
        }

        /// <summary>
        /// Uses the type's CreateValue operation with context bound to its first input; if that
        /// yields no expression, the type's default value is used instead.
        /// </summary>
        public Expression GetCreateValueExpression(ITypeSymbol typeSymbol, IExpression context)
        {
            var operation = (typeSymbol as IConcreteTypeSymbol)?.CreateValue;
            if (operation.IsNotDummy())
            {
                var result = GetCallOperationExpression(operation, 
                    ImmutableDictionary<IPinDefinitionSymbol, IExpression>.Empty.Add(operation.Inputs[0], context),
                    ImmutableDictionary<IPinDefinitionSymbol, IExpression>.Empty);
                if (result != null)
                    return result;
            }
            
            return GetDefaultValueExpression(typeSymbol);
        }

        public Expression GetDefaultValueExpression(ITypeReference typeReference)
        {
            // Types known to VL in the current scope go through the VL default rules; all other
            // types get the plain CLR default.
            var vlType = Compilation.GetVlType(typeReference, Scope);
            if (vlType != null)
                return GetDefaultValueExpression(vlType);

            return GetClrDefaultValueExpression(typeReference);
        }

        /// <summary>
        /// Chooses a default in priority order: the type's declared default operation, then a
        /// generated default for patched types, then a dummy delegate for delegate types, and
        /// finally the CLR default.
        /// </summary>
        public Expression GetDefaultValueExpression(ITypeSymbol type)
        {
            var concreteType = type as IConcreteTypeSymbol;
            var defaultInstance = concreteType?.DefaultValue;

            var typeRef = Compilation.GetCciType(type, ParameterMap);
            if (defaultInstance.IsNotDummy())
            {
                // When the default operation is the operation now being built, no call is emitted
                // and the CLR default below is used instead.
                if (!defaultInstance.Equals(Operation))
                {
                    if (concreteType.HasImmutableDefinition)
                    {
                        // Immutable types read their generated static default-instance field when
                        // the resolved type provides a real one.
                        var defaultField = (typeRef.ResolvedType as PatchedNamedTypeDefinition)?.DefaultInstanceField;
                        if (defaultField != null && !(defaultField is Dummy))
                            return GetExpression(defaultField, Enumerable.Empty<IExpression>());
                    }

                    var result = GetCallOperationExpression(defaultInstance);
                    if (result != null)
                        return result;
                }

                // Reached when the default operation is the current operation or its call could
                // not be built.
                return GetClrDefaultValueExpression(Compilation.GetCciType(type));
            }
            else if (type.IsPatched() && !type.IsForward() && !concreteType.IsAbstract)
            {
                if (concreteType.HasImmutableDefinition)
                {
                    // SingleOrDefault throws if more than one field is named Default. When no such
                    // field exists, control falls through to the CLR default at the end.
                    var defaultField = typeRef.ResolvedType.Fields.SingleOrDefault(f => f.Name.Value == "Default");
                    if (defaultField != null)
                        return GetExpression(defaultField, Enumerable.Empty<IExpression>());
                }
                else
                {
                    var ctor = typeRef.ResolvedType.Methods.Single(m => m.IsConstructor);
                    // The constructor takes a node context and an identity first, then one default
                    // value per instance field, in field declaration order.
                    var args = concreteType.Fields.Where(f => !f.IsStatic).Select(f => GetDefaultValueExpression(f.Type)).StartWith(GetDefaultValueExpression(Host.NodeContextType), GetDefaultValueExpression(Host.VLObjectIdentityField.Type));
                    return GetExpression(ctor, args);
                }
            }
            else if (type.IsDelegate())
            {
                // For delegates of global methods make it a compile time constant of value null (because we cannot serialize the other value)
                if (MethodDefinition is IGlobalMethodDefinition)
                {
                    return new DefaultValue()
                    {
                        DefaultValueType = Compilation.GetCciType(type, ParameterMap),
                        Type = Compilation.GetCciType(type, ParameterMap)
                    };
                }

                // Delegates outside global methods get an anonymous delegate that ignores its
                // inputs and returns default outputs.
                var outputTypes = concreteType.GetDelegateOutputTypes().ToArray();
                var cciDelegate = new AnonymousDelegate()
                {
                    ReturnType = Compilation.GetReturnTypeForOutputTypes(outputTypes, ParameterMap),
                    Type = Compilation.GetCciType(type, ParameterMap),
                };
                foreach (var input in concreteType.GetDelegateInputTypes())
                {
                    var parameter = new ParameterDefinition()
                    {
                        ContainingSignature = cciDelegate,
                        Index = (ushort)cciDelegate.Parameters.Count,
                        Type = Compilation.GetCciType(input, ParameterMap)
                    };
                    cciDelegate.Parameters.Add(parameter);
                }

                var block = new BlockStatement();
                // Zero outputs leave an empty body; one output returns its default; two or more
                // return Tuple.Create over all the defaults, for example two outputs use Create
                // with two type arguments.
                switch (outputTypes.Length)
                {
                    case 0: // Void
                        break;
                    case 1:
                        block.Statements.Add(new ReturnStatement()
                        {
                            Expression = GetDefaultValueExpression(outputTypes[0])
                        });
                        break;
                    default:
                        var createMethod = GetTupleCreateMethod(outputTypes);
                        var args = outputTypes.Select(t => GetDefaultValueExpression(t)).ToList<IExpression>();
                        block.Statements.Add(new ReturnStatement()
                        {
                            Expression = new MethodCall()
                            {
                                Arguments = args,
                                IsStaticCall = true,
                                MethodToCall = createMethod,
                                Type = createMethod.Type
                            }
                        });
                        break;
                }


                cciDelegate.Body = block;
                return cciDelegate;
            }

            return GetClrDefaultValueExpression(type);
        }

        public Expression GetClrDefaultValueExpression(ITypeSymbol type)
        {
            return GetClrDefaultValueExpression(Compilation.GetCciType(type, ParameterMap));
        }

        /// <summary>
        /// Static, so it can be used without a compilation context; it only needs the CCI type.
        /// </summary>
        public static Expression GetClrDefaultValueExpression(ITypeReference typeReference)
        {
            // Primitive constant types get a typed literal zero. String gets the empty string
            // rather than null, and any other constant type gets null.
            if (TypeHelper.IsCompileTimeConstantType(typeReference))
            {
                object value;
                switch (typeReference.TypeCode)
                {
                    case PrimitiveTypeCode.Boolean:
                        value = false;
                        break;
                    case PrimitiveTypeCode.Char:
                        value = (char)0;
                        break;
                    case PrimitiveTypeCode.Float32:
                        value = 0.0f;
                        break;
                    case PrimitiveTypeCode.Float64:
                        value = 0.0;
                        break;
                    case PrimitiveTypeCode.Int16:
                        value = (Int16)0;
                        break;
                    case PrimitiveTypeCode.Int32:
                        value = 0;
                        break;
                    case PrimitiveTypeCode.Int64:
                        value = (Int64)0;
                        break;
                    case PrimitiveTypeCode.Int8:
                        value = (sbyte)0;
                        break;
                    case PrimitiveTypeCode.IntPtr:
                        value = IntPtr.Zero;
                        break;
                    case PrimitiveTypeCode.String:
                        value = string.Empty;
                        break;
                    case PrimitiveTypeCode.UInt16:
                        value = (UInt16)0;
                        break;
                    case PrimitiveTypeCode.UInt32:
                        value = (UInt32)0;
                        break;
                    case PrimitiveTypeCode.UInt64:
                        value = (UInt64)0;
                        break;
                    case PrimitiveTypeCode.UInt8:
                        value = (byte)0;
                        break;
                    case PrimitiveTypeCode.UIntPtr:
                        value = UIntPtr.Zero;
                        break;
                    default:
                        value = null;
                        break;
                }

                return new CompileTimeConstant()
                {
                    Value = value,
                    Type = typeReference
                };
            }

            // Every remaining type becomes default(T), which is null for reference types and
            // zero-initialized for structs.
            return new DefaultValue()
            {
                DefaultValueType = typeReference,
                Type = typeReference
            };
        }

        /// <summary>
        /// Throws when type is null. A dummy value gives the target type's default, so an unset pin
        /// default still produces an expression.
        /// </summary>
        public Expression GetValueExpression(ICompileTimeValueSymbol value, ITypeReference type)
        {
            if (type == null)
                throw new ArgumentNullException(nameof(type));

            if (value.IsDummy())
                return GetDefaultValueExpression(type);

            var valueType = value != null ? Compilation.GetCciType(value.Type) : type;
            var unboxedExpression = GetUnboxedValueExpression(value, valueType, type);
            // A value-type constant flowing into a reference-typed slot is boxed; for example,
            // Int32 5 into an object parameter becomes a conversion of the literal 5 to object.
            if (valueType.IsValueType && !type.IsValueType)
                return Box(unboxedExpression);

            return unboxedExpression;
        }

        /// <summary>
        /// rtType is the value's own type and ctType the slot type; ctType is used only for the CLR
        /// default when the value is missing.
        /// </summary>
        Expression GetUnboxedValueExpression(ICompileTimeValueSymbol value, ITypeReference rtType, ITypeReference ctType)
        {
            if (value == null || value.IsDummy())
                return GetClrDefaultValueExpression(ctType);

            if (TypeHelper.IsCompileTimeConstantType(rtType))
            {
                return new CompileTimeConstant()
                {
                    Type = rtType,
                    Value = value.GetClrValue(Compilation)
                };
            }

            // Any value typed exactly as System.Object is emitted as a null literal.
            if (rtType.IsSame(Host.PlatformType.SystemObject))
            {
                return new CompileTimeConstant()
                {
                    Type = rtType,
                    Value = null
                };
            }

            if (rtType.IsEnum)
            {
                var utype = rtType.ResolvedType.UnderlyingType;
                // Enum values are converted to the underlying integral type and re-emitted through
                // GetValueExpression, so an Int32-backed enum becomes an Int32 literal.
                // Convert.ChangeType throws if the value cannot be converted.
                var value2 = Convert.ChangeType(value.GetClrValue(Compilation), Compilation.GetClrType(utype));
                var enumValue = new CompileTimeValueSymbol(null, Compilation.GetVlType(utype, Scope), value2);
                return GetValueExpression(enumValue, utype);
            }

            // Values assignable to System.Type are emitted as a typeof expression rather than
            // serialized.
            if (TypeHelper.TypesAreAssignmentCompatible(rtType.ResolvedType, Host.PlatformType.SystemType.ResolvedType, true))
                return GetTypeOfValueExpression(value, rtType);

            return GetNonPrimitiveValueExpression(value);
        }

        private Expression GetTypeOfValueExpression(ICompileTimeValueSymbol value, ITypeReference rtType)
        {
            // If/when we have a few RT/CT supported that are not CLR types, we can maintain a set of mappings
            // TypeSymbol <-> CLR in a dictionary similar to Builtins.
            var type = Host.GetCciType((Type) value.ClrValue);
            // The expression has type System.Type and loads the CCI type resolved from the
            // symbol's CLR value.
            return new TypeOf()
            {
                Type = Host.PlatformType.SystemType,
                TypeToGet = type
            };
        }

        public Expression GetValueOrDefaultExpression(ICompileTimeValueSymbol value, ITypeSymbol type)
        {
            // Uses the compile-time value when one is set; otherwise falls back to the VL default
            // rules for the type.
            if (value.IsNotDummy())
                return GetValueExpression(value, Compilation.GetCciType(type));

            return GetDefaultValueExpression(type);
        }

        public Expression GetValueOrDefaultExpression(IDataHubSymbol dataHub, ITypeSymbol type)
        {
            // Reads the data hub's stored value, so an unset hub yields the type's default.
            return GetValueOrDefaultExpression(dataHub.Value, type);
        }

        public Expression Box(Expression expression)
        {
            var platformType = Host.PlatformType;
            // Conversion to object without a numeric range check, which boxes a value-type
            // operand.
            return new Conversion()
            {
                CheckNumericRange = false,
                ValueToConvert = expression,
                TypeAfterConversion = platformType.SystemObject,
                Type = platformType.SystemObject
            };
        }

        /// <summary>
        /// Builds a call, object creation or field read for a member reference by double dispatch
        /// through the visitor. It returns null when the visitor sets no result, such as for
        /// instance fields.
        /// </summary>
        public Expression GetExpression(ITypeMemberReference memberReference, IEnumerable<IExpression> arguments)
        {
            var visitor = new TypeMemberVisitor(arguments);
            memberReference.DispatchAsReference(visitor);
            return visitor.Result;
        }

        /// <summary>
        /// Records one expression in Result for the member reference it is dispatched on; arguments
        /// are copied into a list only when a method is visited.
        /// </summary>
        private class TypeMemberVisitor : MetadataVisitor
        {
            public readonly IEnumerable<IExpression> Arguments;
            public Expression Result;

            public TypeMemberVisitor(IEnumerable<IExpression> arguments)
            {
                Arguments = arguments;
            }

            public override void Visit(IMethodReference methodReference)
            {
                var method = methodReference.ResolvedMethod;
                // Constructors create an object of the reference's containing type; other methods
                // become calls with no this-argument set.
                if (method.IsConstructor)
                    Result = new CreateObjectInstance()
                    {
                        Arguments = Arguments.ToList(),
                        MethodToCall = methodReference,
                        Type = methodReference.ContainingType
                    };
                else
                {
                    var call = new MethodCall()
                    {
                        Arguments = Arguments.ToList(),
                        IsStaticCall = methodReference.IsStatic,
                        IsVirtualCall = method.IsVirtual,
                        MethodToCall = methodReference,
                        Type = methodReference.Type
                    };
                    Result = call;
                }
            }

            /// <summary>
            /// Only compile-time constant or static fields produce a result; an instance field
            /// leaves Result null.
            /// </summary>
            public override void Visit(IFieldReference fieldReference)
            {
                var field = fieldReference.ResolvedField;
                if (field.IsCompileTimeConstant)
                {
                    Result = new CompileTimeConstant()
                    {
                        Value = field.CompileTimeValue.Value,
                        Type = field.CompileTimeValue.Type
                    };
                }
                else if (field.IsStatic)
                {
                    Result = new BoundExpression()
                    {
                        Definition = field,
                        Type = field.Type
                    };
                }
            }
        }
    }
}
