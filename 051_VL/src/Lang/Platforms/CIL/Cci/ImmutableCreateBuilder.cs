/*
 * Builds the static create method of an immutable product type. The constructor makes the method
 * static and sets its return type to the type's instance type. The body first compiles the patch,
 * and only then reads the product type's non-static fields. From those fields it forms one
 * argument per field, in field order: the upstream expression of the matching FieldPad outlet, or
 * a default value. If a "With" method with as many parameters as there are fields exists, the
 * method calls it on a default receiver. Failing that, it calls the first constructor. If neither
 * exists, it returns the default value itself. A null patch adds no statements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VL.Lang.PublicAPI;
using VL.Lang.Symbols;

using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;
using VL.Lang.Symbols.Backend;
using VL.Model;
using VL.Core.Diagnostics;

namespace VL.Lang.Platforms.CIL.Cci
{
    class ImmutableCreateBuilder : MethodBuilder
    {
        private readonly ImmutableProductTypeBuilder FProductTypeBuilder;

        public ImmutableCreateBuilder(ImmutableProductTypeBuilder typeBuilder, OperationDefinition operationDefinition, IMethodReference debugMethod)
            : base(typeBuilder, operationDefinition, debugMethod)
        {
            FProductTypeBuilder = typeBuilder;
            var host = FCompiler.Host;

            // Clearing HasThis and setting IsStatic go together. The signature and the definition
            // then agree that no instance is passed.
            FMethodDefinition.CallingConvention &= ~CallingConvention.HasThis;
            FMethodDefinition.IsStatic = true;
            FMethodDefinition.Type = typeBuilder.CciInstanceType;
        }

        protected override void CompileMethodBody(Scope scope, bool debug)
        {
            var patch = FOperationDefinition.Patch;
            if (patch != null)
            {
                // We have to make sure that the upstream expressions
                // are generated before getting the object type,
                // because when enumerating dynamic operations, the
                // resolved type of the object type is no longer the same.
                var patchBuilder = new PatchBuilder(scope, debug);
                patchBuilder.Build(patch, scope);

                var expressionBuilder = scope.ExpressionBuilder;
                var productType = FProductTypeBuilder.InstanceType as ProductType;
                var fields = productType.Fields
                    .Where(f => !f.IsStatic);


                // ToDictionary throws if two FieldPad outlets name the same field.
                var fieldsAndExpressions = patch.Outlets.OfType<FieldPad>().ToDictionary(p => p.Field, p => p);
                var arguments = new List<IExpression>();
                foreach (var field in fields)
                {
                    // A null result means the patch does not feed this field, so the field's type
                    // default is passed in its place.
                    var fieldpad = fieldsAndExpressions.ValueOrNull(field);
                    if (fieldpad != null)
                    {
                        arguments.Add(patchBuilder.GetUpstreamExpression(fieldpad, true));
                    }
                    else
                    {
                        arguments.Add(expressionBuilder.GetDefaultValueExpression(field.Type));
                    }
                }

                // The default of the state type serves as the receiver for With. It is also the
                // fallback result when the type has no With method and no constructor.
                var self = expressionBuilder.GetDefaultValueExpression(FOperationDefinition.StateType);

                // We prefer the With methods to create new instances
                var withMethod = ContainingTypeBuilder.CciInstanceType.ResolvedType.Methods.FirstOrDefault(m => m.Name.Value == "With" && m.ParameterCount == fields.Count());
                if (withMethod != null)
                {
                    scope.Block.Statements.Add(new ReturnStatement()
                    {
                        Expression = new MethodCall()
                        {
                            Arguments = arguments,
                            IsVirtualCall = withMethod.IsVirtual && !self.Type.ResolvedType.IsValueType,
                            MethodToCall = withMethod,
                            ThisArgument = self,
                            Type = withMethod.Type,                        
                        },
                        Locations = { scope.GetLocation(patch) }
                    });
                }
                else
                {
                    // Otherwise just call the constructor
                    var constructor = ContainingTypeBuilder.CciInstanceType.ResolvedType.Methods.FirstOrDefault(m => m.Name == Host.NameTable.Ctor);
                    if (constructor != null)
                    {
                        scope.Block.Statements.Add(new ReturnStatement()
                        {
                            Expression = new CreateObjectInstance()
                            {
                                Arguments = arguments,
                                MethodToCall = constructor,
                                Type = ContainingTypeBuilder.CciInstanceType,
                            },
                            Locations = { scope.GetLocation(patch) }
                        });
                    }
                    else
                    {
                        // With no With method and no constructor, the default instance is returned
                        // unchanged.
                        scope.Block.Statements.Add(new ReturnStatement()
                        {
                            Expression = self,
                            Locations = { scope.GetLocation(patch) }
                        });
                    }
                }
            }        
        }

        private bool IsCTOR(IMethodDefinition m)
        {
            return m.Name == Host.NameTable.Ctor;
        }
    }
}
