/*
 * Builds the type definition for an immutable product type. Every instance field becomes readonly,
 * and a public static readonly default instance is added and assigned in the static constructor. A
 * class type that has instance fields also gets a "with" method returning a new instance built
 * from one argument per field. A non-class type instead gets an instance equality method taking
 * the other value by reference, plus static == and != operators that call it. The DoInitialize
 * overrides create these definitions and DoCompile later fills in bodies only for those that were
 * created, so DoCompile depends on the earlier steps having run.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;
using SourceLocationProvider = Microsoft.Cci.MutableCodeModel.SourceMethodBody;

namespace VL.Lang.Platforms.CIL.Cci
{
    /// <summary>
    /// Emits the type as private, marks it serializable and uses immutable method builders for its
    /// operations.
    /// </summary>
    class ImmutableProductTypeBuilder : TypeBuilder
    {
        #region Fields
        /// <summary>
        /// Static readonly field holding the default instance; its value is only set by the
        /// statement added in DoCompileStaticCtor.
        /// </summary>
        private FieldDefinition FDefaultField;

        /// <summary>
        /// Stays null unless the type is a class with at least one instance field, which tells
        /// DoCompile whether to emit a body.
        /// </summary>
        private MethodDefinition FWithMethod;
        /// <summary>
        /// Set only for non-class types, together with both operator fields below.
        /// </summary>
        private MethodDefinition FFastEqualsMethod;
        private MethodDefinition FEqualityOperator;
        private MethodDefinition FInequalityOperator;
        #endregion

        public ImmutableProductTypeBuilder(
            Compiler compiler,
            CciCompilation compilation,
            VL.Lang.Symbols.ProductType productType, 
            object container, 
            bool withRuntimeSupport,
            NameProvider typeNameProvider)
            : base(compiler, compilation, productType, container, withRuntimeSupport, TypeMemberVisibility.Private, typeNameProvider)
        {
            // Assigns a new one-element list, so any attributes already on the definition are
            // replaced rather than extended.
            FTypeDefinition.Attributes = new List<ICustomAttribute>(1) 
            { 
                Host.SerializeableAttribute 
            };
        }

        protected override MethodBuilder CreateMethodBuilder(
            VL.Lang.Symbols.OperationDefinition nodeDefinition, 
            IMethodReference debugMethod)
        {
            // Create operations get a builder specialized for constructing instances; every other
            // operation uses the immutable method builder.
            if (nodeDefinition.IsACreate)
                return new ImmutableCreateBuilder(this, nodeDefinition, debugMethod);
            return new ImmutableMethodBuilder(this, nodeDefinition, debugMethod);
        }

        /// <summary>
        /// Runs over the fields already present, so the static default field added afterwards is
        /// not touched by the readonly loop.
        /// </summary>
        protected override void DoInitializeFields()
        {
            // Make all instance fields readonly
            foreach (var field in FTypeDefinition.Fields.Where(f => !f.IsStatic))
            {
                (field as FieldDefinition).IsReadOnly = true;
            }

            // Typed as the instance type itself, so for generic types it has the instantiated
            // type, matching the object created in the static constructor.
            FDefaultField = new FieldDefinition()
            {
                ContainingTypeDefinition = FTypeDefinition,
                InternFactory = Host.InternFactory,
                IsReadOnly = true,
                IsStatic = true,
                Name = NameProvider.DefaultFieldName,
                Type = CciInstanceType,
                Visibility = TypeMemberVisibility.Public
            };
            FTypeDefinition.Fields.Add(FDefaultField);
        }

        /// <summary>
        /// Classes without instance fields get no with method, while non-class types get the
        /// equality members even when they have no fields.
        /// </summary>
        protected override void DoInitializeMethods()
        {
            if (FTypeDefinition.IsClass)
            {
                if(FTypeDefinition.Fields.Any(f => !f.IsStatic))
                {
                    InitializeWithMethod();
                }
            }
            else
            {
                InitializeEqualityMethods();
            }
        }

        /// <summary>
        /// Declares a public instance method that returns the instance type and takes one parameter
        /// per instance field.
        /// </summary>
        private void InitializeWithMethod()
        {
            // Allow for setting all fields at once
            FWithMethod = new MethodDefinition()
            {
                CallingConvention = CallingConvention.HasThis,
                ContainingTypeDefinition = FTypeDefinition,
                InternFactory = Host.InternFactory,
                IsCil = true,
                IsHiddenBySignature = true,
                IsStatic = false,
                Name = NameProvider.WithMethodName,
                Parameters = new List<IParameterDefinition>(FFields.Count),
                Type = CciInstanceType,
                Visibility = TypeMemberVisibility.Public,
            };
            // Parameters follow the order of the definition's instance fields, and
            // CompileWithMethod pairs them by index with the symbol's instance fields, so both
            // orders must agree: with fields a, b, parameter 0 feeds a and parameter 1 feeds b.
            foreach (var field in FTypeDefinition.Fields)
            {
                if (!field.IsStatic)
                {
                    var p = CreateParameterFromField(FWithMethod, field);
                    FWithMethod.Parameters.Add(p);
                }
            }
            FTypeDefinition.Methods.Add(FWithMethod);
        }

        private void InitializeEqualityMethods()
        {
           InitializeFastEqualsMethod();
           InitializeEqualityOperators();
        }

        /// <summary>
        /// Declares the instance equality method; its single parameter is passed by reference, and
        /// both operators call it with the address of their right argument.
        /// </summary>
        private void InitializeFastEqualsMethod()
        {
            FFastEqualsMethod = new MethodDefinition()
            {
                CallingConvention = CallingConvention.HasThis,
                ContainingTypeDefinition = FTypeDefinition,
                InternFactory = Host.InternFactory,
                IsCil = true,
                IsHiddenBySignature = true,
                IsStatic = false,
                Name = NameProvider.EqualsMethodName,
                Parameters = new List<IParameterDefinition>(1),
                Type = Host.PlatformType.SystemBoolean,
                Visibility = TypeMemberVisibility.Public,
            };

            // The index is the current parameter count, which is 0 because this is the first
            // parameter added.
            var parameter = new ParameterDefinition()
            {
                ContainingSignature = FFastEqualsMethod,
                Index = (ushort)FFastEqualsMethod.Parameters.Count,
                IsByReference = true,
                Name = Host.NameTable.GetNameFor("other"),
                Type = CciInstanceType,
            };
            FFastEqualsMethod.Parameters.Add(parameter);

            FTypeDefinition.Methods.Add(FFastEqualsMethod);
        }

        private void InitializeEqualityOperators()
        {
            // Each operator is created and added to the type's method list right away, and the
            // stored references let DoCompile fill in the bodies later.
            FEqualityOperator = InitializeOperator(Host.NameTable.OpEquality);
            FTypeDefinition.Methods.Add(FEqualityOperator);
            FInequalityOperator = InitializeOperator(Host.NameTable.OpInequality);
            FTypeDefinition.Methods.Add(FInequalityOperator);
        }

        /// <summary>
        /// Builds a static special-name method with the given operator name, two parameters of the
        /// instance type named left and right, and a Boolean result, which is the shape used for
        /// CLR operator overloads.
        /// </summary>
        private MethodDefinition InitializeOperator(IName operatorName)
        {
            var result = new MethodDefinition()
            {
                CallingConvention = CallingConvention.Default,
                ContainingTypeDefinition = FTypeDefinition,
                InternFactory = Host.InternFactory,
                IsCil = true,
                IsHiddenBySignature = true,
                IsStatic = true,
                IsSpecialName = true,
                Name = operatorName,
                Parameters = new List<IParameterDefinition>(2),
                Type = Host.PlatformType.SystemBoolean,
                Visibility = TypeMemberVisibility.Public,
            };

            var p1 = new ParameterDefinition()
            {
                ContainingSignature = result,
                Index = (ushort)result.Parameters.Count,
                Name = Host.NameTable.GetNameFor("left"),
                Type = CciInstanceType,
            };
            result.Parameters.Add(p1);

            var p2 = new ParameterDefinition()
            {
                ContainingSignature = result,
                Index = (ushort)result.Parameters.Count,
                Name = Host.NameTable.GetNameFor("right"),
                Type = CciInstanceType,
            };
            result.Parameters.Add(p2);

            return result;
        }

        /// <summary>
        /// Emits "Default = new T(default(f1), default(f2), ...)", with one default-value argument
        /// for each non-static field of the symbol, in the symbol's field order.
        /// </summary>
        protected override void DoCompileStaticCtor(ExpressionBuilder expressionBuilder, Scope scope)
        {
            // The sequence is lazy and is only evaluated by ToList when the argument list is built
            // below.
            IEnumerable<IExpression> args = (InstanceType as VL.Lang.Symbols.ProductType).Fields.Where(f => !f.IsStatic).Select(f => expressionBuilder.GetDefaultValueExpression(f.Type));

            IMethodReference ctor = FCtor;
            // A generic type's constructor must be called through the specialized instance type,
            // so the code looks up the specialized method whose unspecialized version is FCtor;
            // Single throws unless exactly one such method matches.
            if (FTypeDefinition.IsGeneric)
            {
                ctor = CciInstanceType.ResolvedType.Methods
                    .OfType<ISpecializedMethodReference>()
                    .Single(m => (object)m.UnspecializedVersion == (object)FCtor);
            }

            // Every node carries a type location in the current document, which gives the emitted
            // statement a source location.
            scope.Block.Statements.Add(new ExpressionStatement()
            {
                Expression = new Assignment()
                {
                    Source = new CreateObjectInstance()
                    {
                        Arguments = args.ToList(),
                        MethodToCall = ctor,
                        Type = CciInstanceType,
                        Locations = new List<ILocation>(1) 
                        { 
                            new TypeLocation(Document, Type)
                        }
                    },
                    Target = new TargetExpression()
                    {
                        Definition = FDefaultField,
                        Type = FDefaultField.Type,
                        Locations = new List<ILocation>(1)
                        {
                            new TypeLocation(Document, Type), 
                        }
                    },
                    Type = FDefaultField.Type,
                },
                Locations = new List<ILocation>(1) 
                { 
                    new TypeLocation(Document, Type)
                }
            });
        }

        /// <summary>
        /// Each body is compiled only if its definition was created in DoInitializeMethods, so
        /// classes and value types each emit only their own members.
        /// </summary>
        protected override void DoCompile(Scope outerScope)
        {
            if (FWithMethod != null)
                CompileWithMethod(FWithMethod);

            if (FFastEqualsMethod != null)
                CompileFastEqualsMethod(outerScope);

            if (FEqualityOperator != null)
                CompileEqualityOperator(outerScope);

            if (FInequalityOperator != null)
                CompileInequalityOperator(outerScope);
        }

        /// <summary>
        /// Builds a body that returns a new instance from this and a map from each instance field
        /// to an init expression built from the matching parameter.
        /// </summary>
        private void CompileWithMethod(MethodDefinition withMethod)
        {
            var ep = new ExpressionBuilder(Host, withMethod, Mapper);
            var block = new BlockStatement();

            var p = InstanceType as VL.Lang.Symbols.ProductType;
            // The projection pairs the i-th non-static field of the symbol with the i-th parameter
            // of the with method, relying on the order set up in InitializeWithMethod.
            var d = p.Fields.Where(f => !f.IsStatic).Select((f, i) => new { Field = f, Parameter = withMethod.Parameters[i] });
            var thisReference = new ThisReference()
            {
                Type = CciInstanceType
            };
            var constructorArguments = d.ToDictionary(x => x.Field, x => (Expression)GetFieldInitExpression(withMethod, x.Field, x.Parameter));
            block.Statements.Add(new ReturnStatement()
            {
                Expression = ep.CreateNewImmutableInstanceExpression(p, thisReference, constructorArguments),
                Locations = new List<ILocation>(1) 
                { 
                    new TypeLocation(Document, Type)
                }
            });

            // The body object ties the block to the compilation's source-location and local-scope
            // providers so debug information can be emitted.
            withMethod.Body = new SourceLocationProvider(Host, Compilation.SourceLocationProvider, Compilation.LocalScopeProvider)
            {
                Block = block,
                LocalsAreZeroed = true,
                MethodDefinition = withMethod
            };
        }

        /// <summary>
        /// Compares instance fields in declaration order and returns false at the first pair that
        /// differs.
        /// </summary>
        private void CompileFastEqualsMethod(Scope scope)
        {
            var fields = FTypeDefinition.Fields.Where(f => !f.IsStatic);

            var thisSlot = new ThisSlot(Host.InternFactory, CciInstanceType);
            // Field slots read each field through this, and the matching slots below read the same
            // fields through the by-reference other parameter.
            var fieldSlotsOfThis = fields.Select(f => new FieldSlot(Host.InternFactory, f, thisSlot)).ToList();
            var otherSlot = new ParameterSlot(Host.InternFactory, FFastEqualsMethod.Parameters[0]);
            var fieldSlotsOfOther = fields.Select(f => new FieldSlot(Host.InternFactory, f, otherSlot)).ToList();

            var block = new BlockStatement();

            int fieldCount = fieldSlotsOfThis.Count;
            // The expression is folded from the last field backwards; for fields a, b, c it
            // becomes a==o.a ? (b==o.b ? c==o.c : false) : false.
            if (fieldCount > 0)
            {
                // Build equality expression tree
                var ep = new ExpressionBuilder(Host, FFastEqualsMethod, Mapper);
                // The last field's comparison is the innermost result, so for a single field the
                // method returns that comparison directly.
                IExpression equalityExpression = ep.GetEqualityExpression(fieldSlotsOfThis[fieldCount - 1].Read(scope), fieldSlotsOfOther[fieldCount - 1].Read(scope));
                for (int i = fieldCount - 2; i >= 0; i--)
                {
                    var left = fieldSlotsOfThis[i].Read(scope);
                    var right = fieldSlotsOfOther[i].Read(scope);
                    // Each loop step wraps the expression built so far, so the comparison of
                    // earlier fields is checked first.
                    equalityExpression = new Conditional()
                    {
                        Condition = ep.GetEqualityExpression(left, right),
                        ResultIfTrue = equalityExpression,
                        ResultIfFalse = new CompileTimeConstant()
                        {
                            Value = false,
                            Type = Host.PlatformType.SystemBoolean
                        },
                        Type = Host.PlatformType.SystemBoolean
                    };
                }
                block.Statements.Add(new ReturnStatement()
                {
                    Expression = equalityExpression
                });
            }
            else
            {
                // Empty struct always equals
                block.Statements.Add(new ReturnStatement()
                {
                    Expression = new CompileTimeConstant()
                    {
                        Value = true,
                        Type = Host.PlatformType.SystemBoolean
                    }
                });
            }

            FFastEqualsMethod.Body = new SourceLocationProvider(Host, Compilation.SourceLocationProvider, Compilation.LocalScopeProvider)
            {
                Block = block,
                LocalsAreZeroed = true,
                MethodDefinition = FFastEqualsMethod
            };
        }

        /// <summary>
        /// Compiles == as left.Equals(ref right), calling the equality method defined on this type.
        /// </summary>
        private void CompileEqualityOperator(Scope scope)
        {
            var leftSlot = new ParameterSlot(Host.InternFactory, FEqualityOperator.Parameters[0]);
            var rightSlot = new ParameterSlot(Host.InternFactory, FEqualityOperator.Parameters[1]);

            var block = new BlockStatement();
            
            var equalityExpressionBuilder = new ExpressionBuilder(Host, FFastEqualsMethod, Mapper);
            // For generic types the call must target the method as it appears on the instance
            // type, so the method is found by matching its uninstantiated and unspecialized
            // interned key to the definition; Single throws if no method or more than one matches.
            var fastEquals = CciInstanceType.ResolvedType.Methods.Single(m => m.UninstantiateAndUnspecialize().InternedKey == FFastEqualsMethod.InternedKey);
            block.Statements.Add(new ReturnStatement()
            {
                Expression = new MethodCall()
                {
                    Arguments = new List<IExpression>(1) 
                    { 
                        new RefArgument()
                        { 
                            // The ref parameter receives the address of the right operand,
                            // matching the by-reference signature of the equality method.
                            Expression = rightSlot.GetAddress(scope),
                            Type = rightSlot.Type
                        } 
                    },
                    MethodToCall = fastEquals,
                    ThisArgument = leftSlot.ToThisArgument(scope),
                    Type = fastEquals.Type
                }
            });

            FEqualityOperator.Body = new SourceLocationProvider(Host, Compilation.SourceLocationProvider, Compilation.LocalScopeProvider)
            {
                Block = block,
                LocalsAreZeroed = true,
                MethodDefinition = FEqualityOperator
            };
        }

        /// <summary>
        /// Compiles != as the logical negation of the same equality call used by ==, so the two
        /// operators always give opposite results.
        /// </summary>
        private void CompileInequalityOperator(Scope scope)
        {
            var leftSlot = new ParameterSlot(Host.InternFactory, FInequalityOperator.Parameters[0]);
            var rightSlot = new ParameterSlot(Host.InternFactory, FInequalityOperator.Parameters[1]);

            var block = new BlockStatement();

            var equalityExpressionBuilder = new ExpressionBuilder(Host, FFastEqualsMethod, Mapper);
            var fastEquals = CciInstanceType.ResolvedType.Methods.Single(m => m.UninstantiateAndUnspecialize().InternedKey == FFastEqualsMethod.InternedKey);
            block.Statements.Add(new ReturnStatement()
            {
                Expression = new LogicalNot()
                {
                    Operand = new MethodCall()
                    {
                        Arguments = new List<IExpression>(1) 
                        { 
                            new RefArgument()
                            { 
                                Expression = rightSlot.GetAddress(scope),
                                Type = rightSlot.Type
                            } 
                        },
                        MethodToCall = fastEquals,
                        ThisArgument = leftSlot.ToThisArgument(scope),
                        Type = fastEquals.Type
                    },
                    Type = Host.PlatformType.SystemBoolean
                }
            });
            // Wraps the block in the same kind of body as the other generated methods, so debug
            // information is produced the same way.
            FInequalityOperator.Body = new SourceLocationProvider(Host, Compilation.SourceLocationProvider, Compilation.LocalScopeProvider)
            {
                Block = block,
                LocalsAreZeroed = true,
                MethodDefinition = FInequalityOperator
            };
        }
    }
}
