/*
 * Emits tracing calls around patch and node code, and hands plugin nodes to their intrinsic
 * compilers. Each Trace* method gathers (tracing id, type, expression) triples for pins or control
 * points that are used, carry a nonzero tracing id and already have a bound expression. Trace
 * turns these into calls on the tracer local's Trace method, marking entry to or exit from an
 * element. Callers emit tracing code only when tracerLocal is set.
 */
extern alias Ix;
using static Ix::System.Linq.EnumerableEx;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using VL.Core.Diagnostics;
using VL.Core.Utils;
using VL.Lang.Symbols;

namespace VL.Lang.Platforms.Roslyn
{
    partial class PatchCompiler
    {
        /// <summary>
        /// Hands node compilation to the intrinsic definition behind the node, looked up on the
        /// uninstantiated, unspecialized definition or on its parent. CurrentRegion is the node
        /// while the plugin runs and is restored in finally.
        /// </summary>
        void GetPluginStatements(IPatchSymbol patch, INodeSymbol node, IBorderControlPointSymbol bcp = null)
        {
            var lastRegion = CurrentRegion;
            try
            {
                CurrentRegion = node;

                var uninstantiatedOp = node.NodeDefinition.UninstantiateAndUnspecialize();
                var plugin = uninstantiatedOp as IntrinsicNodeDefinition ?? uninstantiatedOp.Parent as IntrinsicNodeDefinition;
                plugin.Compile(this, patch, node, stmts, bcp);
            }
            finally
            {
                CurrentRegion = lastRegion;
            }
        }

        /// <summary>
        /// Wraps a single pad value in a pooled list and emits an enter trace under the pad's own
        /// id.
        /// </summary>
        void TracePad(IPadSymbol pad, string value)
        {
            var tmp = ListPool<(uint id, ITypeSymbol type, string value)>.Default;
            var values = tmp.Rent();
            try
            {
                values.Add((pad.TracingId, pad.Type, value));
                Trace(enter: true, pad.TracingId, fragmentName: null, values);
            }
            finally { tmp.Return(values); }
        }

        /// <summary>
        /// Works like TracePad, but the trace is keyed by the owning node's id while the value
        /// keeps the pin's id.
        /// </summary>
        void TracePin(INodeSymbol node, IPinSymbol pin, string value)
        {
            var tmp = ListPool<(uint id, ITypeSymbol type, string value)>.Default;
            var values = tmp.Rent();
            try
            {
                values.Add((pin.TracingId, pin.Type, value));
                Trace(enter: true, node.TracingId, fragmentName: null, values);
            }
            finally { tmp.Return(values); }
        }

        /// <summary>
        /// On enter, adds the input control points; on leave, the output control points. These are
        /// added to the pin values the caller already placed in values.
        /// </summary>
        void TraceNode(INodeSymbol node, List<(uint id, ITypeSymbol type, string value)> values, bool enter)
        {
            foreach (var ib in enter ? node.InputControlPoints : node.OutputControlPoints)
            {
                if (ib.TracingId != 0 && !ib.IsUnused && BoundExpressions.TryGetValue(ib, out var v))
                {
                    values.Add((ib.TracingId, ib.OuterType, v));
                }
            }

            Trace(enter, node.TracingId, node.Name, values);
        }

        /// <summary>
        /// Collects patch inputs on enter or outputs on leave, plus the current region's matching
        /// control points typed by their inner type. A nested patch reports under its containing
        /// patch's tracing id.
        /// </summary>
        void TracePatch(IPatchSymbol patch, INodeSymbol currentRegion, bool enter)
        {
            // Push our enter explicitly only when in TopLevelPatch and not in a custom region
            if (enter && currentRegion is null && this.This.NodeContext is not null)
            {
                using (var argsBuilder = Pooled.GetList<string>())
                {
                    Pooled.Add(argsBuilder, SyntaxFactoryUtils.Argument(this.This.NodeContext));
                    var getTracerMember = nameGenerator.GetMemberAccessExpression(tracerLocal, nameof(PatchTracer.TraceInstance));
                    SyntaxFactoryUtils.AppendExpressionStatement(stmts, SyntaxFactoryUtils.InvocationExpression(getTracerMember, argsBuilder.Value));
                }
            }

            var tmp = ListPool<(uint id, ITypeSymbol type, string value)>.Default;
            var values = tmp.Rent();
            try
            {
                foreach (var pin in enter ? patch.Inputs : patch.Outputs)
                {
                    if (pin.TracingId != 0 && !pin.IsUnused && BoundExpressions.TryGetValue(pin, out var v))
                    {
                        values.Add((pin.TracingId, pin.Type, v));
                    }
                }

                // Add inputs and outputs of region
                if (currentRegion != null)
                {
                    foreach (var cp in enter ? currentRegion.InputControlPoints : currentRegion.OutputControlPoints)
                    {
                        if (cp.TracingId != 0 && !cp.IsUnused && BoundExpressions.TryGetValue(cp, out var v))
                        {
                            values.Add((cp.TracingId, cp.InnerType, v));
                        }
                    }
                }

                var containingPatch = patch.Parent as IPatchSymbol;
                var id = containingPatch is null ? patch.TracingId : containingPatch.TracingId;
                Trace(enter, id, patch.Name, values);
            }
            finally { tmp.Return(values); }
        }

