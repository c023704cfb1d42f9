/*
 * Generates the C# source text for a patch inlay region as a sealed class. The class derives from
 * a tracked or patched object base plus the delegate type's direct supertypes. It holds static
 * input and output descriptions per control point and crossing link, one method per operation of
 * the first supertype, a constructor that runs a "Create" subpatch and initializes slots, and a
 * Dispose that runs a "Dispose" subpatch and then disposes managed slots. The local functions
 * share one PatchState, the witness and the this-expressions. Every body clears the state's
 * assignments before it is compiled, and inlays collected in the state are generated recursively
 * once the class block closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using VL.Core;
using VL.Lang.Symbols;
using VL.AppServices.Hotswap;
using VL.AppServices;

namespace VL.Lang.Platforms.Roslyn
{
    /// <summary>
    /// Holds the per-type settings used while emitting one inlay class; all per-inlay data lives in
    /// locals of Generate, so each call builds its own PatchState.
    /// </summary>
    class PatchInlayCodeGenerator
    {
        private readonly ThreadNameSyntaxGenerator nameGenerator;
        private readonly DocSymbols documentSymbol;
        private readonly IConcreteTypeSymbol type;
        private readonly VLObjectFlavour vlObjectFlavour;
        private readonly bool tracingEnabled;
        public PatchInlayCodeGenerator(ThreadNameSyntaxGenerator nameGenerator, DocSymbols documentSymbol, IConcreteTypeSymbol type, VLObjectFlavour vlObjectFlavour, bool tracingEnabled)
        {
            this.nameGenerator = nameGenerator;
            this.documentSymbol = documentSymbol;
            this.type = type;
            this.vlObjectFlavour = vlObjectFlavour;
            this.tracingEnabled = tracingEnabled;
        }

        /// <summary>
        /// Writes the whole class for one inlay into the builder, using the region's first patch as
        /// the main patch and that patch's delegate type for names, supertypes and operations.
        /// </summary>
        public void Generate(IndentingStringBuilder builder, PatchInlay patchInlay)
        {
            var region = patchInlay.Node;
            var mainPatch = region.Patches[0];
            var dgt = mainPatch.DelegateType;

            // A static owner type has no instance, so both stay null; the null thisType suppresses
            // the self field, the self constructor parameter and its assignment below.
            string thisExpr = type.IsStatic ? null : "self";
            string thisType = type.IsStatic ? null : nameGenerator.GetQualifiedTypeExpression(type, TargetTypeKind.AbstractClass, false, "AdC");
            string nodeContextExpr = "__GetContext__()";

            // A witness exists only when the delegate type has node parameters; it makes the class
            // generic over "AdC" and adds a constraint clause after the base list.
            WitnessParameter witness = dgt.NodeParameters.Any() ? new WitnessParameter("AdC") : null;

            // Type expression for CompilationHelper, reused by the hotswap forwarding, input
            // retrieval and output acknowledgement code below.
            var helper = nameGenerator.GetTypeExpression(typeof(VL.AppServices.CompilationHelper));

            // Fresh state per inlay; it collects slots, assignments and nested inlays while the
            // bodies are compiled, and is read again for field declarations and nested generation.
            var state = PatchState.New(nameGenerator, dgt);

            if (VLObjectFlavourHelpers.HasTypeTracking(vlObjectFlavour))
                nameGenerator.AppendElementAttribute(builder, documentSymbol.UniqueId.ElementId, region.UniqueId.ElementId);

            // For example, a metadata name "Foo" gives "Foo" without a witness and "Foo<AdC>" with
            // one; this name is also the generic argument of the base object type.
            var className = witness == null ? dgt.MetadataName : $"{dgt.MetadataName}<{witness.Name}>";
            builder.AppendContent($"sealed class {className}");
            builder.AppendContent(" : ", false);

            // Type tracking switches the first base type from PatchedObject<T> to
            // TrackedVLObject<T>; both are closed over the inlay class itself.
            if (VLObjectFlavourHelpers.HasTypeTracking(vlObjectFlavour))
            {
                var trackedVLTypeName = nameGenerator.GetQualifiedName(nameGenerator.SymbolSourceProvider.GetTypeSymbol(typeof(TrackedVLObject<>)));
                builder.AppendContent($"{trackedVLTypeName}.TrackedVLObject<{className}>, ");
            }
            else
            {
                var vlObjectTypeName = nameGenerator.GetQualifiedName(nameGenerator.SymbolSourceProvider.GetTypeSymbol(typeof(PatchedObject<>)));
                builder.AppendContent($"{vlObjectTypeName}.PatchedObject<{className}>, ");
            }

            // The remaining bases are the delegate type's direct supertypes, joined by commas
            // after the object base written above.
            builder.AppendContent($"{string.Join(", ", dgt.DirectSuperTypes.Select(nameGenerator.GetTypeExpression))}");
            builder.AppendNewLine();

            if (witness != null)
            {
                nameGenerator.AppendAdaptiveInterfaceConstraint(builder, witness.Name, dgt.NodeParameters);
                builder.AppendNewLine();
            }

            using (SyntaxFactoryUtils.BeginCodeBlock(builder))
            {
                // Add constant field for each control point - used to manage registrations of controlpoints
                var inputDescriptionType = nameGenerator.GetTypeExpression(typeof(VL.Core.PublicAPI.InputDescription));
                // One static InputDescription per input control point, named cp_ followed by the
                // element id; GeneratePatchStatementsImmediately passes it by in-reference to
                // RetrieveInput.
                foreach (var item in region.InputControlPoints)
                {
                    var idExpr = item.UniqueId.ElementId;
                    var typeExpr = nameGenerator.GetTypeExpression(item.OuterType);
                    var itemExpr = nameGenerator.GetTypeExpression(item.InnerType);

                    // An accumulator input names its paired output as its counterpart, using that
                    // output's element id. Every other input gets null.
                    var counterPartExpr = item.IsAccumulator && item.CounterPart != null
                        ? SyntaxFactoryUtils.LiteralExpression(item.CounterPart.UniqueId.ElementId)
                        : SyntaxFactoryUtils.NullLiteralExpression();

                    builder.AppendContent($"public static readonly {inputDescriptionType} cp_{idExpr} = new("
                        + $"{SyntaxFactoryUtils.LiteralExpression(idExpr)}, "
                        + $"typeof({typeExpr}), "
                        + $"typeof({itemExpr}), "
                        + $"{SyntaxFactoryUtils.LiteralExpression(item.Name)}, "
                        + $"false, "
                        + $"{SyntaxFactoryUtils.LiteralExpression(item.IsSplicer)}, "
                        + $"{counterPartExpr})"
                        + SyntaxFactoryUtils.SemicolonWithLineFeed);
                }

                // Each crossing ingoing link gets its own description named l_ plus the link's
                // element id, typed from the sink's source and sink types and flagged with IsLink:
                // true.
                foreach (var item in region.GetIngoingLinks(crossingLinksOnly: true))
                {
                    var idExpr = item.UniqueId.ElementId;
                    var typeExpr = nameGenerator.GetTypeExpression(item.DataSink.SourceType);
                    var itemExpr = nameGenerator.GetTypeExpression(item.DataSink.SinkType);

                    builder.AppendContent($"public static readonly {inputDescriptionType} l_{idExpr} = new("
                        + $"{SyntaxFactoryUtils.LiteralExpression(idExpr)}, "
                        + $"typeof({typeExpr}), "
                        + $"typeof({itemExpr}), "
                        + $"IsLink: true)"
                        + SyntaxFactoryUtils.SemicolonWithLineFeed);
                }

                var outputDescriptionType = nameGenerator.GetTypeExpression(typeof(VL.Core.PublicAPI.OutputDescription));
                // Output control points get OutputDescription fields with the same cp_ prefix;
                // AcknowledgeOutput uses them after a patch body has run.
                foreach (var item in region.OutputControlPoints)
                {
                    var idExpr = item.UniqueId.ElementId;
                    var typeExpr = nameGenerator.GetTypeExpression(item.OuterType);
                    var itemExpr = nameGenerator.GetTypeExpression(item.InnerType);

                    var counterPartExpr = item.IsAccumulator && item.CounterPart != null
                        ? SyntaxFactoryUtils.LiteralExpression(item.CounterPart.UniqueId.ElementId)
                        : SyntaxFactoryUtils.NullLiteralExpression();

                    builder.AppendContent($"public static readonly {outputDescriptionType} cp_{idExpr} = new("
                        + $"{SyntaxFactoryUtils.LiteralExpression(idExpr)}, "
                        + $"typeof({typeExpr}), "
                        + $"typeof({itemExpr}), "
                        + $"{SyntaxFactoryUtils.LiteralExpression(item.Name)}, "
                        + $"{SyntaxFactoryUtils.LiteralExpression(item.IsSplicer)}, "
                        + $"{counterPartExpr})"
                        + SyntaxFactoryUtils.SemicolonWithLineFeed);
                }

                // Find patch inlay interface implementation
                var patchInlayInterface = dgt.DirectSuperTypes[0];
                // Each operation of the first supertype becomes a public method; these bodies are
                // emitted before the constructor and may add slots and nested inlays to the state.
                foreach (var op in patchInlayInterface.OperationDefinitions)
                {
                    GenerateOperation(patchInlayInterface, op);
                }

                if (thisType != null)
                    builder.AppendContent($"private readonly {thisType} self{SyntaxFactoryUtils.SemicolonWithLineFeed}");
                // The region's state object is stored so every generated body can pass it to
                // RetrieveInput and AcknowledgeOutput.
                builder.AppendContent($"private readonly {nameGenerator.GetTypeExpression(region.GetStateType())} region{SyntaxFactoryUtils.SemicolonWithLineFeed}");

                builder.AppendContent($"public {dgt.MetadataName}(");
                if (thisType != null)
                    builder.AppendContent($"{thisType} self, ");
                builder.AppendContent($"{nameGenerator.GetTypeExpression(region.GetStateType())} region)");
                builder.AppendNewLine();
                using (SyntaxFactoryUtils.BeginCodeBlock(builder))
                {
                    // Assignments left over from the operation bodies are cleared, so the later
                    // check on state.Assignments sees only what this constructor has written.
                    state.ClearAssignments();

                    if (thisType != null)
                        SyntaxFactoryUtils.AppendAssignmentStatement(builder, "this.self", thisExpr);
                    SyntaxFactoryUtils.AppendAssignmentStatement(builder, "this.region", "region");

                    // Starts with no bindings; WriteFieldsImmediately makes the compiler emit
                    // field writes directly into the constructor body.
                    var compiler = new PatchCompiler(nameGenerator, builder, state, new Dictionary<INamedSymbol, string>(), witness, createChildContexts: true, (thisType, thisExpr), nodeContextExpr: nodeContextExpr)
                    {
                        WriteFieldsImmediately = true
                    };

                    // smart constructors of manually implemented slots
                    foreach (var slot in state.InstanceSlots)
                    {
                        // Slots that user code initializes are left alone in both passes here
                        // only; the second pass below does not test this flag.
                        if (slot.IsInitializedByUserCode)
                            continue;
                        // explicitly init early
                        if (!(slot.IsManaged && !slot.InitEarly))
                        {
                            // A null initializer result skips the slot here; the second pass then
                            // supplies a default if it is still unassigned.
                            if (slot.Initializer?.Invoke() is { } exp)
                            {
                                compiler.WriteSlot(slot, exp);
                            }
                        }
                    }

                    // Initialize slots of separate create patch
                    var initializeSubpatch = mainPatch.Patches
                        .FirstOrDefault(p => p.Name == "Create");

                    // The Create subpatch, when present, runs after the early slots and before the
                    // fallback pass, so its assignments take priority over defaults.
                    if (initializeSubpatch != null)
                        GeneratePatchStatementsImmediately(compiler, initializeSubpatch);

                    // Fallback pass: every slot still missing from state.Assignments gets its
                    // initializer or a default expression, with the one managed-object exception
                    // below.
                    foreach (Slot slot in state.InstanceSlots)
                    {
                        if (!state.Assignments.ContainsKey(slot))
                        {
                            string exp = slot.Initializer?.Invoke();
                            if (exp is null)
                            {
                                // A managed slot of object type without an initializer stays
                                // unassigned rather than receiving a default expression, so no
                                // resource is created that the inlay does not need.
                                if (slot.IsManaged && slot.Type.IsObject())
                                    continue;
                                else
                                    exp = nameGenerator.GetDefaultExpression(slot.Type, witness, builder).Expression;

                            }
                            compiler.WriteSlot(slot, exp);
                        }
                    }
                }

                // Field declarations are written only after all bodies and the constructor are
                // compiled, because compiling them is what fills state.Slots.
                foreach (var kv in state.Slots)
                {
                    kv.Value.AppendAsFieldDeclaration(builder);
                }

                // Dispose must manually implemented in any case...
                builder.AppendContent($"public void Dispose()", false);
                builder.AppendNewLine();
                using (SyntaxFactoryUtils.BeginCodeBlock(builder))
                {
                    // Cleared again so the Dispose compilation starts without the constructor's
                    // assignments.
                    state.ClearAssignments();

                    // if the patch has a 
                    // Dispose
                    // operation, call it
                    var disposeSubpatch = mainPatch.Patches
                        .FirstOrDefault(p => p.Name == "Dispose");

                    if (disposeSubpatch != null)
                    {
                        // A separate compiler with empty bindings, in the same way as the
                        // constructor's, drives the Dispose subpatch.
                        var compiler = new PatchCompiler(nameGenerator, builder, state, new Dictionary<INamedSymbol, string>(), witness, createChildContexts: true, (thisType, thisExpr), nodeContextExpr: nodeContextExpr)
                        {
                            WriteFieldsImmediately = true
                        };
                        GeneratePatchStatementsImmediately(compiler, disposeSubpatch);
                    }

                    // implicit fallback to dispose slots
                    state.DisposeManagedSlots(builder);
                }
            }

            // generate nested
            foreach (var pip in state.PatchInlays)
            {
                Generate(builder, pip);
            }

            // Emits one public method for an operation; the body comes from the main patch's
            // subpatch with the same name, or is null when there is none.
            void GenerateOperation(IConcreteTypeSymbol patchInlayInterface, IOperationDefinitionSymbol op)
            {
                var patch = mainPatch.Patches.FirstOrDefault(p => p.Name == op.Name);

                // Only a pin with the return modifier becomes the C# return type; other outputs
                // appear as parameters from GetParameterPins.
                var returnPin = op.Outputs.FirstOrDefault(p => p.Modifier == ParameterModifier.@return);
                builder.AppendContent($"public {(returnPin != null ? nameGenerator.GetTypeExpression(returnPin.Type) : "void")} {op.MetadataName}");
                using (var args = SyntaxFactoryUtils.BeginArguments(builder))
                {
                    foreach (var pin in op.GetParameterPins())
                    {
                        args.Append(nameGenerator.GetParameterExpression(pin));
                    }
                }
                builder.AppendNewLine();

                using (SyntaxFactoryUtils.BeginCodeBlock(builder))
                {
                    // If this is a hotswap dll - reroute this call such that the latest version of the implementation is used
                    if (VLObjectFlavourHelpers.HasTypeTracking(vlObjectFlavour))
                    {
                        builder.AppendContent($"var latest = {helper}.{nameof(CompilationHelper.TryDisguise)}<{nameGenerator.GetTypeExpression(patchInlayInterface)}>(this){SyntaxFactoryUtils.SemicolonWithLineFeed}");
                        builder.AppendContent("if (latest != this)", false);
                        builder.AppendNewLine();
                        using (SyntaxFactoryUtils.BeginCodeBlock(builder))
                        {
                            if (returnPin != null)
                                builder.AppendContent("return ", false);

                            builder.AppendContent($"latest.{op.MetadataName}");
                            using (var args = SyntaxFactoryUtils.BeginArguments(builder))
                            {
                                foreach (var pin in op.GetParameterPins())
                                {
                                    args.Append($"{SyntaxFactoryUtils.GetModifier(pin.Modifier)}{pin.MetadataName}");
                                }
                            }
                            SyntaxFactoryUtils.AppendSemicolonAndNewLine(builder);

                            if (returnPin == null)
                                builder.AppendContent($"return{SyntaxFactoryUtils.SemicolonWithLineFeed}");
                        }
                        builder.AppendNewLine();
                    }

                    // Tracing wraps the body only when enabled and the top-level patch id is
                    // positive; an id of 0 or less falls through to the plain body in the else
                    // branch.
                    var topLevelPatchId = TargetCompilation.GetTopLevelPatchId(type, null);
                    if (tracingEnabled && topLevelPatchId > 0)
                    {
                        var tracingService = nameGenerator.GetTypeExpression(typeof(PatchTracer));
                        var localVarName = "tracer";
                        // When a tracer is found at run time the call is routed to the local
                        // __TRACE function and returns; otherwise execution continues into the
                        // untraced body emitted next.
                        builder.AppendContent($"if ({tracingService}.{nameof(PatchTracer.TryGet)}({SyntaxFactoryUtils.LiteralExpression(topLevelPatchId)}, out var {localVarName}))");
                        builder.AppendNewLine();
                        using (SyntaxFactoryUtils.BeginCodeBlock(builder))
                        {
                            if (returnPin != null)
                                builder.AppendContent("return ", false);
                            builder.AppendContent($"__TRACE", false);
                            using (var args = SyntaxFactoryUtils.BeginArguments(builder))
                            {
                                args.Append(localVarName);
                                foreach (var pin in op.GetParameterPins())
                                {
                                    args.Append($"{SyntaxFactoryUtils.GetModifier(pin.Modifier)}{pin.MetadataName}");
                                }
                            }
                            SyntaxFactoryUtils.AppendSemicolonAndNewLine(builder);
                            if (returnPin == null)
                                builder.AppendContent($"return{SyntaxFactoryUtils.SemicolonWithLineFeed}");
                        }

                        GenerateOperationBody(op, patch);
                        builder.AppendNewLine();
                        builder.AppendNewLine();

                        // Declares __TRACE as a local function inside the operation method, taking
                        // the tracer first and then the operation's own parameters, with a body
                        // compiled against the tracer local.
                        if (returnPin != null)
                            builder.AppendContent($"{nameGenerator.GetTypeExpression(returnPin.Type)} ");
                        else
                            builder.AppendContent("void ", false);

                        builder.AppendContent($"__TRACE", false);
                        using (var args = SyntaxFactoryUtils.BeginArguments(builder))
                        {
                            args.Append($"{tracingService} {localVarName}");
                            foreach (var pin in op.GetParameterPins())
                            {
                                args.Append(nameGenerator.GetParameterExpression(pin));
                            }
                        }
                        builder.AppendNewLine();
                        using (SyntaxFactoryUtils.BeginCodeBlock(builder))
                        {
                            GenerateOperationBody(op, patch, tracerLocal: localVarName);
                        }
                    }
                    else
                    {
                        GenerateOperationBody(op, patch);
                    }
                }
            }

            // Compiles one operation body: inputs are bound to the patch's inputs by name, the
            // patch statements are generated, and outputs are then assigned or returned.
            void GenerateOperationBody(IOperationDefinitionSymbol op, IPatchSymbol patch, string tracerLocal = null)
            {
                // Each body starts from cleared assignments, so slot writes in one body do not
                // count for the next.
                state.ClearAssignments();

                var initialBindings = new Dictionary<INamedSymbol, string>();

                // Only operation inputs whose name matches a patch input are bound; unmatched
                // inputs remain unused in the generated body.
                foreach (var pin in op.Inputs)
                {
                    var patchPin = patch?.Inputs.FirstOrDefault(p => p.Name == pin.Name);
                    if (patchPin != null)
                        initialBindings.Add(patchPin, pin.MetadataName);
                }

                // The same dictionary is handed to the compiler and then read back for outputs,
                // and tracerLocal is passed through so the traced copy refers to the tracer
                // variable.
                var compiler = new PatchCompiler(nameGenerator, builder, state, initialBindings, witness, createChildContexts: true, (thisType, thisExpr), tracerLocal, nodeContextExpr: nodeContextExpr)
                {
                    WriteFieldsImmediately = true
                };
                if (patch != null)
                    GeneratePatchStatementsImmediately(compiler, patch);

                string returnExp = null;
                foreach (var pin in op.Outputs)
                {
                    if (pin.Modifier != ParameterModifier.@this)
                    {
                        var patchPin = patch?.Outputs.FirstOrDefault(p => p.Name == pin.Name);
                        // An output whose patch pin has no bound expression falls back to a
                        // default value.
                        if (patchPin == null || !initialBindings.TryGetValue(patchPin, out var exp))
                        {
                            // For example, a state output with nothing bound yields this, so the
                            // instance itself is returned or assigned; any other unbound output
                            // gets its type's default expression.
                            exp = pin.IsState ? SyntaxFactoryUtils.ThisExpression() : nameGenerator.GetDefaultExpression(pin.Type, witness, builder).Expression;
                        }

                        // The return value is held back and emitted after all other outputs, so
                        // the out-parameter assignments come before the return statement.
                        if (pin.Modifier == ParameterModifier.@return)
                        {
                            returnExp = exp;
                        }
                        else
                        {
                            SyntaxFactoryUtils.AppendAssignmentStatement(builder, pin.MetadataName, exp);
                        }
                    }
                }

                if (returnExp != null)
                {
                    SyntaxFactoryUtils.AppendReturnStatement(builder, returnExp);
                }
            }

            // Wraps one patch compilation with the region glue: inputs are retrieved into locals
            // before the statements, and outputs are acknowledged after them.
            void GeneratePatchStatementsImmediately(PatchCompiler patchCompiler, IPatchSymbol patch)
            {
                var patchBindings = patchCompiler.BoundExpressions;

                // Input control points not flooded into this patch are skipped, so each body
                // retrieves only the inputs it uses.
                foreach (var port in region.InputControlPoints)
                {
                    if (!patch.FloodedSymbols.Contains(port))
                        continue;

                    var parameterName = patchCompiler.GenerateLocalName(port);
                    // RetrieveInput writes into a fresh local whose name is then bound to the
                    // port, so the compiled statements read that local.
                    builder.AppendContent($"{helper}.{nameof(CompilationHelper.RetrieveInput)}(region, in cp_{port.UniqueId.ElementId}, this, out {nameGenerator.GetTypeExpression(port.InnerType)} {parameterName});");
                    builder.AppendNewLine();
                    patchBindings.Add(port, parameterName);
                }

                // Crossing links are retrieved with no flooded check, into locals bound to each
                // link's data sink.
                foreach (var port in region.GetIngoingLinks(crossingLinksOnly: true))
                {
                    var parameterName = patchCompiler.GenerateLocalName(port.DataSink);
                    builder.AppendContent($"{helper}.{nameof(CompilationHelper.RetrieveInput)}(region, in l_{port.UniqueId.ElementId}, this, out {nameGenerator.GetTypeExpression(port.DataSink.SinkType)} {parameterName});");
                    builder.AppendNewLine();
                    patchBindings.Add(port.DataSink, parameterName);
                }

                patchCompiler.GeneratePatchStatements(patch, annotate: true); // With missing separators we might have no statements emitted

                // Only flooded output control points are acknowledged; the same flood test as for
                // inputs applies.
                foreach (var port in region.OutputControlPoints)
                {
                    if (!patch.FloodedSymbols.Contains(port))
                        continue;

                    // When the patch produced no expression for the port, its inner type's default
                    // is acknowledged instead, so every flooded output receives a value.
                    var expression = patchCompiler.GetExpression(port) ?? patchCompiler.GetDefaultExpression(port.InnerType);
                    builder.AppendContent($"{helper}.{nameof(CompilationHelper.AcknowledgeOutput)}(region, in cp_{port.UniqueId.ElementId}, this, {expression});");
                    builder.AppendNewLine();
                }
            }
        }
    }
}
