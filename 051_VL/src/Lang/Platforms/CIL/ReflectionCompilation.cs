/*
 * Links VL operations, types and values to their CLR counterparts, reached through reflection. A
 * VL symbol is resolved in two steps: CciMapper gives a CCI reference, and ReflectionMapper turns
 * that into a reflection member or type; TypeMap holds the reverse lookup. Operations are compiled
 * into cached object[]-to-object[] delegates, in which slot 0 carries the instance state.
 * VlToClrMarshaler copies IValue graphs into CLR objects, while ClrToVlMarshaler wraps CLR objects
 * as lazily read IValues. StateRestorer moves values created under an old compilation into the
 * types of a new one, calling destructors or restore methods as it goes.
 */
using Microsoft.Cci;
using Microsoft.Cci.ReflectionEmitter;
using System;
using System.Collections.Generic;
using System.Linq;
using VL.Lang.Model;
using VL.Lang.Platforms.CIL.Cci;
using VL.Lang.PlatformsIntegration;
using VL.Lang.Symbols;
using VL.Lang.Symbols.Backend;
using VL.Lang.Symbols.Traversal;

using IType = VL.Lang.Symbols.Type;
using BlockStatement = Microsoft.Cci.MutableCodeModel.BlockStatement;
using Conversion = Microsoft.Cci.MutableCodeModel.Conversion;
using GlobalMethodDefinition = Microsoft.Cci.MutableCodeModel.GlobalMethodDefinition;
using ReturnStatement = Microsoft.Cci.MutableCodeModel.ReturnStatement;
using SourceMethodBody = Microsoft.Cci.MutableCodeModel.SourceMethodBody;
using Fasterflect;
using System.Linq.Expressions;
using System.Reflection;
using VL.Core;
using VL.Core.Platforms.CIL;
using System.Diagnostics;
using VL.Lib.Collections;

namespace VL.Lang.Platforms.CIL
{
    /// <summary>
    /// Implements ITargetCompilation on top of reflection; the constructor only stores its
    /// collaborators, and the value-creator delegates and the loader are built on first use.
    /// </summary>
    public class ReflectionCompilation : ITargetCompilation
    {
        public readonly Platform Platform;
        public readonly CciMapper CciMapper;
        public readonly ReflectionMapper ReflectionMapper;
        /// <summary>
        /// Reverse lookup from a closed CLR type to its VL type, normally produced by BuildTypeMap;
        /// GetMarshalingType(System.Type) reads it and returns null for CLR types it does not
        /// contain.
        /// </summary>
        public readonly Dictionary<System.Type, IType> TypeMap;
        /// <summary>
        /// Holds one compiled delegate per operation definition, filled on demand by GetDelegate,
        /// so each operation goes through expression-tree compilation at most once per
        /// ReflectionCompilation.
        /// </summary>
        private readonly Dictionary<OperationDefinition, Func<object[], object[]>> FCompiledOperations = new Dictionary<OperationDefinition, Func<object[], object[]>>();
        
        /// <summary>
        /// Backing field for the Loader property, which creates it lazily; derived classes may
        /// assign it themselves.
        /// </summary>
        protected DynamicLoader loader;

        public ReflectionCompilation(Platform platform, CciMapper cciMapper, ReflectionMapper reflectionMapper, Dictionary<System.Type, IType> typeMap)
        {
            Platform = platform;
            CciMapper = cciMapper;
            ReflectionMapper = reflectionMapper;
            TypeMap = typeMap;
        }

        // Evaluate an operation in the context of a given instance using its default arguments.
        public IEnumerable<IValue> Eval(IValue instance, OperationDefinition operation)
        {
            // An input with no declared default falls back to the default of its VL type, so every
            // regular input gets a value and the argument count matches the compiled delegate.
            IEnumerable<IValue> arguments = operation.RegularInputs.Select(i => i.DefaultValue ?? Values.Default(i.Type));

            return Eval(instance, operation, arguments);
        }

        public IEnumerable<IValue> Eval(IValue instance, OperationDefinition operation, IEnumerable<IValue> arguments)
        {
            var method = GetDelegate(operation);

            // The instance comes first, as element 0, because the delegate from CreateDelegate
            // reads the state from inputs[0] and the regular arguments from inputs[1] onwards.
            object[] inputs = instance.YieldReturn().Select(a => Marshal(a)).Concat(arguments.Select(a => Marshal(a))).ToArray();

            // The Select is deferred, so the results (new state, optional return value, then out
            // values) are turned back into IValues only when the caller enumerates them; each
            // enumeration marshals them again.
            return method(inputs).Select(r => Marshal(r));
        }

        public IEnumerable<object> Eval(object instance, OperationDefinition operation)
        {
            // Defaults are converted to CLR objects up front because this overload passes them
            // straight into the delegate's object[].
            IEnumerable<object> arguments = operation.RegularInputs.Select(i => i.DefaultValue ?? Values.Default(i.Type)).Select(v => Marshal(v));

            return Eval(instance, operation, arguments);
        }

        public IEnumerable<object> Eval(object instance, OperationDefinition operation, IEnumerable<object> arguments)
        {
            var method = GetDelegate(operation);

            // Uses the same layout as the IValue overload: the CLR instance in slot 0, then the
            // arguments in the order of RegularInputs.
            object[] parameters = instance.YieldReturn().Concat(arguments).ToArray();

            return method(parameters);
        }

        public Func<object[], object[]> GetDelegate(OperationDefinition operation)
        {
            Func<object[], object[]> method;
            // Operations are cached by dictionary key, so a second call with an equal
            // OperationDefinition reuses the delegate already built.
            if (!FCompiledOperations.TryGetValue(operation, out method))
            {
                method = CreateDelegate(operation);
                FCompiledOperations.Add(operation, method);
            }
            return method;
        }

