/*
 * Turns a VL operation symbol into a Microsoft CCI method definition whose parameters, generic
 * parameters, return type, parameter map and body are built on first access and then cached. The
 * body is built by opening a method scope, binding every parameter (and its pin in the patch) to a
 * slot, and then compiling the patch through a PatchBuilder wrapped in a try/catch. When a debug
 * method is supplied, the body first fetches a tracer for the definition's tracing id. It runs the
 * compiled patch only while that tracer is null, and otherwise forwards every argument to the
 * debug method. Subclasses supply the output parameters, the return type and the actual patch
 * compilation, while ReleaseCachedProperties drops only the body so the next read rebuilds it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Immutable;
using System.Reflection;
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Platforms.CIL.Cci
{
    internal abstract class PatchedMethodDefinition : PatchedTypeDefinitionMember, IMethodDefinition
    {
        /// <summary>
        /// When not null, the generated body forwards its arguments to this method whenever a
        /// tracer is available, instead of running only the plain patch code.
        /// </summary>
        private readonly IMethodDefinition FDebugMethod;
        private IMethodBody FBody;
        private ImmutableArray<IGenericMethodParameter> FGenericParameters;
        private ImmutableArray<IParameterDefinition> FParameters;
        private ImmutableArray<IPinDefinitionSymbol> FParameterPinMap;
        private ITypeReference FType;
        /// <summary>
        /// Built lazily by CreateParameterMap; it holds the containing type's entries plus this
        /// method's own type parameters.
        /// </summary>
        private Dictionary<ITypeParameterSymbol, IGenericParameter> FParameterMap;

        /// <summary>
        /// In the forwarding path this is called with a null tracer slot; otherwise it receives the
        /// tracer slot, which is set only when IsDebug.
        /// </summary>
        protected abstract void CompileMethodBody(PatchBuilder compiler, Slot tracerSlot, IPatchSymbol patch);

        public PatchedMethodDefinition(CilDocument document, IEmittedTypeDefinition containingTypeDefinition, IOperationDefinitionSymbol operationDefinitionSymbol, bool isDebug, IMethodDefinition debugMethod, IName name)
            : base(document, containingTypeDefinition, operationDefinitionSymbol, name)
        {
            IsDebug = isDebug;
            FDebugMethod = debugMethod;
            // CreateParameters uses this provider for the name of the debug "tracer" parameter.
            NameProvider = new NameProvider(((MetadataHostEnvironment)Host).NameTable);
        }

        public IOperationDefinitionSymbol DefinitionSymbol => base.DefinitionSymbol as IOperationDefinitionSymbol;
        public new MethodBase ClrDefinition => base.ClrDefinition as MethodBase;
        public override IDefinitionSymbol TopLevelDefinitionSymbol => DefinitionSymbol.GetTopLevelDefinition();
        public override bool IsDebug { get; }
        /// <summary>
        /// Runtime support needs both the base condition and tracing enabled on this operation;
        /// when off, the tracing id passed to the tracer lookup stays 0.
        /// </summary>
        public override bool IsRuntimeSupportEnabled => base.IsRuntimeSupportEnabled && DefinitionSymbol.IsTracingEnabled;
        public bool AcceptsExtraArguments => false;
        /// <summary>
        /// Built by CreateMethodBody on first read; ReleaseCachedProperties clears it so a later
        /// read compiles it again.
        /// </summary>
        public IMethodBody Body => InterlockedHelper.CacheNoLock(ref FBody, CreateMethodBody);
        public IReadOnlyDictionary<ITypeParameterSymbol, IGenericParameter> ParameterMap => InterlockedHelper.CacheNoLock(ref FParameterMap, CreateParameterMap);

        /// <summary>
        /// Only the body is dropped; parameters, generic parameters, the return type and the
        /// parameter map stay cached.
        /// </summary>
        public void ReleaseCachedProperties()
        {
            // Destroys potentially large method bodies
            FBody = null;
        }

        /// <summary>
        /// Entries from a patched containing type come first, then each method type parameter
        /// paired by position with the CCI generic parameter of the same index. Dictionary.Add
        /// throws if a key is already present.
        /// </summary>
        Dictionary<ITypeParameterSymbol, IGenericParameter> CreateParameterMap()
        {
            var map = new Dictionary<ITypeParameterSymbol, IGenericParameter>();
            // Add parent map
            if (ContainingTypeDefinition is PatchedNamedTypeDefinition patchedType)
                foreach (var x in patchedType.ParameterMap)
                    map.Add(x.Key, x.Value);
            // Add new type parameters
            for (int i = 0; i < GenericParameterCount; i++)
            {
                var dt = DefinitionSymbol.TypeParameters[i];
                var ct = GenericParameters[i];
                map.Add(dt, ct);
            }
            return map;
        }

        protected override uint CreateInternedKey()
        {
            return ((MetadataHostEnvironment)Host).InternFactory.GetMethodInternedKey(this);
        }
        
        /// <summary>
        /// A static method starts from the type's static scope and uses the first parameter whose
        /// type is the node context type as node context, falling back to the scope's own node
        /// context. An instance method pushes onto the instance scope with no explicit node
        /// context.
        /// </summary>
        Scope CreateMethodScope()
        {
            if (IsStatic)
            {
                var curScope = ContainingTypeDefinition.StaticScope;
                var contextParameter = Parameters.FirstOrDefault(p => Helpers.IsSame(p.Type, Host.NodeContextType));
                var nodeContextExpression = contextParameter == null ? curScope.NodeContext : new BoundExpression() { Definition = contextParameter, Type = contextParameter.Type };
                return ContainingTypeDefinition.StaticScope.Push(this, DefinitionSymbol, ParameterMap, nodeContextExpression);
            }
            else
            {
                return ContainingTypeDefinition.InstanceScope.Push(this, DefinitionSymbol, ParameterMap, null);
            }
        }

        /// <summary>
        /// The slots list is kept in a fixed order (the tracer local if any, then one slot per
        /// parameter) because the forwarding call later matches debug method parameters to slots by
        /// position.
        /// </summary>
        IMethodBody CreateMethodBody()
        {
            // This is typically a type defined in another assembly
            if (ContainingTypeDefinition.IsInterface)
            {
                // Interface members get no compiled body.
                return Dummy.MethodBody;
            }
            var scope = CreateMethodScope();

            // Set up the `this` 
            IExpression thisExpression = IsStatic ? null : new ThisReference() { Type = ContainingTypeDefinition.InstanceType };

            var slots = new List<Slot>();
            Slot tracerSlot = null;
            uint tracingId = 0;

            if (FDebugMethod != null)
            {
                // Added before any parameter slot so it becomes slots[0], matching the tracer
                // argument of the debug method.
                tracerSlot = scope.CreateLocalSlot("tracer", Host.PatchTracerType);
                slots.Add(tracerSlot);
            }

            // The id comes from the uninstantiated top-level definition's body, so all
            // instantiations of a generic definition share one id.
            if (IsRuntimeSupportEnabled)
                tracingId = (DefinitionSymbol.GetTopLevelDefinition().Uninstantiate() as IPatchedTopLevelDefinitionSymbol).Body.TracingId;

            // Set when the containing type has a definition symbol that is not flexible; it
            // enables the immutable node context rewrite below.
            bool forceNodeContext = 
                ContainingTypeDefinition.DefinitionSymbol != null && 
                !ContainingTypeDefinition.DefinitionSymbol.IsFlexible();

            // Bind the parameters to the methods
            foreach (var parameter in this.Parameters)
            {
                Slot slot = new ParameterSlot(Host, parameter);
                slots.Add(slot);

                if (parameter is PatchedParameterDefinition p)
                {
                    var symbol = p.DefinitionSymbol;

                    // For static methods (e.g. functions) force the node context to immutable
                    if (!IsDebug && forceNodeContext && Helpers.IsSame(parameter.Type, Host.NodeContextType))
                    {
                        // The local gets the result of calling the node context's with-immutable
                        // method, passing the containing definition's HasImmutableDefinition flag.
                        // The scope's node context and the parameter's bound slot are then moved
                        // to this local. The slots list still holds the original parameter slot,
                        // so the forwarding call passes the unmodified argument.
                        var local = new LocalDefinition()
                        {
                            MethodDefinition = this,
                            Name = scope.NameProvider.GetUniqueName("forcedContext"),
                            Type = parameter.Type
                        };

                        scope.Block.Statements.Add(new LocalDeclarationStatement
                        {
                            LocalVariable = local,
                            InitialValue = scope.NodeContext.Call(Host.NodeContextWithIsImmutableMethod, Host, new CompileTimeConstant() { Type = Host.PlatformType.SystemBoolean, Value = ContainingTypeDefinition.DefinitionSymbol.HasImmutableDefinition })
                        });

                        scope.NodeContext = local.Bind();
                        slot = new LocalSlot(Host, local);
                    }

                    scope.Bind(symbol, slot);

                    // Binding the pin too makes references through either the parameter symbol or
                    // its pin resolve to the same slot.
                    if (symbol.PinInPatch.IsNotDummy())
                    {
                        scope.Bind(symbol.PinInPatch, slot);
                    }
                }
            }

            // In a debug method CreateParameters yields the tracer parameter at index 0, so the
            // first parameter slot serves as the tracer.
            if (IsDebug)
                tracerSlot = slots[0];

            var block = scope.Block;

            IStatement mainBody;

            if (this.FDebugMethod != null)
            {
                // This builder gets no tracer slot, so the patch compiled into it is the untraced
                // version.
                var prevBuilder = new PatchBuilder(scope, null, ParameterMap, thisExpression);
                // Emits tracer = tracer-get(tracingId) as a static call with the uint id.
                tracerSlot.WriteToBlock(scope, new MethodCall()
                {
                    IsStaticCall = true,
                    MethodToCall = Host.PatchTracerGetMethod,
                    Type = Host.PatchTracerGetMethod.Type,
                    Arguments = new List<IExpression>(1)
                    {
                        new CompileTimeConstant() { Type = Host.PlatformType.SystemUInt32, Value = tracingId }
                    }
                }, prevBuilder);
                prevBuilder.BeginScope();
                CompileMethodBody(prevBuilder, null, MemberSymbol.Body);
                // The untraced patch code runs only when the fetched tracer is null; when a tracer
                // exists, control falls through to the forwarding call.
                var checkIfTracingIsActive = new ConditionalStatement()
                {
                    Condition = new Equality() { LeftOperand = tracerSlot.Read(scope), RightOperand = new CompileTimeConstant { Value = null, Type = tracerSlot.Type }, Type = Host.PlatformType.SystemBoolean },
                    TrueBranch = prevBuilder.CurrentBlock,
                    FalseBranch = new EmptyStatement()
                };

                block.Statements.Add(checkIfTracingIsActive);

                IMethodDefinition method;

                // For generics we need to map the debuggers method to the one without the implementations (i.e. `SignalSetter<a, b>` becomes `SignalSetter<TI, TO>`
                if (ContainingTypeDefinition != null && ContainingTypeDefinition.IsGeneric)
                    method = ContainingTypeDefinition.InstanceType.Methods.Single(m => MemberHelper.UninstantiateAndUnspecialize(m).InternedKey == FDebugMethod.InternedKey);
                // For non generics use the actual debugging method
                else
                    method = this.FDebugMethod;

                // Arguments are built by position: the k-th debug parameter takes slots[k]. For
                // example, with a tracer local and two inputs, slots are [tracer, in0, in1]. Out
                // parameters are passed as an indirect write target, by-ref parameters as an
                // address, and all others by value.
                var parameters = new List<IExpression>((int)method.ParameterCount);
                int k = 0;
                foreach (var parameter in method.Parameters)
                {
                    IExpression p;
                    var field = slots[k++];

                    if (Helpers.IsOut(parameter))
                    {
                        p = new OutArgument()
                        {
                            Expression = field.IndirectWrite(scope),
                            Type = parameter.Type
                        };
                    }
                    else if (parameter.IsByReference)
                    {
                        p = new RefArgument()
                        {
                            Expression = field.GetAddress(scope),
                            Type = parameter.Type
                        };
                    }
                    else
                    {
                        p = field.Read(scope);
                    }
                    parameters.Add(p);
                }

                // Instance debug methods are called on `this` typed as the containing type's
                // instance type.
                var c = new MethodCall()
                {
                    Arguments = parameters,
                    IsStaticCall = method.IsStatic,
                    IsVirtualCall = method.IsVirtual,
                    MethodToCall = method,
                    ThisArgument = method.IsStatic ? null : new ThisReference() { Type = ContainingTypeDefinition.InstanceType },
                    Type = method.Type
                };
                // The patch location lets the debugger map the forwarding call back to this
                // operation's definition.
                var debugLocations = new List<ILocation>(1) { new PatchLocation(Document, DefinitionSymbol.GetTopLevelDefinition(), DefinitionSymbol) };
                // A void debug method is called as a statement followed by a bare return;
                // otherwise its result is returned directly.
                if (FDebugMethod.Type.TypeCode == PrimitiveTypeCode.Void)
                {
                    block.Statements.Add(new ExpressionStatement() { Expression = c, Locations = debugLocations });
                    block.Statements.Add(new ReturnStatement());
                }
                else
                {
                    block.Statements.Add(new ReturnStatement() { Expression = c, Locations = debugLocations });
                }
                // The whole block, including the tracer lookup and the forwarding call, is wrapped
                // in the patch's try/catch.
                mainBody = Expr.PutIntoTryCatch(block, prevBuilder, MemberSymbol.Body);
            }
            else
            {
                var pb = new PatchBuilder(scope, tracerSlot, ParameterMap, thisExpression);
                CompileMethodBody(pb, tracerSlot, MemberSymbol.Body);
                mainBody = Expr.PutIntoTryCatch(block, pb, MemberSymbol.Body);
            }

            // LocalsAreZeroed makes the runtime zero-initialize all locals, including the tracer
            // and forced context locals.
            return new SourceMethodBody(Host, Compilation.SourceLocationProvider, Compilation.LocalScopeProvider)
            {
                Block = mainBody,
                LocalsAreZeroed = true,
                MethodDefinition = this,
            };
        }

        #region IMethodDefinition Members

        /// <summary>
        /// For example, an instance generic method gets HasThis | Generic, while a static
        /// non-generic method gets the zero (default) convention.
        /// </summary>
        public CallingConvention CallingConvention
        {
            get
            {
                var result = (CallingConvention)0;
                if (!IsStatic)
                    result |= CallingConvention.HasThis;
                if (this.IsGeneric)
                    result |= CallingConvention.Generic;
                return result;
            }
        }

        public IEnumerable<IParameterTypeInformation> ExtraParameters => Enumerable.Empty<IParameterTypeInformation>();

        /// <summary>
        /// Counts the member symbol's type parameters, truncated to ushort.
        /// </summary>
        public ushort GenericParameterCount => (ushort)MemberSymbol.TypeParameters.Count;

        public ImmutableArray<IGenericMethodParameter> GenericParameters => FGenericParameters.CacheNoLock(CreateGenericParameters);

        /// <summary>
        /// The generic method parameters of a generic method.
        /// </summary>
        IEnumerable<IGenericMethodParameter> CreateGenericParameters()
        {
            // Indices run from 0 in declaration order, matching the positional pairing in
            // CreateParameterMap. Every parameter is non-variant and has no default constructor
            // constraint.
            ushort genericParamCounter = 0;
            foreach (var param in MemberSymbol.TypeParameters)
            {
                yield return new GenericMethodParameter()
                {
                    Name = Host.NameTable.GetNameFor(param.GetNameForTextualCode()),
                    DefiningMethod = this,
                    Index = genericParamCounter++,
                    Variance = TypeParameterVariance.NonVariant,
                    MustBeReferenceType = param.MustBeReferenceType,
                    MustBeValueType = param.MustBeValueType,
                    MustHaveDefaultConstructor = false,
                    InternFactory = Host.InternFactory,
                };
            }
        }

        public bool HasDeclarativeSecurity => false;

        public bool HasExplicitThisParameter => false;

        /// <summary>
        /// Members of interfaces are emitted as abstract, new slot and virtual. All other members
        /// are non-virtual.
        /// </summary>
        public bool IsAbstract => ContainingTypeDefinition.IsInterface;

        public bool IsAccessCheckedOnOverride => false;

        public bool IsAggressivelyInlined => false;

        public bool IsCil => true;

        public bool IsConstructor => false;

        public bool IsExternal => false;

        public bool IsForwardReference => false;

        public bool IsGeneric => MemberSymbol.TypeParameters.Count > 0;

        public bool IsHiddenBySignature => true;

        public bool IsNativeCode => false;

        public bool IsNeverInlined => false;

        public bool IsNeverOptimized => false;

        public bool IsNewSlot => ContainingTypeDefinition.IsInterface;

        public bool IsPlatformInvoke => false;

        public bool IsRuntimeImplemented => false;

        public bool IsRuntimeInternal => false;

        public bool IsRuntimeSpecial => false;

        public bool IsSealed => false;

        public bool IsSpecialName => false;

        /// <summary>
        /// Static-ness comes from the member symbol and decides the scope, the `this` expression,
        /// the input list and the calling convention.
        /// </summary>
        public bool IsStatic => this.MemberSymbol.IsStatic;

        public bool IsStaticConstructor => false;

        public bool IsSynchronized => false;

        public bool IsUnmanaged => false;

        public bool IsVirtual => ContainingTypeDefinition.IsInterface;

        public IOperationDefinitionSymbol MemberSymbol => (IOperationDefinitionSymbol)base.MemberSymbol;

        public override NameProvider NameProvider { get; }

        public ushort ParameterCount => (ushort)Parameters.Length;

        public ImmutableArray<IParameterDefinition> Parameters => FParameters.CacheNoLock(CreateParameters);

        /// <summary>
        /// Indexed like Parameters, so a parameter's Index gives its pin symbol.
        /// </summary>
        public ImmutableArray<IPinDefinitionSymbol> ParameterPinMap => FParameterPinMap.Initialize(CreateParameterPinMap);

        /// <summary>
        /// The array is sized to ParameterCount and filled only at indices of patched parameters,
        /// so other slots keep the default value. For example, a debug method with two inputs
        /// yields [default, in0, in1].
        /// </summary>
        ImmutableArray<IPinDefinitionSymbol> CreateParameterPinMap()
        {
            var builder = ImmutableArray.CreateBuilder<IPinDefinitionSymbol>(ParameterCount);
            builder.Count = builder.Capacity;
            foreach (var pd in Parameters.OfType<PatchedParameterDefinition>())
                builder[pd.Index] = pd.DefinitionSymbol;
            return builder.MoveToImmutable();
        }

        /// <summary>
        /// The method parameters of this method definition.
        /// </summary>
        protected abstract IEnumerable<PatchedParameterDefinition> CreateOutputParameters(ushort index);

        /// <summary>
        /// The method parameters of this method definition. May be empty but not null.
        /// </summary>
        IEnumerable<IParameterDefinition> CreateParameters()
        {
            // Order is: the tracer (debug only) at index 0, then inputs, then outputs, with the
            // counter continuing so that indices stay contiguous.
            ushort index = 0;
            if (IsDebug)
                yield return new ParameterDefinition()
                {
                    ContainingSignature = this,
                    Index = index++,
                    Name = NameProvider.GetUniqueName("tracer"),
                    Type = Host.PatchTracerType,
                };

            IEnumerable<IPinDefinitionSymbol> inputs;
            // Instance methods take only the regular inputs, while static methods take every
            // input.
            if (!IsStatic)
                inputs = MemberSymbol.GetRegularInputs();
            else
                inputs = MemberSymbol.Inputs;

            foreach (var input in inputs)
                yield return new PatchedParameterDefinition(this, input, index++);

            // The subclass receives the next free index, so its outputs are numbered after the
            // inputs.
            foreach (var output in CreateOutputParameters(index))
                yield return output;
        }

        public IPlatformInvokeInformation PlatformInvokeData => Dummy.PlatformInvokeInformation;

        public bool PreserveSignature => false;

        public bool RequiresSecurityObject => false;

        public IMethodDefinition ResolvedMethod => this;

        public IEnumerable<ICustomAttribute> ReturnValueAttributes => Enumerable.Empty<ICustomAttribute>();

        public IEnumerable<ICustomModifier> ReturnValueCustomModifiers => Enumerable.Empty<ICustomModifier>();

        public bool ReturnValueIsByRef => false;

        public bool ReturnValueIsMarshalledExplicitly => false;

        public bool ReturnValueIsModified => false;

        public IMarshallingInformation ReturnValueMarshallingInformation => Dummy.MarshallingInformation;

        public IName ReturnValueName => Dummy.Name;

        public IEnumerable<ISecurityAttribute> SecurityAttributes => Enumerable.Empty<ISecurityAttribute>();

        /// <summary>
        /// Computed once by the subclass's GetReturnType and then cached.
        /// </summary>
        public ITypeReference Type => InterlockedHelper.CacheNoLock(ref FType, GetReturnType);

        protected abstract ITypeReference GetReturnType();

        /// <summary>
        /// Debug variants are private; regular methods are public.
        /// </summary>
        public override TypeMemberVisibility Visibility => IsDebug ? TypeMemberVisibility.Private : TypeMemberVisibility.Public;

        #endregion

        /// <summary>
        /// The types of the parameters of the method, if any.
        /// </summary>
        IEnumerable<IParameterTypeInformation> ISignature.Parameters
        {
            // The explicit interface members all expose the same cached immutable arrays.
            get { return this.Parameters; }
        }

        /// <summary>
        /// The method parameters of this method definition. May be empty but not null.
        /// </summary>
        IEnumerable<IParameterDefinition> IMethodDefinition.Parameters
        {
            get { return this.Parameters; }
        }

        /// <summary>
        /// The generic method parameters of a generic method.
        /// </summary>
        IEnumerable<IGenericMethodParameter> IMethodDefinition.GenericParameters
        {
            get { return this.GenericParameters; }
        }

        public override void Dispatch(IMetadataVisitor visitor)
        {
            visitor.Visit(this);
        }

        /// <summary>
        /// When visited as a reference, the visitor receives this object typed as a method
        /// reference rather than as a definition.
        /// </summary>
        public override void DispatchAsReference(IMetadataVisitor visitor)
        {
            visitor.Visit((IMethodReference)this);
        }

        /// <summary>
        /// The CLR reflection member is resolved by the compilation, and ClrDefinition casts it to
        /// MethodBase.
        /// </summary>
        protected override MemberInfo GetClrDefinition()
        {
            return Compilation.GetClrMethod(this);
        }
    }
}