        /// <summary>
        /// Emits one Trace(enter, elementId, fragmentName, nodeContext, id1, ref v1, ...) call per
        /// batch of at most 32 values; an empty list still yields one call with no values. Example:
        /// 70 values give three calls, with 32, 32 and 6 values.
        /// </summary>
        void Trace(bool enter, uint elementId, string fragmentName, List<(uint id, ITypeSymbol type, string value)> values)
        {
            using var args = Pooled.GetList<string>();

            foreach (var source in values.Count > 0 ? values.Buffer(32) : values.YieldReturn())
            {
                Pooled.Clear(args);
                Pooled.Add(args, SyntaxFactoryUtils.Argument(SyntaxFactoryUtils.LiteralExpression(enter)));
                Pooled.Add(args, SyntaxFactoryUtils.Argument(SyntaxFactoryUtils.LiteralExpression(elementId)));
                Pooled.Add(args, SyntaxFactoryUtils.Argument(fragmentName is null ? SyntaxFactoryUtils.NullLiteralExpression() : SyntaxFactoryUtils.LiteralExpression(fragmentName)));
                Pooled.Add(args, SyntaxFactoryUtils.Argument(this.This.NodeContext ?? SyntaxFactoryUtils.NullLiteralExpression()));

                foreach (var value in source)
                {
                    Pooled.Add(args, SyntaxFactoryUtils.Argument(SyntaxFactoryUtils.LiteralExpression(value.id)));

                    var valueExpression = value.value;

                    // Trace as string for spans and non-reference and non-number types
                    if (value.type is IConcreteTypeSymbol ct && ct.IsRefLikeType)
                    {
                        // The temp local is declared before the Trace call and takes the value's
                        // place in the argument list. Spans go through ToArray, types with a
                        // ToString operation through their ToString, and others through
                        // typeof(T).ToString().
                        var temp = GenerateLocalName("tmp");
                        valueExpression = IdentifierName(temp);
                        var initializer = ct.MetadataName == "Span" ||
                            ct.MetadataName == "ReadOnlySpan" ?
                                SyntaxFactoryUtils.InvocationExpression(SyntaxFactoryUtils.MemberAccessExpression(value.value, "ToArray")) :
                                ct.OperationDefinitions.Any(o => o.MetadataName == "ToString") ?
                                    SyntaxFactoryUtils.InvocationExpression(SyntaxFactoryUtils.MemberAccessExpression(value.value, "ToString")) :
                                    SyntaxFactoryUtils.InvocationExpression(SyntaxFactoryUtils.MemberAccessExpression(SyntaxFactoryUtils.TypeOfExpression(GetTypeExpression(ct)), "ToString"));
                        SyntaxFactoryUtils.AppendLocalDeclarationStatement(stmts, temp, initializer);
                    }

                    // Every traced value is passed with the ref modifier.
                    Pooled.Add(args, SyntaxFactoryUtils.Argument(Microsoft.CodeAnalysis.RefKind.Ref, valueExpression));
                }

                var getTracerMember = nameGenerator.GetMemberAccessExpression(tracerLocal, nameof(PatchTracer.Trace));
                SyntaxFactoryUtils.AppendExpressionStatement(stmts, SyntaxFactoryUtils.InvocationExpression(getTracerMember, args.Value));
            }
        }
    }
}