        /// <summary>
        /// Builds a delegate around the reflected method. For parameters (int a, float b, out int
        /// c) the inputs array is [state, a, b]: a is unboxed from inputs[1], b from inputs[2], and
        /// the first out parameter stops the input loop at index 2. c becomes a local variable. The
        /// result array is [newState, returnValue if kept, c]. Without a state type the method is
        /// called statically and newState is null.
        /// </summary>
        private Func<object[], object[]> CreateDelegate(OperationDefinition mainOp)
        {
            var mainType = mainOp.ContainingType;
            // The operation has to resolve to a MethodInfo here; a constructor or a field would
            // give null and the parameter query would fail.
            var method = GetMethod(mainOp) as MethodInfo;
            var parameters = method.GetParameters();

            Expression[] arguments = new Expression[parameters.Length];
            var inputs = Expression.Parameter(typeof(object[]), "inputs");
            var lastInput = 0;

            // Parameters are inputs until the first out parameter, so all out parameters have to
            // come after every regular one.
            for (; lastInput < parameters.Length; lastInput++)
            {
                var param = parameters[lastInput];
                if (param.IsOut)
                    break;

                // The index is shifted by one because slot 0 of inputs is reserved for the old
                // state.
                var input = Expression.ArrayIndex(inputs, Expression.Constant(lastInput + 1));
                // Value types are unboxed and so require a box of exactly that type; reference
                // types use TypeAs, which gives null instead of throwing when the object has
                // another type.
                arguments[lastInput] = param.ParameterType.IsValueType ? (Expression)Expression.Unbox(input, param.ParameterType) : (Expression)Expression.TypeAs(input, param.ParameterType);
            }

            var declarations = new List<ParameterExpression>();

            // Remembers where the out parameters begin; later the arguments are skipped up to this
            // index so that only out values go into the result.
            var lastOutput = lastInput;
            for (; lastInput < parameters.Length; lastInput++)
            {
                var param = parameters[lastInput];
                var type = param.ParameterType;
                // Out parameters have a ByRef type such as Int32&; the local needs the element
                // type, and Expression.Call passes it by reference.
                if (type.IsByRef)
                    type = type.GetElementType();
                // Each out value is declared as a block variable and passed as the argument, so it
                // holds the output once the call returns.
                var output = Expression.Variable(type, param.Name);
                arguments[lastInput] = output;
                declarations.Add(output);
            }

            System.Type stateType = null;
            // Only operations with a state type get an instance call; the state type has to map to
            // a CLR type, otherwise the call is built as static.
            if (mainOp.StateType != null)
            {
                stateType = GetMarshalingType(mainOp.StateType);
            }

            // The incoming state is always read from slot 0, even for static operations, where it
            // is ignored.
            var oldState = Expression.ArrayIndex(inputs, Expression.Constant(0));
            Expression call;
            // The state is cast with TypeAs, so a state of the wrong type reaches the call as
            // null.
            if (stateType != null)
                call = Expression.Call(Expression.TypeAs(oldState, stateType), method, arguments);
            else
                call = Expression.Call(method, arguments);

            var newState = Expression.Variable(typeof(object), "newInstance");
            declarations.Add(newState);
            Expression assignment;
            if (stateType != null)
            {
                // For an immutable type with a state output, the value returned by the call
                // becomes the new state. Otherwise the method is taken to act on the instance
                // itself, and the old state object is passed back as the new one.
                if (mainType.HasImmutableDefinition && mainOp.StateOutput != null)
                    assignment = Expression.Assign(newState, call);
                else
                    assignment = Expression.Assign(newState, oldState);
            }
            else
                assignment = Expression.Assign(newState, Expression.Default(typeof(object)));

            var allArguments = EnumerableEx.Return<Expression>(newState);
            // A separate return value is only added for mutable types; for immutable types the
            // return value is either the new state or dropped.
            if (!mainType.HasImmutableDefinition && method.ReturnType != typeof(void))
            {
                var returnValue = Expression.Variable(typeof(object), "returnValue");
                declarations.Add(returnValue);

                // Expression.Assign needs matching types, so a value-type result is boxed to
                // object before it is stored in the object variable.
                if (call.Type.IsValueType)
                    call = Expression.TypeAs(call, typeof(object));
                call = Expression.Assign(returnValue, call);
                allArguments = allArguments.Concat(EnumerableEx.Return<Expression>(returnValue));
            }

            // The out values come after the state and the optional return value, each converted to
            // object so they fit the result array.
            allArguments = allArguments.Concat(arguments.Skip(lastOutput).Select(arg => Expression.TypeAs(arg, typeof(object))));

            var returnValues = Expression.NewArrayInit(typeof(object), allArguments);

            Expression body;
            // When the assignment already contains the call, the call must not also appear as its
            // own statement, or the method would run twice.
            if (mainType.HasImmutableDefinition && mainOp.StateOutput != null)
                body = Expression.Block(declarations, assignment, returnValues);
            else
                body = Expression.Block(declarations, call, assignment, returnValues);

            var lambda = Expression.Lambda<Func<object[], object[]>>(body, inputs);
            return lambda.Compile();
        }

        /// <summary>
        /// A new marshaler per call means its identity cache covers just this one value graph.
        /// </summary>
        public object Marshal(IValue value)
        {
            var marshaler = new VlToClrMarshaler(this);
            return marshaler.Marshal(value);
        }

        /// <summary>
        /// A null CLR value marshals to a null IValue, not to a wrapper.
        /// </summary>
        public IValue Marshal(object value)
        {
            if (value == null)
                return null;

            // Uses the runtime type's VL mapping. For an unmapped CLR type this is null, and
            // ClrToVlMarshaler then ends up producing a ForeignValue with a null type.
            var compileTimeType = (ConcreteType)this.GetMarshalingType(value.GetType());
            return Marshal(value, compileTimeType);
        }

        public IValue Marshal(object value, ConcreteType compileTimeType)
        {
            var marshaler = new ClrToVlMarshaler(this);
            return marshaler.Marshal(value, compileTimeType);
        }

        /// <summary>
        /// Creates a CLR instance of the VL type and wraps it again, so the IValue is typed by the
        /// runtime type's mapping.
        /// </summary>
        public IValue CreateValue(ConcreteType type)
        {
            var value = CreateClrValue(type);
            return Marshal(value);
        }

