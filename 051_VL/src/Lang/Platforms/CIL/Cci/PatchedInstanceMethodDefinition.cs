/*
 * Compiles a VL patch operation into an instance method of its containing type that hands back the
 * updated instance instead of using state outputs. The return type is the type's instance type,
 * and state outputs are dropped from the parameter list. The body ends by returning the value that
 * Expr.UpdateValue builds from this together with the current slot values keyed by their fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;
using VL.Lang.Symbols;

namespace VL.Lang.Platforms.CIL.Cci
{
    using Cci = Microsoft.Cci.MutableCodeModel;

    /// <summary>
    /// Represents a VL patch operation
    /// </summary>
    sealed class PatchedInstanceMethodDefinition : PatchedMethodDefinition
    {
        public PatchedInstanceMethodDefinition(
            PatchedNamedTypeDefinition containingTypeDefinition, 
            IOperationDefinitionSymbol operationDefinitionSymbol, 
            bool isDebug,
            IMethodDefinition debugMethod,
            IName name)
            : base(containingTypeDefinition.Document, containingTypeDefinition, operationDefinitionSymbol, isDebug, debugMethod, name)
        {
        }

        protected override ITypeReference GetReturnType()
        {
            return ContainingTypeDefinition.InstanceType;
        }

        /// <summary>
        /// Creates the output parameters of the cci method. State outputs are skipped, they are returned as the updated instance.
        /// </summary>
        protected override IEnumerable<PatchedParameterDefinition> CreateOutputParameters(ushort index)
        {
            foreach (var pinDefinitionSymbol in MemberSymbol.Outputs)
            {
                if (pinDefinitionSymbol.IsState)
                    continue;
                // The index continues from the caller's start value and advances only for emitted
                // parameters; starting at 2 with outputs [state, X, Y], X gets 2 and Y gets 3.
                yield return new PatchedParameterDefinition(this, pinDefinitionSymbol, index++);
            }
        }

        protected override void CompileMethodBody(PatchBuilder patchBuilder, Slot tracerSlot, IPatchSymbol patch)
        {
            var scope = patchBuilder.Scope;

            // Build the body
            var definitionSymbol = ContainingTypeDefinition.DefinitionSymbol;
            patchBuilder.Build(patch, scope, definitionSymbol);

            // Slots are read from the enclosing patch, whose slots back the type's fields, rather
            // than from the operation's own patch.
            var patchSymbol = patch.Parent as IPatchSymbol;

            // Collect updated state
            var fields = new Dictionary<IFieldDefinitionSymbol, IExpression>();
            foreach (var slot in patchSymbol.Symbols.OfType<ISlotSymbol>())
            {
                // Static slots are excluded because they are not part of the instance, and unused
                // slots have nothing to write back; each remaining slot must map to a distinct
                // field, since Dictionary.Add throws on a repeated key.
                if (!slot.IsStatic && slot.IsUnused == false)
                {
                    var symbol = scope.GetSlot(slot);
                    var field = slot.Field;

                    // update outer value
                    fields.Add(field, symbol.Read(scope));
                }
            }

            var thisVariable = new ThisReference()
            {
                Type = ContainingTypeDefinition.InstanceType
            };

            // The this reference is typed as the instance type so that UpdateValue can combine it
            // with the collected field values; the result becomes the method's single return
            // value.
            var updatedInstance = Expr.UpdateValue(patchBuilder, definitionSymbol, thisVariable, fields);
            Expr.Return(scope.Block, updatedInstance);
        }
    }
}
