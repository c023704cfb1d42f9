/*
 * Emits the C# text for one node application into the shared builder stmts, with one emitter per
 * member kind: constructor and method calls, field or property reads, indexer reads and writes,
 * event bridges and operators. Each emitter first writes the left side through
 * AppendLocalDeclarationOrAssignment or LocalDeclarationOrAssignmentStatement. That either
 * declares and binds a new local for the receiving output pin or reuses its existing local, and
 * the emitter then writes the right side. Call arguments come from AppendInvocationParameters as
 * named arguments built from bound input expressions, and out outputs become inline declarations.
 * Operator results on small or unsigned integral types are wrapped in a cast back to the output
 * type, because C# promotes such operands to int.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VL.Core;
using VL.Core.Utils;
using VL.Lang.Symbols;

namespace VL.Lang.Platforms.Roslyn
{
    partial class PatchCompiler
    {
        /// <summary>
        /// Emits "var x_N = new T(...)" or "x_N = new T(...)" for the given output pin. The
        /// argument list is rebuilt from the node's pins by AppendInvocationParameters; the args
        /// list is not read here.
        /// </summary>
        void AppendAssignmentStatementForConstructor(INodeSymbol node, IPinSymbol pin, List<string> args)
        {
            var left = pin;
            var leftType = pin.Type;

            var tn = GetTypeExpression(leftType);

            AppendLocalDeclarationOrAssignment(left);
            stmts.AppendContent($"new {tn}");

            AppendInvocationParameters(node, args);
        }

        /// <summary>
        /// Writes a parenthesized list of named arguments, closed by ");" and a line break. The
        /// separator tracker inserts ", " only between arguments actually written, so skipped pins
        /// leave no stray commas. Example: inputs a and b plus an out pin result give "(a: x_1, b:
        /// x_2, result: out int result_3);".
        /// </summary>
        void AppendInvocationParameters(INodeSymbol node, List<string> args)
        {
            stmts.AppendContent("(");

            var tracker = stmts.BeginSeparatorTracking(", ");
            foreach (var pin in node.Inputs)
            {
                var def = pin.Definition;
                // State inputs are left out for instance operations, whose first input expression
                // serves as the member owner in AppendAssignmentStatementForMethod. Static
                // operations receive them as ordinary arguments.
                if (def.IsState && !(node.NodeDefinition as IOperationDefinitionSymbol).IsStatic)
                {
                    continue;
                }

                // The apply pin has no parameter; it only guards the call through the if statement
                // emitted by the apply pin handler.
                if (def.IsApplyPin())
                    continue;

                // The prefix is the ref-kind keyword that matches the pin modifier, placed between
                // the argument name and the expression.
                var prefix = GetPinPrefix(def.Modifier);

                tracker.AppendSeparator();

                stmts.AppendContent($"{SyntaxFactoryUtils.SafeIdentifier(def.MetadataName)}: {prefix}");

                // Unbound inputs fall back to the default expression for the pin type through
                // GetExpression.
                var expr = GetExpression(pin);
                
                stmts.AppendContent(expr);
            }

            foreach (var pin in node.Outputs)
            {
                var def = pin.Definition;

                // Only out outputs appear in the argument list; a return value is assigned on the
                // left side instead.
                if (def.Modifier != ParameterModifier.@out)
                    continue;

                // Yields the existing local's identifier, or a "Type name" declaration, so the
                // first use declares the variable inline after out.
                var expr = LocalDeclarationOrExistingExpression(pin);
                var prefix = GetPinPrefix(def.Modifier);

                tracker.AppendSeparator();

                stmts.AppendContent($"{SyntaxFactoryUtils.SafeIdentifier(def.MetadataName)}: {prefix}{expr}");
            }
           
            stmts.AppendLine(");");
        }

        private static string GetPinPrefix(ParameterModifier mod) => SyntaxFactoryUtils.GetRefKindToken(Helpers.GetRefKind(mod));

        void AppendAssignmentStatementForMethod(INodeSymbol node, List<string> args)
        {
            // A constructor goes through the first output pin, which receives the new instance.
            var op = node.NodeDefinition as IOperationDefinitionSymbol;
            if (op.MemberType == MemberType.Constructor)
            {
                AppendAssignmentStatementForConstructor(node, node.Outputs.First(), args);
                return;
            }
            else
            {
                // Try to find out result pin
                var resultPin = op.Outputs.FirstOrDefault(p => p.Modifier == ParameterModifier.@return);
                // A method without a return pin gets no left side, and the statement starts
                // directly with the member access.
                if (resultPin != null)
                {
                    // Maps the definition's return pin to the node's output pin by definition
                    // name. Single throws unless exactly one output carries that name.
                    var outPin = node.Outputs.ToLookup((p) => p.Definition.Name)[resultPin.Name].Single();
                    AppendLocalDeclarationOrAssignment(outPin);
                }

                string memberOwnerArg = null;

                // Adaptive members are reached through the witness parameter name. With no
                // witness, the owner stays null, as for static members.
                if (op.IsAdaptiveLeave)
                {
                    // witness
                    memberOwnerArg = witness?.Name;
                }
                else if (node.Inputs.Any())
                {
                    // The owner is the first input's bound expression; when that input is unbound,
                    // TryGetValue leaves memberOwnerArg null. The cast is added only for abstract
                    // interface members bound to a type.
                    if (BoundExpressions.TryGetValue(node.Inputs[0], out memberOwnerArg) && op.IsBoundToType && op.IsAbstract && op.ContainingType.IsInterface)
                    {
                        // cast is needed if we do not override an implementation (i.e. when it's inside an interface definition)
                        memberOwnerArg = SyntaxFactoryUtils.ParenthesizedExpression(SyntaxFactoryUtils.CastExpression(GetTypeExpression(op.ContainingType), memberOwnerArg));

                    }
                }

                // Writes the owner-qualified or type-qualified member name after the left side;
                // the argument list then completes the statement.
                nameGenerator.AppendMemberAccess(stmts, op, witness, memberOwnerArg);

                AppendInvocationParameters(node, args);
            }
        }

        void AppendAssignmentStatementForValue(IndentingStringBuilder statements, List<string> args, IOperationDefinitionSymbol op, INodeSymbol node)
        {
            // The read value goes to the last output pin. args[0] is the owner expression, or null
            // when the node has no inputs, which is the case for static members.
            var outPin = node.Outputs.Last();
            var what = args.ElementAtOrDefault(0);
            AppendLocalDeclarationOrAssignment(outPin);

            nameGenerator.AppendMemberAccess(stmts, op, witness, what);

            SyntaxFactoryUtils.AppendSemicolonAndNewLine(stmts);
        }

        /// <summary>
        /// Returns a statement reading target[i, j] into the last output, where args[0] is the
        /// indexed object and the rest are indices. Example: args ["list_0", "i_1"] give "var
        /// &lt;output&gt;_2 = list_0[i_1];", or an assignment when the output already has a local.
        /// </summary>
        string GetIndexing(List<string> args, IOperationDefinitionSymbol op, INodeSymbol node)
        {
            using var inputArguments = Pooled.GetList<string>();
            foreach (var p in args.Skip(1))
            {
                Pooled.Add(inputArguments, SyntaxFactoryUtils.Argument(p));
            }

            var outPin = node.Outputs.Last();
            return LocalDeclarationOrAssignmentStatement(outPin, SyntaxFactoryUtils.ElementAccessExpression(args[0], inputArguments.Value), declareVariableWithType: false);
        }

        /// <summary>
        /// Expects args in the order target, indices, value. Example: ["dict_0", "key_1", "v_2"]
        /// gives "dict_0[key_1] = v_2;". Skip(1).Take(Count - 2) keeps only the indices between the
        /// first and the last element.
        /// </summary>
        internal static string GetIndexerSetterStatement(List<string> args)
        {
            using var inputArguments = Pooled.GetList<string>();
            foreach (var p in args.Skip(1).Take(args.Count - 2))
            {
                Pooled.Add(inputArguments, SyntaxFactoryUtils.Argument(p));
            }

            return SyntaxFactoryUtils.AssignmentStatement(SyntaxFactoryUtils.ElementAccessExpression(args[0], inputArguments.Value), args[args.Count - 1]);
        }

        /// <summary>
        /// Builds an assignment of EventBridge.FromEventPattern(source, "EventName") to the last
        /// output. The source is typeof(ContainingType) for static events and the owner expression
        /// otherwise.
        /// </summary>
        private string GetEventBridgeCall(List<string> args, IOperationDefinitionSymbol op, INodeSymbol node)
        {
            using var argsBuilder = Pooled.GetList<string>();

            if (op.IsStatic)
            {
                Pooled.Add(argsBuilder, SyntaxFactoryUtils.Argument(SyntaxFactoryUtils.TypeOfExpression(GetTypeExpression(op.ContainingType))));
            }
            else
            {
                Pooled.Add(argsBuilder, SyntaxFactoryUtils.Argument(args[0]));
            }

            Pooled.Add(argsBuilder, SyntaxFactoryUtils.Argument(SyntaxFactoryUtils.LiteralExpression(op.MetadataName)));

            var outPin = node.Outputs.Last();
            // The event argument type sits two type-argument levels deep in the output pin type.
            // Both casts throw when those levels are not concrete type symbols.
            var outputPinType = (IConcreteTypeSymbol)outPin.Type;
            var innerType = ((IConcreteTypeSymbol)outputPinType.Arguments[0]).Arguments[0];

            // An object argument type selects the non-generic FromEventPattern; any other type
            // selects the generic FromEventPattern<T>.
            var nameExpression = innerType.IsObject() ? IdentifierName(nameof(EventBridge.FromEventPattern)) : SyntaxFactoryUtils.GenericName(nameof(EventBridge.FromEventPattern), GetTypeExpression(innerType));
            return LocalDeclarationOrAssignmentStatement(outPin, SyntaxFactoryUtils.InvocationExpression(SyntaxFactoryUtils.MemberAccessExpression(GetTypeExpression(typeof(EventBridge)), nameExpression), argsBuilder.Value), declareVariableWithType: false);
        }

        /// <summary>
        /// Writes the left side and the operator expression; the caller appends the semicolon.
        /// Example: op_Addition with byte inputs a_0 and b_1 and a byte output gives "var r_2 =
        /// (byte)(a_0 + b_1)", because C# evaluates the sum as int.
        /// </summary>
        void AppendAssignmentStatementForOperator(IndentingStringBuilder statements, List<string> args, IOperationDefinitionSymbol op, INodeSymbol node)
        {
            var outPin = node.Outputs[0];
            AppendLocalDeclarationOrAssignment(outPin);

            bool hasBrackets = false;
            // RequiresCast is true only for arithmetic, bitwise and shift operators whose output
            // type is small or unsigned. hasBrackets remembers to close the parenthesis opened
            // here.
            if (RequiresCast(op.MetadataName, outPin.Type))
            {
                stmts.AppendContent($"({GetTypeExpression(outPin.Type)})(");
                hasBrackets = true;
            }

            switch (op.MetadataName)
            {
                // Binary operators
                case "op_Addition":
                    stmts.AppendContent($"{args[0]} + {args[1]}");
                    break;
                case "op_Subtraction":
                    stmts.AppendContent($"{args[0]} - {args[1]}");
                    break;
                case "op_Multiply":
                    stmts.AppendContent($"{args[0]} * {args[1]}");
                    break;
                case "op_Division":
                    // The left operand is cast to the first input's type before dividing.
                    stmts.AppendContent($"({GetTypeExpression(node.Inputs[0].Type)}){args[0]} / {args[1]}");
                    break;
                case "op_IntegerDivision":
                    stmts.AppendContent($"{args[0]} / {args[1]}");
                    break;
               
                case "op_Modulus":
                    stmts.AppendContent($"{args[0]} % {args[1]}");
                    break;

                // Comparison operators
                case "op_Equality":
                    stmts.AppendContent($"{args[0]} == {args[1]}");
                    break;
                case "op_Inequality":
                    stmts.AppendContent($"{args[0]} != {args[1]}");
                    break;
                // Logical/bit operator
                case "op_BitwiseOr":
                    stmts.AppendContent($"{args[0]} | {args[1]}");
                    break;
                case "op_BitwiseAnd":
                    stmts.AppendContent($"{args[0]} & {args[1]}");
                    break;
                case "op_OnesComplement":
                    stmts.AppendContent($"~{args[0]}");
                    break;
                case "op_ExclusiveOr":
                    stmts.AppendContent($"{args[0]} ^ {args[1]}");
                    break;
                // Logical or and logical and emit the non-short-circuiting | and &, so both
                // operand expressions are evaluated.
                case "op_LogicalOr":
                    stmts.AppendContent($"{args[0]} | {args[1]}");
                    break;
                case "op_LogicalAnd":
                    stmts.AppendContent($"{args[0]} & {args[1]}");
                    break;
                case "op_LogicalNot":
                    stmts.AppendContent($"!{args[0]}");
                    break;
                case "op_LessThan":
                    stmts.AppendContent($"{args[0]} < {args[1]}");
                    break;
                case "op_LessThanOrEqual":
                    stmts.AppendContent($"{args[0]} <= {args[1]}");
                    break;
                case "op_GreaterThan":
                    stmts.AppendContent($"{args[0]} > {args[1]}");
                    break;
                case "op_GreaterThanOrEqual":
                    stmts.AppendContent($"{args[0]} >= {args[1]}");
                    break;
                case "op_LeftShift":
                    // C# requires an int shift count, so the right operand is cast to int.
                    stmts.AppendContent($"{args[0]} << (int){args[1]}");
                    break;
                case "op_RightShift":
                    stmts.AppendContent($"{args[0]} >> (int){args[1]}");
                    break;
                // Unary operators
                case "op_UnaryNegation":
                    stmts.AppendContent($"-{args[0]}");
                    break;
                case "op_UnaryPlus":
                    stmts.AppendContent($"+{args[0]}");
                    break;
                case "op_Implicit":
                case "op_Explicit":
                    var to = node.Outputs[0].Type;
                    // Optional targets are constructed from the value. Other targets use a C#
                    // cast, which applies a user-defined implicit or explicit operator when one
                    // exists.
                    if (to.IsOptional())
                    {
                        stmts.AppendContent($"new {GetTypeExpression(to)}({args[0]})");
                    }
                    else
                    {
                        stmts.AppendContent($"({GetTypeExpression(to)}){args[0]}");
                    }
                    break;
                // Any other operator name throws, so a new operator needs a case here and, if its
                // result can widen, an entry in RequiresCast.
                default:
                    throw new NotImplementedException();
            }

            if (hasBrackets)
            {
                stmts.AppendContent(")");
            }
        }

        /// <summary>
        /// Comparison, equality, logical not and conversion operators never get the outer cast. The
        /// listed arithmetic, bitwise and shift operators defer to the output type check.
        /// </summary>
        bool RequiresCast(string opName, ITypeSymbol outputType)
        {
            switch (opName)
            {
                case "op_Addition":
                case "op_Multiply":
                case "op_Division":

                case "op_Subtraction":
                case "op_ExclusiveOr":
                case "op_IntegerDivision":
                case "op_Modulus":
                case "op_BitwiseOr":
                case "op_LogicalOr":
                case "op_LeftShift":
                case "op_UnaryPlus":
                case "op_BitwiseAnd":
                case "op_LogicalAnd":
                case "op_RightShift":
                case "op_OnesComplement":
                case "op_UnaryNegation":
                    return RequiresCast(outputType);
            }
            return false;
        }

        /// <summary>
        /// Maps the type to its Roslyn type and checks its SpecialType. The range from
        /// System_Boolean up to, but not including, System_Int32 covers bool, char, sbyte, byte,
        /// short and ushort, which C# promotes to int in arithmetic. Unsigned types are included as
        /// well.
        /// </summary>
        bool RequiresCast(ITypeSymbol type)
        {
            var result = nameGenerator.Platform.GetRoslynType(type);
            return result.SpecialType.IsUnsigned() || (result.SpecialType >= Microsoft.CodeAnalysis.SpecialType.System_Boolean && result.SpecialType < Microsoft.CodeAnalysis.SpecialType.System_Int32);
        }
    }
}
