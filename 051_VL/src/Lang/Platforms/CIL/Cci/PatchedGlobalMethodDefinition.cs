/*
 * Emits a patch operation as a static method of a global method container type. The body is
 * produced by building the patch into the method's scope and then appending a return statement.
 * When there is exactly one output, the method returns the value that flows into it. With any
 * other number of outputs the method returns void, and when there are several, each output becomes
 * an extra parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VL.Lang.Symbols;
using VL.Core;
using Microsoft.Cci;
using System.Collections.Immutable;
using VL.Model;
using Microsoft.Cci.MutableCodeModel;

namespace VL.Lang.Platforms.CIL.Cci
{
    internal sealed class PatchedGlobalMethodDefinition : PatchedMethodDefinition
    {
        public PatchedGlobalMethodDefinition(GlobalMethodContainerTypeDefinition containingTypeDefinition, IOperationDefinitionSymbol operationDefinitionSymbol, IMethodDefinition debugMethod)
            : base(containingTypeDefinition.Document, containingTypeDefinition, operationDefinitionSymbol, debugMethod)
        {
        }

        public GlobalMethodContainerTypeDefinition ContainingTypeDefinition => FContainingTypeDefinition as GlobalMethodContainerTypeDefinition;

        public override bool IsStatic => true;

        protected override void CompileMethodBody(Scope scope, Slot tracerSlot, IPatchSymbol patch, ElementId tracerId)
        {
            var subPatchBuilder = new PatchBuilder(scope, tracerSlot, ParameterMap, tracerId);
            subPatchBuilder.Build(patch, scope, Enumerable.Empty<IDataHubSymbol>(), Enumerable.Empty<IDataHubSymbol>(), null);

            var outputPins = MemberSymbol.GetRegularOutputs().OfType<IDataHubSymbol>().ToList();
            // When there is exactly one regular data-hub output, its upstream expression is
            // returned, carrying that pin's location. Otherwise the method ends with a bare return
            // at the current location.
            if (outputPins.Count == 1)
            {
                scope.Block.Statements.Add(new ReturnStatement()
                {
                    Expression = (Expression)scope.GetUpstreamExpression(outputPins[0], patch, true),
                    Locations = scope.GetLocation(outputPins[0])
                });
            }
            else
            {
                scope.Block.Statements.Add(new ReturnStatement()
                {
                    Locations = scope.CurrentLocation
                });
            }
        }

        /// <summary>
        /// The scope is pushed onto the containing type's static scope, since the method is always
        /// static.
        /// </summary>
        protected override Scope CreateMethodScope() => ContainingTypeDefinition.StaticScope.Push(this, ParameterMap);

        protected override ITypeReference GetReturnType()
        {
            // For example, with a single output A the method returns A's CCI type; with outputs A
            // and B it returns void, and A and B become parameters.
            if (MemberSymbol.Outputs.Count == 1)
            {
                return Compilation.GetCciType(MemberSymbol.Outputs[0].Type, ParameterMap);
            }
            else
            {
                return Host.PlatformType.SystemVoid;
            }
        }

        protected override IEnumerable<PatchedParameterDefinition> CreateOutputParameters(ushort index)
        {
            // A single output is returned rather than passed as a parameter, so parameters are
            // added only when there are two or more outputs; each output takes the next index,
            // starting at the given one.
            if (MemberSymbol.Outputs.Count > 1)
            {
                foreach (var output in MemberSymbol.Outputs)
                {
                    yield return new PatchedParameterDefinition(this, output, index++);
                }
            }
        }

        protected override ElementId GetAttributeElementId()
        {
            // The attribute element id is the node that owns the patch, not the patch element
            // itself.
            var patch = (Patch)DefinitionSymbol.Element;
            return patch.ParentNode;
        }
    }
}