        /// <summary>
        /// Creates a value through a static, parameterless CCI method that returns object. Its body
        /// is the create-value expression from ExpressionBuilder; it is loaded through Loader and
        /// turned into a Func&lt;object&gt;. The delegate is kept on the type's
        /// _CompilerTag_ValueCreator, so only the first call for a type emits and loads code.
        /// </summary>
        public object CreateClrValue(ConcreteType type)
        {
            var func = type._CompilerTag_ValueCreator;
            if (func == null)
            {
                var host = Platform.Host;
                var methodDef = new GlobalMethodDefinition()
                {
                    Visibility = TypeMemberVisibility.Public,
                    CallingConvention = Microsoft.Cci.CallingConvention.HasThis,
                    Type = host.PlatformType.SystemObject,
                    IsStatic = true,
                };

                var expression = new ExpressionBuilder(host, methodDef, CciMapper).GetCreateValueExpression(type);
                var body = new SourceMethodBody(host)
                {
                    MethodDefinition = methodDef,
                    LocalsAreZeroed = true,
                    Block = new BlockStatement
                    {
                        Statements = new List<IStatement>()
                        {
                            new ReturnStatement()
                            {
                                // The method's declared return type is System.Object, so a
                                // value-type expression is wrapped in a Conversion to object,
                                // which boxes it; reference types are returned unchanged.
                                Expression = !expression.Type.IsValueType ? expression : new Conversion()
                                {
                                    CheckNumericRange = false,
                                    TypeAfterConversion = host.PlatformType.SystemObject,
                                    ValueToConvert = expression,
                                    Type = host.PlatformType.SystemObject,
                                }
                            }
                        }
                    }
                };
                methodDef.Body = body;
                // Loads the emitted method and binds it as a Func<object>, which matches its lack
                // of parameters and its object return type.
                func = (Func<object>)Loader.Load(methodDef, true).CreateDelegate(typeof(Func<object>));
                type._CompilerTag_ValueCreator = func;
            }
            return func();
        }

        public IValue DefaultValue(ConcreteType type)
        {
            var value = DefaultClrValue(type);
            return Marshal(value);
        }

        /// <summary>
        /// Uses the same emit-and-cache pattern as CreateClrValue, but with the default-value
        /// expression, and caches the delegate in its own slot, _CompilerTag_DefaultValueCreator.
        /// </summary>
        public object DefaultClrValue(ConcreteType type)
        {
            var func = type._CompilerTag_DefaultValueCreator;
            if (func == null)
            {
                var host = Platform.Host;
                var methodDef = new GlobalMethodDefinition()
                {
                    Visibility = TypeMemberVisibility.Public,
                    CallingConvention = Microsoft.Cci.CallingConvention.HasThis,
                    Type = host.PlatformType.SystemObject,
                    IsStatic = true,
                };

                var expression = new ExpressionBuilder(host, methodDef, CciMapper).GetDefaultValueExpression(type);
                var body = new SourceMethodBody(host)
                {
                    MethodDefinition = methodDef,
                    LocalsAreZeroed = true,
                    Block = new BlockStatement
                    {
                        Statements = new List<IStatement>()
                        {
                            new ReturnStatement()
                            {
                                Expression = !expression.Type.IsValueType ? expression : new Conversion()
                                {
                                    CheckNumericRange = false,
                                    TypeAfterConversion = host.PlatformType.SystemObject,
                                    ValueToConvert = expression,
                                    Type = host.PlatformType.SystemObject,
                                }
                            }
                        }
                    }
                };
                methodDef.Body = body;
                func = (Func<object>)Loader.Load(methodDef, true).CreateDelegate(typeof(Func<object>));
                type._CompilerTag_DefaultValueCreator = func;
            }
            return func();
        }

        /// <summary>
        /// Does nothing in this class; derived compilations can override it.
        /// </summary>
        public virtual void SetValue(VLPad vlPad, IValue value)
        {
        }

        /// <summary>
        /// Calls an operation through plain reflection rather than through a compiled delegate,
        /// using default values for all regular inputs. With no outputs, the result is typed by its
        /// runtime type, so a void method gives null. With one output, the declared output type
        /// guides the wrapping. More outputs are rejected.
        /// </summary>
        public IValue Invoke(IValue instanceValue, OperationApplication operation)
        {
            var member = GetMember(operation.Definition);
            // Generic arguments are mapped to CLR types here; InvokeMember uses them only when the
            // member is a generic method definition.
            var typeArguments = operation.GenericArguments.Select(a => GetMarshalingType(a)).ToArray();
            var instance = Marshal(instanceValue);
            // Unlike Eval, this checks HasDefaultValue instead of testing the default for null
            // before it falls back to the type default.
            var arguments = operation.RegularInputs
                .Select(i => i.HasDefaultValue ? i.DefaultValue : Values.Default(i.Type))
                .Select(v => Marshal(v))
                .ToArray();
            var result = InvokeMember(instance, member, typeArguments, arguments);
            switch (operation.Outputs.Count)
            {
                case 0:
                    return Marshal(result);
                case 1:
                    var outputType = (ConcreteType)operation.Outputs[0].Type;
                    return Marshal(result, outputType);
                default:
                    throw new NotSupportedException("Operations with more than one output are not supported.");
            }
        }

        /// <summary>
        /// Constructors are invoked without an instance, open generic methods are first closed over
        /// typeArguments, and fields are read rather than written. Any other member kind throws.
        /// </summary>
        private static object InvokeMember(object instance, MemberInfo memberInfo, System.Type[] typeArguments, params object[] arguments)
        {
            var method = memberInfo as MethodBase;
            if (method != null)
            {
                var constructor = method as ConstructorInfo;
                if (constructor != null)
                    return constructor.Invoke(arguments);
                var methodInfo = method as MethodInfo;
                if (methodInfo.IsGenericMethodDefinition)
                    methodInfo = methodInfo.MakeGenericMethod(typeArguments);
                return methodInfo.Invoke(instance, arguments);
            }
            var field = memberInfo as FieldInfo;
            if (field != null)
                return field.GetValue(instance);
            throw new NotSupportedException($"The member {memberInfo} cannot be invoked.");
        }

