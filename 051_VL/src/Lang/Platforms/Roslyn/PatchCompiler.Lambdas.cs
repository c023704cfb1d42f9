/*
 * Generates C# lambda expressions for patches passed around as delegates, and sets up custom
 * region objects whose Update, Dispose and Create callbacks are such lambdas. GenerateLambda walks
 * the Invoke signature of the patch's delegate type and turns each pin into a lambda parameter. It
 * binds input parameters to the patch's pins and out parameters to locals, then compiles the patch
 * body into the lambda block and assigns out parameters and the return value from what the body
 * bound. Custom region callbacks receive their inputs and incoming link values as object arrays,
 * unpacked by index in customProcessInput, and hand back their outputs as a spread of objects.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Lang.Symbols;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Utils;
using VL.Core.Diagnostics;
using VL.AppServices.CompilerServices.CustomRegion;

namespace VL.Lang.Platforms.Roslyn
{
    partial class PatchCompiler
    {
        /// <summary>
        /// Emits "(T1 a_0, ref T2 b_1) =&gt; { ... }" into stmts. With a mainPatch, the patch state
        /// lives on the heap and is created or restored inside the lambda. Without one, it lives on
        /// the stack for the duration of one call.
        /// </summary>
        void GenerateLambda(
            IPatchSymbol patch,
            IPatchSymbol mainPatch = null,
            Action<IPinDefinitionSymbol, string> customProcessInput = null, // called before processing the lambda content (binding tables are still intact)
            Func<IPinDefinitionSymbol, string> getSyntaxNodeForOutput = null)
        {
            var op = patch.DelegateType.GetInvokeOperation();
            using var inputs = Pooled.GetList<(IPinDefinitionSymbol Pin, string Parameter)>();

            IPinDefinitionSymbol returnPin = null;

            // The placeholder is chosen before the body is compiled, so slots requested by the
            // body are allocated in the right kind of state.
            var statePlaceholder = mainPatch != null ? CurrentState.NewStateOnHeap(mainPatch) : CurrentState.NewStateOnStack();

            string customDelegateState = null;
            using (var arguments = SyntaxFactoryUtils.BeginArguments(stmts))
            {
                // Parameters are emitted in ordinal order so they line up with the delegate's
                // Invoke signature.
                foreach (var pin in op.GetPins().OrderBy(x => x.Ordinal))
                {
                    if (pin.Modifier == ParameterModifier.@return)
                    {
                        returnPin = pin;
                        continue;
                    }

                    // The this pin gets no lambda parameter.
                    if (pin.Modifier == ParameterModifier.@this)
                    {
                        continue;
                    }

                    var parameter = GenerateLocalName(pin.MetadataName);
                    if (pin.IsInput)
                    {
                        // An explicit state input binds to no patch pin; its parameter is later
                        // used to restore the heap state instead of creating a new instance.
                        if (pin.IsExplicitStatePin())
                        {
                            customDelegateState = parameter;
                        }
                        else
                        {
                            // use pin symbol from patch (not from op)
                            var userPin = patch.Inputs.FirstOrDefault(p => p.Name == pin.Name);
                            if (userPin != null)
                            {
                                this.Bind(userPin, parameter);
                            }
                            // Queued so that customProcessInput runs inside the lambda body, after
                            // the host has been made current.
                            Pooled.Add(inputs, (pin, parameter));
                        }
                    }
                    else
                    {
                        // Out parameters become Locals whose identifier is the parameter itself.
                        // They are registered under both the operation pin and the same-named
                        // patch output, so patch code writing either one assigns the out parameter
                        // directly.
                        var userPin = patch.Outputs.FirstOrDefault(p => p.Name == pin.Name);
                        // use pin symbol from op and user pin symbol
                        var local = this.Locals[pin] = new Local(parameter, parameter, userPin);
                        // bind also to use pin symbol
                        if (userPin != null)
                        {
                            this.Locals[userPin] = local;
                        }
                    }

                    // The ref kind follows the pin modifier, so out and ref parameters keep their
                    // keyword in the lambda head.
                    arguments.Append(SyntaxFactoryUtils.Parameter(parameter, GetTypeExpression(pin.Type), Helpers.GetRefKind(pin.Modifier)));
                }
            }

            stmts.AppendLine(" =>");
            using (var b = SyntaxFactoryUtils.BeginCodeBlock(stmts))
            {
                // The using local it emits is disposed when this code block ends.
                InsertNodeContextMakeCurrent();

                foreach (var (input, parameter) in inputs.Value)
                {
                    customProcessInput?.Invoke(input, parameter);
                }

                using (var tmp = IndentingStringBuilderPool.Rent())
                {
                    // The body is compiled into a temporary builder and appended after the state
                    // local declaration, so the declaration comes before the body text even though
                    // it is written later. Fields are written immediately only for the Create
                    // patch.
                    Compile(tmp.Value, patch, statePlaceholder, writeFieldsImmediately: patch.Name == "Create", manageStateOnStack: statePlaceholder.IsOnStack);

                    // create state local if called from region method and if each invocation of that compiled lambda has to have an own state
                    if (mainPatch != null)
                    {
                        // A lambda with an explicit state parameter restores its state from it;
                        // otherwise each invocation creates a fresh instance.
                        if (customDelegateState == null)
                        {
                            SyntaxFactoryUtils.AppendLocalDeclarationStatement(stmts, statePlaceholder.LocalName, statePlaceholder.CreateInstance(stmts));
                        }
                        else
                        {
                            SyntaxFactoryUtils.AppendLocalDeclarationStatement(stmts, statePlaceholder.LocalName, statePlaceholder.Restore(customDelegateState));
                        }
                    }

                    stmts.AppendContent(tmp.Value, true);

                    // Out parameters whose pin is still unbound after the body get an explicit
                    // assignment, because C# requires every out parameter to be assigned before
                    // the lambda returns.
                    foreach (var pin in op.Outputs)
                    {
                        if (pin.Modifier == ParameterModifier.@out)
                        {
                            // Handle explicit state output
                            var local = Locals[pin];
                            var boundPin = local.Symbol as IPinSymbol;
                            if (boundPin == null || !BoundExpressions.ContainsKey(boundPin))
                            {
                                string x;
                                // Order of choice: an explicit state output gets the updated
                                // state, a bound user pin its expression or default, then the
                                // caller's getSyntaxNodeForOutput, and last the type default.
                                if (pin.IsExplicitStatePin())
                                {
                                    x = statePlaceholder.UpdateInstance(stmts);
                                }
                                else if (boundPin != null)
                                {
                                    x = this.GetExpressionOrDefault(boundPin);
                                }
                                else if (getSyntaxNodeForOutput != null)
                                {
                                    x = getSyntaxNodeForOutput(pin);
                                }
                                else
                                {
                                    x = GetDefaultExpression(pin.Type);
                                }
                                SyntaxFactoryUtils.AppendAssignmentStatement(stmts, local.Identifier, x);
                            }
                        }
                    }

                    if (returnPin != null)
                    {
                        var outputPin = patch.Outputs.FirstOrDefault(p => p.Name == returnPin.Name);
                        string resultExpr;
                        // A return pin with no same-named patch output, or with an unbound one,
                        // returns the type's default.
                        if (outputPin == null || !BoundExpressions.TryGetValue(outputPin, out resultExpr))
                        {
                            resultExpr = GetDefaultExpression(returnPin.Type);
                        }
                        SyntaxFactoryUtils.AppendReturnStatement(stmts, resultExpr);
                    }
                }
            }
        }

        /// <summary>
        /// Boxes the control point's value as an object argument, or the outer type's default when
        /// it has no expression.
        /// </summary>
        string GetBcpExpression(IBorderControlPointSymbol bcp)
        {
            return SyntaxFactoryUtils.Argument(SyntaxFactoryUtils.CastExpression("object", this.GetExpression(bcp) ?? GetDefaultExpression(bcp.OuterType)));
        }

        string GetLinkExpression(ILinkSymbol l)
        {
            return SyntaxFactoryUtils.Argument(SyntaxFactoryUtils.CastExpression("object", this.GetExpression(l.DataSink) ?? GetDefaultExpression(l.DataSink.SinkType)));
        }

        /// <summary>
        /// Emits one customRegion.Method("name", typeof(T), index, isSplicer) call per used control
        /// point and returns how many were declared. Indices count only used points, so the i-th
        /// used point maps to array slot i in the generated callbacks.
        /// </summary>
        int DeclareBCPs(string customRegionLocal, IEnumerable<IBorderControlPointSymbol> bcps, string methodName)
        {
            var i = 0;
            foreach (var cp in bcps)
            {
                if (!cp.IsUnused)
                    SyntaxFactoryUtils.AppendExpressionStatement(stmts, SyntaxFactoryUtils.InvocationExpression(SyntaxFactoryUtils.MemberAccessExpression(customRegionLocal, methodName),
                        SyntaxFactoryUtils.Argument(SyntaxFactoryUtils.LiteralExpression(cp.Name ?? string.Empty)),
                        SyntaxFactoryUtils.Argument(SyntaxFactoryUtils.TypeOfExpression(GetTypeExpression(cp.InnerType))),
                        SyntaxFactoryUtils.Argument(SyntaxFactoryUtils.LiteralExpression(i++)),
                        SyntaxFactoryUtils.Argument(SyntaxFactoryUtils.LiteralExpression(cp.IsSplicer))));
            }
            return i;
        }

        /// <summary>
        /// Same scheme for crossing incoming links: one AddIncomingLink(typeof(SourceType), index)
        /// per used link, with the index equal to the link's position in the incoming-links array.
        /// </summary>
        int DeclareIncomingLinks(string customRegionLocal, PatchedNodeSymbol region)
        {
            // For custom regions we take the index as the identifier
            int linkCount = 0;
            foreach (var l in region.GetIngoingLinks(crossingLinksOnly: true))
            {
                if (!l.IsUnused)
                    SyntaxFactoryUtils.AppendExpressionStatement(stmts, SyntaxFactoryUtils.InvocationExpression(SyntaxFactoryUtils.MemberAccessExpression(customRegionLocal, nameof(CustomRegion.AddIncomingLink)),
                        SyntaxFactoryUtils.Argument(SyntaxFactoryUtils.TypeOfExpression(GetTypeExpression(l.DataSource.SourceType))),
                        SyntaxFactoryUtils.Argument(SyntaxFactoryUtils.LiteralExpression(linkCount++))));
            }
            return linkCount;
        }

        /// <summary>
        /// Assigns "customRegion.Field = &lt;lambda&gt;;" for the patch named patchName. With
        /// explicitClosureManagement, incoming link values are unpacked from the lambda's Incoming
        /// Links array into locals.
        /// </summary>
        void DeclareCustomRegionDelegate(PatchedNodeSymbol region, ImmutableArray<PatchSymbol> patches, string customRegionLocal, string patchName, string delegateFieldName, bool explicitClosureManagement)
        {
            stmts.AppendContent($"{customRegionLocal}.{delegateFieldName} = ");
            GenerateLambda(region, patches.FirstOrDefault(p => p.Name == patchName), 
                customProcessInput: (input, parameter) =>
                {
                    // Custom closure management?
                    if (input.Name == "Incoming Links" && explicitClosureManagement)
                    {
                        // Put all input parameters to local variables and bind them for use by patch code. Memory management is explicit this case.
                        int linkCount = 0;
                        // Enumerates links in the same order and with the same unused filter as
                        // DeclareIncomingLinks, so linkCount matches the indices declared there.
                        // Example: if only links L1 and L3 are used, they read parameter[0] and
                        // parameter[1].
                        foreach (var link in region.GetIngoingLinks(crossingLinksOnly: true))
                        {
                            if (!link.IsUnused)
                            {
                                var varName = GenerateLocalName("link_" + link.UniqueId.ElementId);
                                var renamedLocal = nameGenerator.CachedIdentifierName(varName);
                                // Binding both ends of the link to the cast local makes patch code
                                // read the unpacked value.
                                this.Bind(link.DataSource, renamedLocal);
                                this.Bind(link.DataSink, renamedLocal);

                                SyntaxFactoryUtils.AppendLocalDeclarationStatement(stmts, varName,
                                    SyntaxFactoryUtils.CastExpression(GetTypeExpression(link.DataSink.SinkType),
                                        SyntaxFactoryUtils.ElementAccessExpression(parameter,
                                            SyntaxFactoryUtils.Argument(SyntaxFactoryUtils.LiteralExpression(linkCount++)))));
                            }
                        }
                    }

                    // Input control points are unpacked the same way: the n-th used one reads
                    // parameter[n], cast to its inner type.
                    if (input.Name == "Initial Inputs" || input.Name == "Inputs")
                    {
                        int index = 0;
                        foreach (var cp in region.InputControlPoints)
                        {
                            if (!cp.IsUnused)
                            {
                                Locals.Remove(cp); // Remove as we don't want to see a local but the actual array index expr
                                stmts.AppendContent(LocalDeclarationOrAssignmentStatement(
                                    cp,
                                    right: SyntaxFactoryUtils.CastExpression(
                                        GetTypeExpression(cp.InnerType),
                                        SyntaxFactoryUtils.ElementAccessExpression(parameter,
                                            SyntaxFactoryUtils.Argument(SyntaxFactoryUtils.LiteralExpression(index++))))), false);
                            }
                        }
                    }
                },
                getSyntaxNodeForOutput: output =>
                {
                    // Outputs are collected in declaration order of the used output control
                    // points, which matches the indices AddOutput declared. They are packed into a
                    // spread of objects as the value for the out parameter.
                    var outputs = region.OutputControlPoints.Where(np => !np.IsUnused)
                    .Select(cp => SyntaxFactoryUtils.Argument(this.GetExpression(cp) ?? GetDefaultExpression(cp.InnerType)))
                    .ToList();

                    return SyntaxFactoryUtils.InvocationExpression(SyntaxFactoryUtils.MemberAccessExpression(GetTypeExpression(typeof(VL.Core.CompilerServices.CollectionExtensions)), "CreateSpreadOfObjects"), outputs);
                });
        }
    }
}
