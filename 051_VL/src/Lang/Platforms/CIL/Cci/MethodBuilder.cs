/*
 * Builds a CCI method definition for one operation and later fills in its body. The constructor
 * derives the method's name, visibility, static-ness, calling convention, generic parameters and
 * parameters from the operation, and registers each generic parameter and parameter with the
 * Mapper. Compile binds every pin that has a registered parameter to a slot in a new scope. It
 * then either lets the subclass's CompileMethodBody write the body, or, when a debug method
 * reference was given, wraps that body in a check on the type's DebugEnabled field and follows it
 * with a call to the matching method. The constructor's registrations must exist before Compile
 * runs, because Compile looks them up.
 */
using System;
using System.Collections.Generic;
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;
using VL.Lang.Symbols;
using VL.Core;
using System.Linq;

namespace VL.Lang.Platforms.CIL.Cci
{
    abstract class MethodBuilder
    {
        public readonly HostEnvironment Host;
        public readonly CciMapper Mapper;
        public readonly TypeBuilder ContainingTypeBuilder;
        /// <summary>
        /// True only for the "DEBUG" variant, which is built when the type builder is in debug mode
        /// and no debug method reference is passed in.
        /// </summary>
        public readonly bool IsDebug;
        protected readonly Compiler FCompiler;
        protected readonly OperationDefinition FOperationDefinition;
        protected readonly MethodDefinition FMethodDefinition;
        /// <summary>
        /// When non-null, Compile emits forwarding code to the method with this interned key
        /// instead of compiling only the plain body.
        /// </summary>
        protected readonly IMethodReference FDebugMethod;

        public MethodBuilder(
            TypeBuilder typeBuilder,
            OperationDefinition operationDefinition,
            IMethodReference debugMethod)
        {
            ContainingTypeBuilder = typeBuilder;
            FOperationDefinition = operationDefinition;
            FDebugMethod = debugMethod;

            FCompiler = typeBuilder.Compiler;
            Host = FCompiler.Host;
            IsDebug = typeBuilder.Debug && debugMethod == null;
            // A DEBUG builder gets a new mapper created from the type builder's mapper, so the
            // generic parameter and parameter registrations below go to that new mapper and not
            // directly to the type builder's one.
            Mapper = IsDebug ? new CciMapper(Host, typeBuilder.Mapper) : typeBuilder.Mapper;

            var host = FCompiler.Host;
            var nameTable = host.NameTable;

            // Create the method definition
            var methodName = operationDefinition.IsDestructor ? "Dispose" : operationDefinition.NameForTextualCode;
            if (IsDebug)
            {
                // For example, operation "Foo" becomes "FooDEBUG", and a destructor becomes
                // "DisposeDEBUG".
                methodName += "DEBUG";
            }

            // The method starts as public and static with the default calling convention; the
            // checks below adjust it. Only static constructors get the runtime-special and
            // special-name flags.
            FMethodDefinition = new MethodDefinition
            { 
                CallingConvention = CallingConvention.Default,
                ContainingTypeDefinition = ContainingTypeBuilder.TypeDefinition,
                GenericParameters = new List<IGenericMethodParameter>(operationDefinition.GenericParameters.Count),
                InternFactory = host.InternFactory,
                IsCil = true,
                IsHiddenBySignature = true,
                IsRuntimeSpecial = operationDefinition.IsStaticConstructor,
                IsSpecialName = operationDefinition.IsStaticConstructor,
                IsStatic = true,
                Name = nameTable.GetNameFor(methodName),
                Parameters = new List<IParameterDefinition>(),
                Visibility = IsDebug ? TypeMemberVisibility.Private : TypeMemberVisibility.Public
            };

            // Only the non-debug destructor is virtual, so the private DisposeDEBUG stays
            // non-virtual.
            if (!IsDebug && operationDefinition.IsDestructor)
            {
                FMethodDefinition.IsVirtual = true;
            }

            // An operation with a state type becomes an instance method, and HasThis is set so the
            // calling convention agrees with IsStatic being false.
            if (operationDefinition.StateType != null)
            {
                FMethodDefinition.IsStatic = false;
                FMethodDefinition.CallingConvention |= CallingConvention.HasThis;
            }

            if (operationDefinition.GenericParameters.Count > 0)
            {
                FMethodDefinition.CallingConvention |= CallingConvention.Generic;
            }

            // Create the generic parameters
            foreach (var genericParameter in operationDefinition.GenericParameters)
            {
                // Index is read before the Add, so generic parameters get indices 0, 1, 2 in
                // declaration order. This loop runs before the parameter loop, so Mapper.GetType
                // can resolve pin types that refer to these generic parameters.
                var cciGenericParameter = new GenericMethodParameter
                {
                    Name = FCompiler.Host.NameTable.GetNameFor(genericParameter.NameForTextualCode),
                    DefiningMethod = FMethodDefinition,
                    Index = FMethodDefinition.GenericParameterCount,
                    Variance = TypeParameterVariance.NonVariant,
                    MustBeReferenceType = false,
                    MustBeValueType = false,
                    MustHaveDefaultConstructor = false,
                    InternFactory = FCompiler.Host.InternFactory
                };
                FMethodDefinition.GenericParameters.Add(cciGenericParameter);
                Mapper.RegisterType(genericParameter, cciGenericParameter);
            }

            // Add a parameter for every non-state input
            foreach (var pinDefinition in operationDefinition.Inputs)
            {
                // State inputs and enabled pins get no parameter, so GetParameter later returns
                // null for them.
                if (!pinDefinition.IsState)
                {
                    if (!pinDefinition.IsEnabledPin)
                    {
                        // Index is read before the Add. For example, inputs (state, B, C) give B
                        // index 0 and C index 1.
                        var parameterDefinition = new ParameterDefinition
                        {
                            Index = FMethodDefinition.ParameterCount,
                            Name = FCompiler.Host.NameTable.GetNameFor(pinDefinition.NameForTextualCode),
                            ContainingSignature = FMethodDefinition,
                            Type = Mapper.GetType(pinDefinition.Type)
                        };
                        FMethodDefinition.Parameters.Add(parameterDefinition);

                        // Compile finds this registration through GetParameter and binds the pin
                        // to a slot for it.
                        Mapper.RegisterParameter(pinDefinition, parameterDefinition);
                    }
                }
            }
        }