        /// <summary>
        /// Walks the CCI mapper chain and the reflection mapper chain in step, from child to
        /// parent, so both chains need the same depth. The indexer assignment lets a parent's entry
        /// replace a child's entry for the same CLR type. Open generic references are skipped
        /// because they have no closed CLR type to use as a key.
        /// </summary>
        public static Dictionary<System.Type, IType> BuildTypeMap(CciMapper mapper, ReflectionMapper reflectionMapper)
        {
            var typeMap = new Dictionary<System.Type, IType>(128);
            while (mapper != null)
            {
                foreach (var entry in mapper.RegisteredTypes)
                {
                    var type = entry.Key;
                    var typeRef = entry.Value;
                    if (!TypeHelper.IsOpen(typeRef))
                    {
                        var reflectionType = reflectionMapper.GetType(typeRef);
                        if (reflectionType != null)
                            typeMap[reflectionType] = type;
                    }
                }
                mapper = mapper.ParentMapper;
                reflectionMapper = reflectionMapper.ParentMapper;
            }
            return typeMap;
        }

        /// <summary>
        /// Created on first access with only the ReflectionMapper; it is virtual so that derived
        /// compilations can supply their own loader.
        /// </summary>
        public virtual DynamicLoader Loader
        {
            get
            {
                if (loader == null)
                {
                    loader = new DynamicLoader(null, null, ReflectionMapper);
                }
                return loader;
            }
        }

        /// <summary>
        /// Open generic definitions and generic parameters throw instead of returning null, since
        /// TypeMap only holds closed types.
        /// </summary>
        public IType GetMarshalingType(System.Type reflectionType)
        {
            if (reflectionType.IsGenericTypeDefinition || reflectionType.IsGenericParameter)
                throw new ArgumentException($"The type {reflectionType} is an open type.");
            IType type;
            if (TypeMap.TryGetValue(reflectionType, out type))
                return type;
            return null;
        }

        /// <summary>
        /// Goes from the VL type to a CCI reference and then to a CLR type; a missing CCI mapping
        /// gives null.
        /// </summary>
        public System.Type GetMarshalingType(IType type)
        {
            var reflectionType = CciMapper.GetType(type);
            if (reflectionType == null)
                return null;
            return ReflectionMapper.GetType(reflectionType);
        }

        /// <summary>
        /// Only methods and fields resolve; any other CCI member kind, or an operation without a
        /// mapping, gives null.
        /// </summary>
        public MemberInfo GetMember(OperationDefinition operation)
        {
            var member = CciMapper.GetMember(operation);
            if (member != null)
            {
                var method = member as IMethodReference;
                if (method != null)
                    return ReflectionMapper.GetMethod(method);
                var field = member as IFieldReference;
                if (field != null)
                    return ReflectionMapper.GetField(field);
            }
            return null;
        }

        public MethodBase GetMethod(OperationDefinition operation)
        {
            return GetMember(operation) as MethodBase;
        }

        /// <summary>
        /// Resolves a constant to its backing CLR field through the same two mappers, or null when
        /// there is no CCI field.
        /// </summary>
        public FieldInfo GetField(Constant constant)
        {
            var field = CciMapper.GetField(constant);
            if (field != null)
            {
                return ReflectionMapper.GetField(field);
            }
            return null;
        }

        public FieldInfo GetField(ProductTypeField field)
        {
            var fieldRef = CciMapper.GetField(field);
            if (fieldRef != null)
            {
                return ReflectionMapper.GetField(fieldRef);
            }
            return null;
        }

        /// <summary>
        /// Builds the Fasterflect getter once and stores it on the field, so later reads skip
        /// reflection.
        /// </summary>
        public MemberGetter GetFieldGetter(ProductTypeField field)
        {
            var g = field.Getter;
            if (g == null)
            {
                g = GetField(field).DelegateForGetFieldValue();
                field.Getter = g;
            }
            return g;
        }

        /// <summary>
        /// Caches the setter on the field in the same way as the getter.
        /// </summary>
        public MemberSetter GetFieldSetter(ProductTypeField field)
        {
            var g = field.Setter;
            if (g == null)
            {
                g = GetField(field).DelegateForSetFieldValue();
                field.Setter = g;
            }
            return g;
        }

        /// <summary>
        /// Returns no types in this class; derived compilations can override it.
        /// </summary>
        public virtual IEnumerable<ConcreteType> GetBakedTypes(VLPatch vlType)
        {
            return Enumerable.Empty<ConcreteType>();
        }

        public virtual string EmitSource(VLPatch vlType)
        {
            return "// Not available";
        }

        /// <summary>
        /// Copies a VL value graph into CLR objects. Already wrapped and primitive values are
        /// unwrapped directly; other values are dispatched to the Visit methods and cached by
        /// IValue, so a value reached twice maps to one CLR object.
        /// </summary>
        public class VlToClrMarshaler : ValueVisitor<object>
        {
            private readonly ReflectionCompilation Compilation;
            private readonly Dictionary<IValue, object> MarshaledValues = new Dictionary<IValue, object>();
            
            public VlToClrMarshaler(ReflectionCompilation compilation)
            {
                Compilation = compilation;
            }

            /// <summary>
            /// A MarshaledValue came from ClrToVlMarshaler and already holds its CLR object, so a
            /// round trip returns the original object without copying.
            /// </summary>
            public object Marshal(IValue value)
            {
                if (value == null)
                    return null;

                var marshaledValue = value as MarshaledValue;
                if (marshaledValue != null)
                    return marshaledValue.Value;

                var primitiveValue = value as PrimitiveValue;
                if (primitiveValue != null)
                    return primitiveValue.Value;

                // Nested Marshal calls for fields and elements take this lock again on the same
                // thread, which Monitor allows.
                lock (this)
                {
                    object result;
                    if (!MarshaledValues.TryGetValue(value, out result))
                    {
                        result = value.Dispatch(this);
                        MarshaledValues.Add(value, result);
                    }
                    return result;
                }
            }
            
            public override object Visit(IPrimitiveValue value)
            {
                return value.Value;
            }

            public override object Visit(IForeignValue value)
            {
                return value.Value;
            }

            public override object Visit(IFuncValue value)
            {
                return value.Value;
            }

