/*
 * Combines the members of a pin group into one collection per node application, starting from the
 * previous collection kept in the group's state slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VL.Core.Utils;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Platforms.Roslyn
{
    partial class PatchCompiler
    {
        /// <summary>
        /// Emits builder = CollectionBuilders.GetBuilder(previous, count), one Add per pin, then a
        /// Commit into a new local that is written back to the slot and returned. Example: pins a
        /// and b of a collection group give builder_0.Add(x_1); builder_0.Add(x_2); var slot_3 =
        /// builder_0.Commit();.
        /// </summary>
        string BindInputGroup(PatchState state, IPinDefinitionSymbol pinGroupDefinition, Slot slot, IEnumerable<(IPinSymbol symbol, string expression)> pins)
        {
            var inputArray = state.ReadSlot(slot);
            var size = SyntaxFactoryUtils.LiteralExpression(pins.Count());
            var builderName = GenerateLocalName("builder");
            var builderVariable = IdentifierName(builderName);

            SyntaxFactoryUtils.AppendLocalDeclarationStatement(stmts, builderName, SyntaxFactoryUtils.InvocationExpression(SyntaxFactoryUtils.MemberAccessExpression(GetTypeExpression(typeof(CollectionBuilders)), nameof(CollectionBuilders.GetBuilder)), SyntaxFactoryUtils.Argument(inputArray), SyntaxFactoryUtils.Argument(size)));
            foreach (var (symbol, expression) in pins)
            {
                var add = SyntaxFactoryUtils.MemberAccessExpression(builderVariable, "Add");
                // Collection groups add values in pin order, and dictionary groups add (pin name,
                // value) pairs. None adds nothing but still commits.
                switch (pinGroupDefinition.PinGroupKind)
                {
                    case PinGroupKind.Collection:
                        SyntaxFactoryUtils.AppendExpressionStatement(stmts, SyntaxFactoryUtils.InvocationExpression(add, SyntaxFactoryUtils.Argument(expression)));
                        break;
                    case PinGroupKind.Dictionary:
                        SyntaxFactoryUtils.AppendExpressionStatement(stmts, SyntaxFactoryUtils.InvocationExpression(add, SyntaxFactoryUtils.Argument(SyntaxFactoryUtils.LiteralExpression(symbol.Name)), SyntaxFactoryUtils.Argument(expression)));
                        break;
                    case PinGroupKind.None:
                        break;
                    default:
                        throw new NotImplementedException();
                }
            }

            var outputArrayName = GenerateLocalName(slot.Name);
            var outputArrayVariable = IdentifierName(outputArrayName);
            SyntaxFactoryUtils.AppendLocalDeclarationStatement(stmts, outputArrayName, SyntaxFactoryUtils.InvocationExpression(SyntaxFactoryUtils.MemberAccessExpression(builderVariable, "Commit")));
            WriteSlot(slot, outputArrayVariable);

            return outputArrayVariable;
        }
    }
}
