/*
 * Builds the static create method of a mutable product type. The constructor makes the method
 * static and returns the instance type. The body compiles the patch and then reads the non-static
 * fields. Each field takes its argument from the matching FieldPad's upstream expression, or from
 * the field type's default value. The result is a call to the type's first constructor. A null
 * patch adds no statements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VL.Lang.Symbols;

using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;
using VL.Lang.Symbols.Backend;
using VL.Model;
using VL.Core.Diagnostics;

namespace VL.Lang.Platforms.CIL.Cci
{
    class MutableCreateBuilder : MethodBuilder
    {
        private readonly MutableProductTypeBuilder FProductTypeBuilder;

        public MutableCreateBuilder(MutableProductTypeBuilder typeBuilder, OperationDefinition operationDefinition, IMethodReference debugMethod)
            : base(typeBuilder, operationDefinition, debugMethod)
        {
            FProductTypeBuilder = typeBuilder;
            var nameTable = FCompiler.Host.NameTable;

            // Clearing HasThis together with setting IsStatic keeps the calling convention and the
            // static flag consistent.
            FMethodDefinition.CallingConvention &= ~CallingConvention.HasThis;
            FMethodDefinition.IsStatic = true;
            FMethodDefinition.Type = typeBuilder.CciInstanceType;
        }

        protected override void CompileMethodBody(Scope scope, bool debug)
        {
            // Create a new rust1 object by assigning the patch outputs to the
            // corresponding fields with the same name.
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
                var fields = (FProductTypeBuilder.InstanceType as ProductType).Fields
                    .Where(f => !f.IsStatic);
                // First throws when the resolved type has no constructor. It takes the first
                // constructor it finds, and nothing checks that its parameters line up with the
                // field arguments.
                var constructor = ContainingTypeBuilder.CciInstanceType.ResolvedType.Methods.First(m => m.IsConstructor);

                // A field named by two FieldPad outlets makes ToDictionary throw.
                var fieldsAndExpressions = patch.Outlets.OfType<FieldPad>().ToDictionary(p => p.Field, p => p);
                var arguments = new List<IExpression>();
                foreach (var field in fields)
                {
                    var fieldpad = fieldsAndExpressions.ValueOrNull(field);
                    if (fieldpad != null)
                    {
                        // Unlike the immutable create path, the upstream expression is fetched
                        // through the scope rather than through the patch builder.
                        arguments.Add(scope.GetUpstreamExpression(fieldpad, true));
                    }
                    else
                    {
                        // Fields the patch does not feed receive their type's default value. That
                        // keeps one argument per non-static field, in field order.
                        arguments.Add(expressionBuilder.GetDefaultValueExpression(field.Type));
                    }
                }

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
        }
    }
}