            /// <summary>
            /// Constant product types are built by passing their marshaled fields to a constructor
            /// positionally, so a constructor matching the order of Fields must exist. Other
            /// product types start from the type's default CLR value and are then filled in.
            /// </summary>
            public override object Visit(IProductValue value)
            {
                var pt = value.Type as ProductType;
                var valueType = Compilation.GetMarshalingType(pt);
                if (pt.IsConstant())
                {
                    var args = value.Fields.Select(f => Marshal(f)).ToArray();
                    return Activator.CreateInstance(valueType, args);
                }
                else
                {
                    var result = Compilation.DefaultClrValue(pt);
                    // Mutable types get each instance field assigned through the cached setter;
                    // static fields are left alone.
                    if (!pt.HasImmutableDefinition)
                    {
                        foreach (var f in pt.Fields)
                        {
                            if (f.IsStatic)
                                continue;
                            var setField = Compilation.GetFieldSetter(f);
                            var fieldValue = Marshal(value.GetFieldValue(f));
                            // A field that marshals to null keeps the value from the default
                            // instance instead of being set to null.
                            if (fieldValue != null)
                                setField(result, fieldValue);
                        }
                        return result;
                    }
                    else
                    {
                        // Immutable types are rebuilt through a With method that takes the
                        // non-static field values in declaration order; without With, the plain
                        // default instance is returned.
                        var with = valueType.Method("With");
                        if (with != null)
                        {
                            var fields = new object[with.Parameters().Count];
                            var p = 0;
                            foreach (var f in pt.Fields)
                            {
                                if (f.IsStatic)
                                    continue;
                                var fieldValue = Marshal(value.GetFieldValue(f));
                                fields[p++] = fieldValue;
                            }
                            return with.DelegateForCallMethod()(result, fields);
                        }
                        return result;
                    }
                }
            }
            /// <summary>
            /// An enum is marshaled as its underlying value.
            /// </summary>
            public override object Visit(IEnumValue value)
            {
                return Visit(value.Value);
            }
            /// <summary>
            /// Immutable arrays become a Spread of the element's CLR type, built by calling
            /// Cast&lt;T&gt; and then Spread.ToSpread&lt;T&gt;, both resolved through Fasterflect
            /// on each call. Mutable arrays become a CLR array of exactly value.Count elements,
            /// filled by index.
            /// </summary>
            public override object Visit(IArrayValue value)
            {
                var at = value.Type as ArrayType;
                var valueType = Compilation.GetMarshalingType(at.ElementType);
                if (at.HasImmutableDefinition)
                {
                    var ToSpreadNew = typeof(Spread).DelegateForCallMethod(new System.Type[] { valueType }, "ToSpread",
                        Flags.StaticPublicDeclaredOnly, typeof(IEnumerable<>).MakeGenericType(valueType));
                    var cast = typeof(Enumerable).DelegateForCallMethod(new System.Type[] { valueType }, "Cast", Flags.StaticPublicDeclaredOnly, typeof(System.Collections.IEnumerable));
                    // This Select is deferred; elements are marshaled only when Cast and ToSpread
                    // enumerate them.
                    var array = value.Values.Select(v => Marshal(v));
                    return ToSpreadNew(null, cast(null, array));
                }
                else
                {
                    var array = Array.CreateInstance(valueType, value.Count);
                    var setElement = array.GetType().DelegateForSetElement();
                    var p = 0;
                    foreach (var x in value.Values)
                    {
                        setElement(array, p++, Marshal(x));
                    }
                    return array;
                }
            }
        }

        /// <summary>
        /// Base for IValues that wrap an existing CLR object together with its VL type;
        /// VlToClrMarshaler recognizes it and returns the wrapped object directly.
        /// </summary>
        abstract class MarshaledValue : IValue
        {
            private readonly ConcreteType type;
            private readonly object value;

            public abstract T Dispatch<T>(IValueVisitor<T> visitor);

            public MarshaledValue(ConcreteType type, object value)
            {
                this.type = type;
                this.value = value;
            }

            public ConcreteType Type
            {
                get { return type; }
            }

            public object Value
            {
                get { return value; }
            }

            public override string ToString()
            {
                return this.RenderAsString();
            }
        }
        /// <summary>
        /// Presents a CLR object as a product value without copying it: each time Fields is
        /// enumerated, every field is read from the object again and wrapped, so the values reflect
        /// the object at that moment.
        /// </summary>
        class MarshaledProductValue : MarshaledValue, IProductValue
        {
            readonly ClrToVlMarshaler marshaler;

            public MarshaledProductValue(ClrToVlMarshaler marshaler, ConcreteType type, object value)
                : base(type, value)
            {
                this.marshaler = marshaler;
            }

            public IEnumerable<IValue> Fields
            {
                get
                {
                    var t = (ProductType)Type;
                    foreach (var field in t.Fields)
                    {
                        // The field getter runs on Value after WrapIfValueType; the field's
                        // declared type guides how the value is wrapped.
                        var fieldValue = marshaler.Compilation.GetFieldGetter(field)(Value.WrapIfValueType());
                        yield return marshaler.Marshal(fieldValue, field.Type as ConcreteType);
                    }
                }
            }

            public override T Dispatch<T>(IValueVisitor<T> visitor)
            {
                return visitor.Visit(this);
            }

        }
        /// <summary>
        /// Presents any ICollection as a VL array. Count and the elements are read from it on
        /// demand, and each element is wrapped with the array's declared element type.
        /// </summary>
        class MarshaledArrayValue : MarshaledValue, IArrayValue
        {
            readonly ClrToVlMarshaler marshaler;

            public MarshaledArrayValue(ClrToVlMarshaler marshaler, ConcreteType type, object value)
                : base(type, value)
            {
                this.marshaler = marshaler;
            }

            public int Count
            {
                get
                {
                    return (Value as System.Collections.ICollection).Count;
                }
            }

            public IEnumerable<IValue> Values
            {
                get
                {
                    var t = (ArrayType)Type;
                    var elementType = t.ElementType as ConcreteType;
                    var array = Value as System.Collections.ICollection;
                    foreach (var element in array)
                    {
                        yield return marshaler.Marshal(element, elementType);
                    }
                }
            }

            public override T Dispatch<T>(IValueVisitor<T> visitor)
            {
                return visitor.Visit(this);
            }
        }

