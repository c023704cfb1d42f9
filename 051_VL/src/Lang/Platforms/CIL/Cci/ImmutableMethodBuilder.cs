/*
 * Builds the non-create methods of an immutable type. The constructor rejects create operations.
 * It takes the return type from the state output when there is one, and otherwise asks Mapper.
 * When an operation has more than one output, it appends each regular output as a by-reference out
 * parameter and registers that parameter with Mapper. The body compiles the patch. With a state
 * output, it returns a new immutable instance built from this and the FieldPad expressions.
 * Otherwise it returns the single ParameterPad value, or returns with no value.
 */
using System;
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
    class ImmutableMethodBuilder : MethodBuilder
    {
        public ImmutableMethodBuilder(TypeBuilder typeBuilder, OperationDefinition operationDefinition, IMethodReference debugMethod)
            : base(typeBuilder, operationDefinition, debugMethod)
        {
            if (operationDefinition.IsACreate)
                throw new ArgumentException("Use ImmutableCtorBuilder for create operations.");


            var returnType = operationDefinition.StateOutput != null ? Mapper.GetType(operationDefinition.StateOutput.Type) : Mapper.GetReturnTypeForNode(operationDefinition);
            FMethodDefinition.Type = returnType;

            if (operationDefinition.Outputs.Count > 1)
            {
                foreach (var o in operationDefinition.RegularOutputs)
                {
                    // The index is read before Add, so the out parameters continue the existing
                    // numbering. For example, with two parameters already present, the first out
                    // parameter gets index 2 and the next gets 3.
                    var parameter = new ParameterDefinition()
                    {
                        Index = FMethodDefinition.ParameterCount,
                        Name = FCompiler.Host.NameTable.GetNameFor(o.NameForTextualCode),
                        ContainingSignature = FMethodDefinition,
                        Type = Mapper.GetType(o.Type),
                        IsOut = true,
                        IsByReference = true
                    };
                    FMethodDefinition.Parameters.Add(parameter);
                    // Ties the output to its parameter in Mapper, alongside adding it to the
                    // method signature.
                    Mapper.RegisterParameter(o, parameter);
                }
            }
        }

        protected override void CompileMethodBody(Scope scope, bool debug)
        {
            var patch = FOperationDefinition.Patch;

            // Cyclic dependencies will cause the result to be null
            if (patch != null)
            {
                var patchBuilder = new PatchBuilder(scope, debug);

                patchBuilder.Build(patch, scope);

                var outputState = FOperationDefinition.StateOutput;
                if (outputState != null)
                {
                    // Create a new object if there is a stateful pin
                    var expressionBuilder = scope.ExpressionBuilder;
                    var thisExpression = new ThisReference()
                    {
                        Type = ContainingTypeBuilder.CciInstanceType,
                    };

                    // Maps each fed field to its upstream expression, cast to the mutable
                    // Expression type that the instance factory takes. Fields without a pad are
                    // left out of the map, and a field named by two pads makes ToDictionary throw.
                    var statePins = patch.Outlets.OfType<FieldPad>()
                        .ToDictionary(p => p.Field, p => (Microsoft.Cci.MutableCodeModel.Expression)patchBuilder.GetUpstreamExpression(p, true));

                    scope.Block.Statements.Add(new ReturnStatement()
                    {
                        Expression = expressionBuilder.CreateNewImmutableInstanceExpression(outputState.Type as ProductType, thisExpression, statePins),
                        Locations = { scope.GetLocation(patch) }
                    });
                }
                else
                {
                    var outputs = patch.Outlets.OfType<ParameterPad>().ToList();
                    // Only exactly one ParameterPad yields a returned value. With none or several,
                    // the return carries no expression.
                    if (outputs.Count == 1)
                    {
                        scope.Block.Statements.Add(new ReturnStatement()
                        {
                            Expression = scope.GetUpstreamExpression(outputs[0], true),
                            Locations = { scope.GetLocation(outputs[0]) }
                        });
                    }
                    else
                    {
                        scope.Block.Statements.Add(new ReturnStatement()
                        {
                            Locations = { scope.GetLocation(patch) }
                        });
                    }
                }
            }
            else
            {
                // The null-patch path still gets a return statement, located at the null patch.
                scope.Block.Statements.Add(new ReturnStatement()
                {
                    Locations = { scope.GetLocation(patch) }
                });
            }
        }
    }
}