        public Compiler Compiler
        {
            get { return FCompiler; }
        }

        #region Convenience Properties
        public TypeBuilder TypeBuilder
        {
            get { return ContainingTypeBuilder; }
        }

        public CciCompilation Compilation
        {
            get { return ContainingTypeBuilder.Compilation; }
        }

        /// <summary>
        /// The setter changes only the IsStatic flag; the HasThis bit in CallingConvention set by
        /// the constructor is left as it is.
        /// </summary>
        public bool IsStatic
        {
            get { return FMethodDefinition.IsStatic; }
            set { FMethodDefinition.IsStatic = value; }
        }

        public ITypeReference ReturnType
        {
            get { return FMethodDefinition.Type; }
        }

        public MethodDefinition MethodDefinition
        {
            get { return FMethodDefinition; }
        }

        /// <summary>
        /// Subclasses write statements into scope.Block. The debug flag tells them whether to emit
        /// debug-mode code.
        /// </summary>
        protected abstract void CompileMethodBody(Scope scope, bool debug);

        public void Compile(Scope outerScope)
        {
            var scope = outerScope.Push(MethodDefinition, Mapper);
            var parameterSlots = new List<Slot>();
            // Slots are collected in InAndOutputs order. The forwarding call below pairs them by
            // position with the target method's parameters.
            foreach (var pinDefinition in FOperationDefinition.InAndOutputs)
            {
                if (!pinDefinition.IsState)
                {
                    var parameterDefinition = GetParameter(pinDefinition);

                    if (parameterDefinition != null)
                    {
                        var slot = new ParameterSlot(Host.InternFactory, parameterDefinition);
                        parameterSlots.Add(slot);
                        scope.Bind(pinDefinition, slot);
                    }
                }
            }

            // The outer method block is captured before any nested scope is pushed, because both
            // the guarded body and the forwarding call are added to it.
            var block = scope.Block;

            if (FDebugMethod != null)
            {
                // The body is compiled without debug into a nested scope. That scope's block
                // becomes the TrueBranch of the DebugEnabled check, and Pop returns to the method
                // scope for the forwarding call.
                scope = scope.Push();
                CompileMethodBody(scope, false);

                // if (DebugEnabled == false) { ... }
                block.Statements.Add(new ConditionalStatement
                {
                    Condition = new Equality
                    {
                        LeftOperand = new BoundExpression
                        {
                            Definition = TypeBuilder.DebugEnabledField,
                            Type = TypeBuilder.DebugEnabledField.Type
                        },
                        RightOperand = new CompileTimeConstant
                        {
                            Value = false,
                            Type = TypeBuilder.DebugEnabledField.Type
                        },
                        Type = Host.PlatformType.SystemBoolean
                    },
                    TrueBranch = scope.Block,
                    FalseBranch = new EmptyStatement()
                });

                scope = scope.Pop();

                // Single throws if no method, or more than one, matches the debug method's
                // interned key after uninstantiating and unspecializing.
                var originalMethod = TypeBuilder.CciInstanceType.ResolvedType.Methods.Single(m => MemberHelper.UninstantiateAndUnspecialize(m).InternedKey == FDebugMethod.InternedKey);
                var args = new List<IExpression>(originalMethod.ParameterCount);
                var i = 0;
                foreach (var parameter in originalMethod.Parameters)
                {
                    // The i-th parameter of the target method takes the i-th collected slot, so
                    // the two lists must line up in count and order.
                    var slot = parameterSlots[i++];
                    IExpression expr;
                    // Out parameters receive the slot's indirect write target, by-reference
                    // parameters receive its address, and all others receive its current value.
                    if (parameter.IsOut)
                    {
                        expr = new OutArgument()
                        {
                            Expression = slot.IndirectWrite(scope),
                            Type = parameter.Type
                        };
                    }
                    else if (parameter.IsByReference)
                    {
                        expr = new RefArgument()
                        {
                            Expression = slot.GetAddress(scope),
                            Type = parameter.Type
                        };
                    }
                    else
                    {
                        expr = slot.Read(scope);
                    }
                    args.Add(expr);
                }

                var invoke = new MethodCall
                {
                    Arguments = args,
                    IsStaticCall = originalMethod.IsStatic,
                    IsTailCall = originalMethod.Parameters.All(p => !p.IsByReference),
                    IsVirtualCall = originalMethod.IsVirtual,
                    MethodToCall = originalMethod,
                    ThisArgument = originalMethod.IsStatic ? null : new ThisReference()
                    {
                        Type = TypeBuilder.CciInstanceType,
                    },
                    Type = originalMethod.Type
                };

                // When the debug method returns void, an explicit empty return follows the call;
                // otherwise the call's result is returned directly.
                if (FDebugMethod.Type.TypeCode == PrimitiveTypeCode.Void)
                {
                    // originalMethod(...)
                    block.Statements.Add(new ExpressionStatement
                    {
                        Expression = invoke
                    });

                    // return;
                    block.Statements.Add(new ReturnStatement());
                }
                else
                {
                    // return originalMethod(...)
                    block.Statements.Add(new ReturnStatement
                    {
                        Expression = invoke
                    });
                }
            }
            else
            {
                if (TypeBuilder.Debug)
                {
                    // Runtime support is enabled before the body is compiled, so debug-mode code
                    // in the body can use it.
                    scope.ExpressionBuilder.EnableRuntimeSupport(TypeBuilder);
                }
                CompileMethodBody(scope, TypeBuilder.Debug);
            }

            // Locals are zeroed and expression source locations are tracked. The body takes
            // whichever block was built above.
            var body = new SourceMethodBody(Host, Compilation.SourceLocationProvider, Compilation.LocalScopeProvider)
            {
                Block = block,
                LocalsAreZeroed = true,
                MethodDefinition = FMethodDefinition,
                TrackExpressionSourceLocations = true            
            };
            FMethodDefinition.Body = body;
        }

        #endregion

        #region Members
        /// <summary>
        /// Returns null when the pin has no registered parameter, as with state inputs and enabled
        /// pins.
        /// </summary>
        protected IParameterDefinition GetParameter(Pin pinDefinition)
        {
            IParameterDefinition parameterDefinition;
            if (Mapper.TryGetParameter(pinDefinition, out parameterDefinition))
            {
                return parameterDefinition;
            }
            return null;
        }
        #endregion
    }
}