        /// <summary>
        /// Wraps CLR objects as IValues by dispatching on a VL type. The Visit methods receive only
        /// the type, so the object being marshaled travels in ValueToMarshal. Results for non-null
        /// objects are cached by object equality, so the same object yields the same IValue within
        /// one marshaler.
        /// </summary>
        public class ClrToVlMarshaler : TypeVisitor<IValue>
        {
            public readonly ReflectionCompilation Compilation;
            readonly Dictionary<object, IValue> MarshaledObjects = new Dictionary<object, IValue>();
            /// <summary>
            /// Shared state between Marshal and the Visit methods; it is written only while the
            /// lock is held, before dispatching.
            /// </summary>
            private object ValueToMarshal;
            public ClrToVlMarshaler(ReflectionCompilation compilation)
            {
                Compilation = compilation;
            }

            public IValue Marshal(object value, ConcreteType compileTimeType)
            {
                if (value != null)
                {
                    var trueType = value.GetType();
                    // The fast path applies only to value types. The runtime type's mapping wins
                    // over compileTimeType; booleans, Int32, Float32 and Float64 become
                    // PrimitiveValues, vectors become product wrappers, and none of these are
                    // cached.
                    if (trueType.IsPrimitive || trueType.IsValueType)
                    {
                        var valueType = Compilation.GetMarshalingType(trueType) as ConcreteType ?? compileTimeType;
                        if (valueType != null)
                        {
                            switch (valueType.KnownTypeStructure)
                            {
                                case VL.Core.KnownTypeStructure.BooleanStructure:
                                case VL.Core.KnownTypeStructure.Int32Structure:
                                case VL.Core.KnownTypeStructure.Float32Structure:
                                case VL.Core.KnownTypeStructure.Float64Structure:
                                    return new PrimitiveValue(valueType, value);
                                case VL.Core.KnownTypeStructure.Vector2Structure:
                                case VL.Core.KnownTypeStructure.Vector3Structure:
                                case VL.Core.KnownTypeStructure.Vector4Structure:
                                    return new MarshaledProductValue(this, valueType, value);
                            }
                        }
                    }
                }

                // A value type whose structure is not in the switch continues here and goes
                // through the cache like any other object.
                lock (this)
                {
                    ValueToMarshal = value;
                    // Null cannot be a dictionary key, so null values bypass the cache and are
                    // dispatched on compileTimeType directly.
                    if (value == null)
                        return DoMarshal(value, compileTimeType);

                    IValue result;
                    if (!MarshaledObjects.TryGetValue(value, out result))
                    {
                        var t = value.GetType();
                        var compileTimeMarshalerType = Compilation.GetMarshalingType(t);
                        // A mapping for the runtime type wins over the caller's compile-time type;
                        // if neither exists, DoMarshal returns an untyped ForeignValue.
                        result = DoMarshal(value, compileTimeMarshalerType ?? compileTimeType);
                        MarshaledObjects.Add(value, result);
                    }
                    return result;
                }
            }

            /// <summary>
            /// With no VL type to dispatch on, the object is kept as a ForeignValue with a null
            /// type.
            /// </summary>
            IValue DoMarshal(object value, IType type)
            {
                if (type == null)
                    return new ForeignValue(null, value);
                return type.Dispatch<IValue>(this);
            }

            public override IValue Visit(Numeric type)
            {
                return new PrimitiveValue(type, ValueToMarshal);
            }

            public override IValue Visit(StringType type)
            {
                return new PrimitiveValue(type, ValueToMarshal);
            }

            /// <summary>
            /// Reuses the same ValueToMarshal to build the underlying primitive; the cast requires
            /// the base type's visitor to return an IPrimitiveValue.
            /// </summary>
            public override IValue Visit(EnumType type)
            {
                return new EnumValue(type, (IPrimitiveValue)type.BaseType.Dispatch<IValue>(this));
            }

            public override IValue Visit(FuncType type)
            {
                return new FuncValue(type, ValueToMarshal);
            }

            /// <summary>
            /// Null types and type parameters are rejected, since a value cannot be built for them.
            /// </summary>
            public override IValue Visit(NullType type)
            {
                throw new InvalidOperationException();
            }

            public override IValue Visit(InterfaceType type)
            {
                return new ForeignValue(type, ValueToMarshal);
            }

            public override IValue Visit(TypeParameter type)
            {
                throw new InvalidOperationException();
            }

            public override IValue Visit(ProductType type)
            {
                return new MarshaledProductValue(this, type, ValueToMarshal);
            }

            public override IValue Visit(ForeignType type)
            {
                return new ForeignValue(type, ValueToMarshal);
            }

            public override IValue Visit(ArrayType type)
            {
                return new MarshaledArrayValue(this, type, ValueToMarshal);
            }
        }

        /// <summary>
        /// Each call uses a new StateRestorer, so its caches last for one restore only.
        /// </summary>
        public static IValue Restore(IValue oldValue, ConcreteType newType, DynamicReflectionCompilation compilation, DynamicReflectionCompilation oldCompilation)
        {
            var restorer = new StateRestorer(compilation, oldCompilation);
            return restorer.Restore(oldValue, newType);
        }

        /// <summary>
        /// Moves a value from the old compilation's types to the matching types of the new one. It
        /// keeps a pair of marshalers for each side, caches restored values per old IValue, and
        /// caches restore functions per old type. The target type is passed to the Visit methods
        /// through NewType.
        /// </summary>
        public class StateRestorer : ValueVisitor<IValue>, IStateRestorer
        {
            readonly DynamicReflectionCompilation Compilation; // Contains the new type
            readonly DynamicReflectionCompilation OldCompilation;
            readonly PostCompilation PostCompilation;
            readonly VlToClrMarshaler ToClrMarshalerNew;
            readonly VlToClrMarshaler ToClrMarshalerOld;
            readonly ClrToVlMarshaler ToVlMarshalerNew;
            readonly ClrToVlMarshaler ToVlMarshalerOld;

            /// <summary>
            /// Set by Restore right before dispatching; nested Restore calls overwrite it, so the
            /// Visit methods copy it into a local before they recurse.
            /// </summary>
            ConcreteType NewType;
            readonly Dictionary<IValue, IValue> RestoredValues = new Dictionary<IValue, IValue>();
            /// <summary>
            /// Keyed only by the old type, so the new type arguments seen on the first lookup are
            /// compiled into the delegate that is reused afterwards.
            /// </summary>
            readonly Dictionary<ConcreteType, Func<object, IStateRestorer, object>> FRestoreMethodCache = new Dictionary<ConcreteType, Func<object, IStateRestorer, object>>();

            public StateRestorer(DynamicReflectionCompilation compilation, DynamicReflectionCompilation oldCompilation)
            {
                this.Compilation = compilation;
                this.OldCompilation = oldCompilation;

                // The post-compilation result supplies the type lists (Types, NewTypes, AllTypes)
                // that are used to match old types by their source.
                PostCompilation = compilation.Compilation.Compilation;
                ToClrMarshalerNew = new VlToClrMarshaler(compilation);
                ToClrMarshalerOld = new VlToClrMarshaler(oldCompilation);

                ToVlMarshalerNew = new ClrToVlMarshaler(compilation);
                ToVlMarshalerOld = new ClrToVlMarshaler(oldCompilation);
            }

            IValue MarshalNew(object value)
            {
                // These overloads differ only in which compilation's type map and marshaler they
                // use; a CLR object from the old compilation has to be read with the Old variant.
                var compileTimeType = (ConcreteType)this.Compilation.GetMarshalingType(value.GetType());
                return ToVlMarshalerNew.Marshal(value, compileTimeType);
            }

            IValue MarshalOld(object value)
            {
                var compileTimeType = (ConcreteType)this.OldCompilation.GetMarshalingType(value.GetType());
                return ToVlMarshalerOld.Marshal(value, compileTimeType);
            }

            object MarshalNew(IValue value)
            {
                return ToClrMarshalerNew.Marshal(value);
            }

            object MarshalOld(IValue value)
            {
                return ToClrMarshalerOld.Marshal(value);
            }

            public bool HasChanged(ConcreteType oldType)
            {
                // A generic instance counts as changed if its definition or any of its arguments
                // changed.
                if (oldType.IsTypeInstance)
                    return HasChanged(oldType.Definition) || oldType.Arguments.Any(a => HasChanged((ConcreteType)a));

                if (oldType.SourceAvailable)
                {
                    // Patched types are matched by Source. A type that no longer exists, or that
                    // appears in NewTypes, counts as changed; types without source count as
                    // unchanged.
                    var t = PostCompilation.Types.FirstOrDefault(_ => _.Source == oldType.Source);
                    return t == null || PostCompilation.NewTypes.Contains(t);
                }

                return false;
            }

            /// <summary>
            /// Maps an old type to its counterpart after recompiling; returns null when no
            /// counterpart exists, and returns types without source unchanged.
            /// </summary>
            public ConcreteType GetNewType(ConcreteType oldType)
            {
                if (oldType.IsTypeInstance)
                {
                    var newDef = oldType.Definition;
                    var newTypeDef = GetNewType(newDef);
                    if (newTypeDef != null)
                    {
                        // Arguments that cannot be mapped are dropped. For an old instance with
                        // two arguments where one type was removed, only one argument is left, the
                        // count check fails, and null is returned.
                        var newArgs = oldType.Arguments.Select(a => GetNewType((ConcreteType)a)).Where(x => x != null).ToArray();
                        if (newTypeDef.Parameters.Count == newArgs.Length)
                        {
                            return newTypeDef.CreateInstance(newArgs);
                        }
                    }
                    return null;
                }

                if (oldType.SourceAvailable)
                {
                    // Unlike HasChanged, this searches AllTypes, so types that were compiled
                    // earlier are found as well.
                    var t = PostCompilation.AllTypes.FirstOrDefault(_ => _.Source == oldType.Source);
                    if (t != null)
                    {
                        return t;
                    }
                    return null;
                }

                return oldType;
            }

            /// <summary>
            /// Restores a value to fit compileTimeType, trying in order: the same type, an
            /// unchanged subtype, a cached result, a mapped new type that fits, and finally a
            /// destructor call on the old value followed by the target's default value.
            /// </summary>
            public IValue Restore(IValue value, ConcreteType compileTimeType)
            {
                var oldType = value.Type;
                if (oldType == compileTimeType)
                    return value;

                // A subtype may be reused only if its own definition is unchanged, because
                // otherwise its CLR layout belongs to the old compilation.
                if (oldType.HasSuperType(compileTimeType) && !(HasChanged(oldType)))
                    return value;

                IValue result;
                // The cache is consulted only after the shortcuts above, which return the original
                // value and are not stored.
                if (RestoredValues.TryGetValue(value, out result))
                    return result;

                var newType = GetNewType(oldType);
                if (newType != null && newType.HasSuperType(compileTimeType))
                {
                    // The target is the mapped new type, which may be narrower than
                    // compileTimeType.
                    NewType = newType;
                    result = value.Dispatch(this);
                }
                else
                {
                    // Switch to a different type: We get rid of the old value and create a new one
                    var destructor = oldType.Destructor;
                    // The destructor runs through the old compilation, because the value's CLR
                    // object belongs to it.
                    if (destructor != null)
                        OldCompilation.Invoke(value, destructor.Instantiate());
                    result = Values.Default(compileTimeType);

                    Trace.TraceWarning("Unable to restore value {0}. Using default value {1}.", value, result);
                }
                // Caching here means a value shared by several fields is restored once and stays
                // shared.
                RestoredValues.Add(value, result);
                return result;
            }

            /// <summary>
            /// Converts the primitive to the new type, or uses the default when no conversion
            /// exists.
            /// </summary>
            public override IValue Visit(IPrimitiveValue value)
            {
                return Values.Convert(value, NewType)
                    ?? Values.Default(NewType);
            }

            /// <summary>
            /// Restores a product field by field, matching fields by name. Old fields that are no
            /// longer present have their destructors called, fields present in both are restored
            /// recursively to the new field type, and fields that are new are created with the new
            /// compilation.
            /// </summary>
            public override IValue Visit(IProductValue value)
            {
                var oldType = value.Type as ProductType;
                var newProductType = NewType as ProductType;
                if (newProductType == null)
                    return null;

                // Field values are paired with the old type's fields by position and then keyed by
                // name, so field names have to be unique or ToDictionary throws.
                var oldFields = value.Fields
                    .Select((f, i) => new { Field = oldType.Fields[i], Value = f })
                    .ToDictionary(x => x.Field.Name, x => x.Value);

                foreach (var oldField in oldFields)
                {
                    var oldFieldName = oldField.Key;
                    if (!newProductType.Fields.Any(f => f.Name == oldFieldName))
                    {
                        // Got rid of the field: We need to get rid of the old value
                        var oldValue = oldField.Value;
                        var destructor = oldValue.Type.Destructor;
                        if (destructor != null)
                            OldCompilation.Invoke(oldValue, destructor.Instantiate());
                    }
                }

                // This Select is deferred; the fields are restored and created when ProductValue
                // enumerates the sequence.
                var fields = newProductType.Fields.Select(f =>
                {
                    var fieldType = (ConcreteType)f.Type;
                    IValue result;
                    if (oldFields.TryGetValue(f.Name, out result))
                    {
                        // Field existed in old state
                        return Restore(result, fieldType);
                    }
                    else
                    {
                        // Field was added
                        return Compilation.CreateValue(fieldType);
                    }
                });

                return new ProductValue(newProductType, fields);
            }

            public override IValue Visit(IEnumValue value)
            {
                return Values.Convert(value, NewType)
                    ?? Values.Default(NewType);
            }

            /// <summary>
            /// Each element is restored to the new element type; the element count is kept.
            /// </summary>
            public override IValue Visit(IArrayValue value)
            {
                var newType = NewType as ArrayType;
                var values = value.Values.Select(v => Restore(v, (ConcreteType)newType.ElementType));
                return new ArrayValue(newType, value.Count, values);
            }

            public override IValue Visit(IFuncValue value)
            {
                // The same function can only be used if target type is equal
                if (value.Type == NewType)
                    return value;
                else
                    return Values.Default(NewType);
            }

            /// <summary>
            /// Foreign values need a restore method from the importer. The old CLR object is passed
            /// to it together with this restorer, so the method can restore nested objects through
            /// IStateRestorer.Restore. Without a restore method, the new type's default is used, or
            /// a freshly created value.
            /// </summary>
            public override IValue Visit(IForeignValue value)
            {
                var restoreFunc = GetRestoreFunc(value.Type, NewType);
                if (restoreFunc != null)
                {
                    // The old value is unwrapped with the old compilation, and the result is
                    // wrapped with the new one.
                    return MarshalNew(restoreFunc(MarshalOld(value), this));
                }
                else
                {
                    var result = Values.Default(NewType) ?? Compilation.CreateValue(NewType);
                    if (result == null)
                        Trace.TraceWarning("Unable to restore value {0}. Using default value {1}.", value, result);

                    return result;
                }
            }

            /// <summary>
            /// Entry point for restore methods: it wraps the CLR object with the old compilation,
            /// restores it to the VL type mapped from compileTimeType in the new compilation, and
            /// unwraps it again. Null passes through.
            /// </summary>
            object IStateRestorer.Restore(object value, System.Type compileTimeType)
            {
                if (value == null)
                    return null;
                var newCompileType = (ConcreteType)this.Compilation.GetMarshalingType(compileTimeType);
                return MarshalNew(Restore(MarshalOld(value), newCompileType));
            }

            Func<object, IStateRestorer, object> GetRestoreFunc(ConcreteType oldValueType, ConcreteType newValueType)
            {
                Func<object, IStateRestorer, object> result;
                // A missing restore method is cached as null as well, so the warning appears once
                // per old type for each restorer.
                if (!FRestoreMethodCache.TryGetValue(oldValueType, out result))
                {
                    var importer = OldCompilation.Platform.Importer;
                    var oldType = oldValueType.Definition;
                    var restoreMethodRef = importer.GetRestoreMethod(oldType);
                    if (restoreMethodRef != null)
                    {
                        // The restore method is resolved through the new compilation's reflection
                        // mapper.
                        var m = Compilation.ReflectionMapper.GetMethod(restoreMethodRef) as MethodInfo;
                        var methodArgs = new System.Type[restoreMethodRef.GenericParameterCount];
                        // The restore method has one pair of generic parameters for each type
                        // argument, old then new. With two type arguments it has four: old0, new0,
                        // old1, new1; i / 2 selects the type argument for each pair.
                        for (int i = 0; i < methodArgs.Length; i += 2)
                        {
                            var oldTypeArg = OldCompilation.GetMarshalingType(oldValueType.Arguments[i / 2]);
                            var newTypeArg = Compilation.GetMarshalingType(newValueType.Arguments[i / 2]);
                            methodArgs[i] = oldTypeArg;
                            methodArgs[i + 1] = newTypeArg;
                        }
                        var method = m.MakeGenericMethod(methodArgs);
                        result = CompileRestoreMethodFunc(OldCompilation.GetMarshalingType(oldValueType), method);
                    }
                    else
                    {
                        Trace.TraceWarning("Couldn't find a restore method for type '{0}'.", oldType);
                        result = null;
                    }
                    FRestoreMethodCache.Add(oldValueType, result);
                }
                return result;
            }

            /// <summary>
            /// Turns a static restore method of the form (T old, IStateRestorer) into an untyped
            /// delegate that takes and returns object.
            /// </summary>
            Func<object, IStateRestorer, object> CompileRestoreMethodFunc(System.Type valueType, MethodInfo method)
            {
                var oldValueParam = Expression.Parameter(typeof(object));
                var stateCopierParam = Expression.Parameter(typeof(IStateRestorer));
                // A value-type parameter needs an unboxing Convert, because TypeAs only works for
                // reference and nullable types.
                var cast = valueType.IsValueType ? Expression.Convert(oldValueParam, valueType) : Expression.TypeAs(oldValueParam, valueType);
                var call = Expression.Call(method, cast, stateCopierParam);
                // A value-type result is boxed so the delegate's object return type fits.
                var b = method.ReturnType.IsValueType ? Expression.Convert(call, typeof(object)) : (Expression)call;
                var lambda = Expression.Lambda<Func<object, IStateRestorer, object>>(b, oldValueParam, stateCopierParam);
                return lambda.Compile();
            }
        }
    }
}
