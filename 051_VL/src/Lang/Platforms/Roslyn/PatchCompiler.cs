/*
 * Turns the symbol graph of a patch into C# statement text for the Roslyn platform.
 * GeneratePatchStatements walks the patch's symbols in execution order. For each node,
 * GenerateNodeApplicationStatements binds inputs and passes through a chain of handlers for
 * regions, pin groups, apply pins and accumulator pins, ending in
 * GenerateNodeApplicationStatements_Core, which picks the emitter for the member kind. Two maps
 * carry values between nodes: Locals records declared C# locals per symbol, and BoundExpressions
 * records the expression text currently holding each symbol's value; links copy a source's
 * expression to its sink. CurrentPatch, CurrentState and stmts are swapped and restored around
 * nested patches, lambdas and recordings, and values that persist live in slots of the PatchState.
 */
extern alias Ix;
using static Ix::System.Linq.EnumerableEx;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using VL.AppServices;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Utils;
using VL.Lang.Symbols;
using VL.Lang.Symbols.Mutable;
using PatchSymbol = VL.Lang.Symbols.PatchSymbol;
using VL.AppServices.CompilerServices.CustomRegion;
using VL.Model;

namespace VL.Lang.Platforms.Roslyn
{
    internal partial class PatchCompiler
    {
        readonly ThreadNameSyntaxGenerator nameGenerator;
        readonly WitnessParameter witness;
        private readonly bool createSubContexts;
        /// <summary>
        /// Builder receiving generated text; Record swaps it for a rented builder while an action
        /// runs.
        /// </summary>
        private IndentingStringBuilder stmts;
        /// <summary>
        /// Name of the tracer local in generated code; null turns off all emission of tracing
        /// calls.
        /// </summary>
        private string tracerLocal;
        /// <summary>
        /// Expression for the app host that lambdas make current. It is set once by
        /// CaptureCurrentAppHost and reset to its previous value when a patch ends.
        /// </summary>
        private string capturedAppHost;
        /// <summary>
        /// Created lazily by NodeContext; once set, AppendNeededLocalVariables declares it.
        /// </summary>
        private string nodeContextLocal;

        public Dictionary<INamedSymbol, Local> Locals { get; }
        public Dictionary<INamedSymbol, Local> CustomRegionLocals { get; }
        /// <summary>
        /// Expression text currently carrying a symbol's value. Symbols absent here fall back to
        /// defaults or slot reads.
        /// </summary>
        public Dictionary<INamedSymbol, string> BoundExpressions { get; }

        /// <summary>
        /// Counter appended to every generated name, so each name is unique within this compiler.
        /// </summary>
        private int localId;

        public PreCompilation Compilation => nameGenerator.Root.Project.Compilation;
        public DocSymbols Document => nameGenerator.Document;
        public bool IsTracingEnabled => tracerLocal != null;
        public bool CollectValuesOnStack => nameGenerator.Root.Options.CollectValuesOnStack;

        /// <summary>
        /// Region node whose patch is being compiled; null at top level. Plugin compilation and
        /// patch tracing read it.
        /// </summary>
        INodeSymbol CurrentRegion;

        /// <summary>
        /// When set, WriteSlot also emits the field assignment at once.
        /// </summary>
        public bool WriteFieldsImmediately { get; set; }

        public PatchState CurrentState { get; private set; }
        public IPatchSymbol CurrentPatch { get; private set; }
        internal IOperationDefinitionSymbol Operation;

        /// <summary>
        /// State and node context expressions of the instance being compiled; NodeContext is null
        /// in a static context.
        /// </summary>
        public (string State, string NodeContext) This { get; }

        /// <summary>
        /// The first access generates a name such as nc_5 and makes NeedsNodeContext true.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public string NodeContext => nodeContextLocal ?? (nodeContextLocal = GenerateLocalName("nc"));
        public bool NeedsNodeContext => nodeContextLocal != null;

        public ThreadNameSyntaxGenerator NameGenerator => nameGenerator;
        public IPlatformTypes PlatformTypes => nameGenerator.Document.PlatformTypes;
        public IndentingStringBuilder Builder => stmts;

        ListPool<Microsoft.CodeAnalysis.SyntaxNode> syntaxPool => ListPool<Microsoft.CodeAnalysis.SyntaxNode>.Default;

        public void WriteSlot(Slot slot, string value)
        {
            WriteSlot(stmts, slot, value);
        }

        /// <summary>
        /// Records the value in the current state and, with immediate writes, also emits "field =
        /// value;". A write while the Create patch is compiled marks the slot as initialized by
        /// user code.
        /// </summary>
        public void WriteSlot(IndentingStringBuilder statements, Slot slot, string value)
        {
            CurrentState.WriteSlot(slot, value);

            if (!slot.IsInitializedByUserCode)
            {
                if (CurrentPatch?.Name == "Create")
                {
                    slot.IsInitializedByUserCode = true;
                }
            }

            if (WriteFieldsImmediately)
            {
                SyntaxFactoryUtils.AppendAssignmentStatement(statements, CurrentState.GetSlotAccessor(slot, true), value);
            }
        }

        public string ReadSlot(Slot slot)
        {
            return CurrentState.ReadSlot(slot);
        }

        public void GeneratePatchStatements(IPatchSymbol patch, bool annotate)
        {
            GeneratePatchStatements(patch, CurrentRegion, CurrentState, annotate);
        }

        /// <summary>
        /// Declares the node context local only if something asked for it during compilation. It is
        /// built from the operation and self local when given, otherwise from the root context.
        /// </summary>
        public void AppendNeededLocalVariables(IndentingStringBuilder statements, IOperationDefinitionSymbol operation = null, string selfLocal = null)
        {
            if (nodeContextLocal != null)
            {
                statements.AppendContent($"var {nodeContextLocal} = ");
                if (operation != null)
                    nameGenerator.AppendNodeContext(statements, operation, selfLocal);
                else
                    statements.AppendContent(nameGenerator.GetRootNodeContext());
                SyntaxFactoryUtils.AppendSemicolonAndNewLine(statements);
            }
        }

        /// <summary>
        /// Saves CurrentPatch, CurrentState and capturedAppHost, sets the new patch and state, and
        /// restores all three at the end. Nested patches thus see their own state, and a host
        /// captured inside a patch is not reused outside it.
        /// </summary>
        public void GeneratePatchStatements(IPatchSymbol patch, INodeSymbol currentRegion, PatchState state, bool annotate)
        {
            var prevPatch = CurrentPatch;
            var prevState = CurrentState;
            var prevHost = capturedAppHost;

            CurrentPatch = patch;
            CurrentState = state;

            // Enter and leave traces bracket the patch body.
            if (tracerLocal != null)
                TracePatch(patch, currentRegion, enter: true);

            foreach (var symbol in patch.Graph.SymbolsInExecutionOrder)
            {
                if (symbol is INodeSymbol nodeSymbol)
                {
                    if (nodeSymbol.NodeDefinition.IsUnused)
                        continue;
                    if (annotate)
                        SyntaxFactoryUtils.AppendAnnotation(stmts, nodeSymbol);
                    // For a plain node, the node itself is passed as its region.
                    GenerateNodeApplicationStatements(patch, nodeSymbol, nodeSymbol, state);
                }

                if (symbol is IFragmentSymbol fragmentReference)
                {
                    // Only fragments that cannot be skipped in target code are emitted.
                    if (!fragmentReference.CanBeSkippedInTargetCode(NameGenerator.IsUserCode))
                    {
                        if (annotate)
                            SyntaxFactoryUtils.AppendAnnotation(stmts, fragmentReference.Process);
                        GenerateFragmentApplicationStatements(patch, fragmentReference, state);
                    }
                }
                else if (symbol is IPinSymbol pin)
                {
                    // Asynchronous outputs of process nodes are not produced by a call; they are
                    // read from the process's slot into a new local.
                    if (pin.IsOutput && !pin.IsSynchronous && !BoundExpressions.ContainsKey(pin))
                    {
                        if (pin.Parent is INodeSymbol node && node.IsProcess())
                        {
                            var slot = state.GetOrCreateSlotForProcess(node);
                            var value = ReadSlot(slot);
                            var local = GenerateLocal(pin);
                            stmts.AppendContent($"var {local} = {value}{SyntaxFactoryUtils.SemicolonWithLineFeed}");
                            if (tracerLocal != null)
                                TracePin(node, pin, local.Identifier);
                        }
                    }
                }
                else if (symbol is IBorderControlPointSymbol cp)
                {
                    if (cp.Parent is INodeSymbol cpNode)
                    {
                        if (cpNode.NodeDefinition.MemberType == MemberType.Plugin)
                        {
                            // Plugin control points are generated here only when asynchronous,
                            // used, inside this patch or its parent, and not yet bound.
                            if (!cp.IsSynchronous && !cp.IsUnused && PatchAndDataflowHelpers.IsAncestorOf(patch.Parent as IPatchSymbol ?? patch, cp))
                            {
                                if (!BoundExpressions.ContainsKey(cp))
                                    GetPluginStatements(patch, cpNode, cp);
                            }
                        }
                        else
                        {
                            if (cpNode is PatchedNodeSymbol pns)
                            {
                                // We only write to BCPs in regions
                                if (pns.AppliedLiftings.Any(l => l is CustomRegionLifting) && !cp.IsUnused)
                                {
                                    // Custom regions
                                    if (PatchAndDataflowHelpers.IsAncestorOf(patch.Parent as IPatchSymbol ?? patch, cp))
                                    {
                                        // Position among the used output control points, which
                                        // matches the index AddOutput declared, so
                                        // OutputValues[index] holds this control point's value.
                                        var index = pns.OutputControlPoints.Where(c => !c.IsUnused).ToList().IndexOf(cp);
                                        if (index >= 0)
                                        {
                                            var innerCpLocal = EnsureCustomRegionLocalDeclaration(pns, state);
                                            ReadCustomRegionOutputBCP(innerCpLocal, index, cp);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else if (symbol is IPadSymbol pad)
                {
                    // A pad gets a typed local once, from its bound expression or, when nothing is
                    // bound, from its slot.
                    if (!Locals.TryGetValue(pad, out var local))
                    {
                        if (!BoundExpressions.TryGetValue(pad, out var v))
                        {
                            var slot = CurrentState.GetOrCreateSlot(pad.Slot, witness);
                            v = CurrentState.ReadSlot(slot);
                        }

                        local = GenerateLocal(pad);
                        stmts.AppendContent($"{GetTypeExpression(pad.Type)} {local} = {v}{SyntaxFactoryUtils.SemicolonWithLineFeed}");
                    }

                    if (tracerLocal != null && pad.TracingId > 0)
                    {
                        TracePad(pad, local.Identifier);
                    }
                }
                else if (symbol is ILinkSymbol link)
                {
                    // Feedback links and unused links are not propagated here.
                    if (!link.IsFeedback && !link.IsUnused)
                    {
                        var dataSource = link.DataSource;
                        var dataSink = link.DataSink;
                        if (BoundExpressions.TryGetValue(dataSource, out var v))
                        {
                            // When source and sink types differ, the expression is run through a
                            // conversion first.
                            if (!dataSource.SourceType.Equals(dataSink.SinkType))
                            {
                                v = nameGenerator.Convert(dataSource.SourceType, dataSink.SinkType, v, dataSink, state);
                            }

                            // A bottom control point that is not yet bound simply takes the source
                            // expression, and no local is declared.
                            if (dataSink is IControlPointSymbol icp && icp.Alignment == Alignment.Bottom && !BoundExpressions.ContainsKey(dataSink))
                            {
                                BoundExpressions.Add(dataSink, v);
                            }
                            else
                            {
                                // Pads could write to their slot
                                if (dataSink is IPadSymbol sinkPad)
                                {
                                    // A pad writes its slot only when its sink patch is this patch
                                    // or its parent.
                                    if (sinkPad.SinkPatch == patch || sinkPad.SinkPatch == patch.Parent)
                                    {
                                        var slot = CurrentState.GetOrCreateSlot(sinkPad.Slot, witness);
                                        WriteSlot(slot, v);
                                    }
                                }

                                // An unbound sink is bound in one of three ways: assigned through
                                // its existing local, aliased to the source's local when the
                                // expression is exactly that local, or declared as a new typed
                                // local.
                                if (!BoundExpressions.TryGetValue(dataSink, out _))
                                {
                                    if (Locals.TryGetValue(dataSink, out var local))
                                    {
                                        BoundExpressions.Add(dataSink, local.Identifier);
                                        SyntaxFactoryUtils.AppendAssignmentStatement(stmts, local.Identifier, v);
                                    }
                                    else if (Locals.TryGetValue(dataSource, out var dataSourceLocal) && v == dataSourceLocal.Identifier)
                                    {
                                        BoundExpressions.Add(dataSink, dataSourceLocal.Identifier);
                                    }
                                    else
                                    {
                                        local = GenerateLocal(dataSink);
                                        stmts.AppendContent($"{GetTypeExpression(dataSink.SinkType)} {local} = {v}{SyntaxFactoryUtils.SemicolonWithLineFeed}");
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (tracerLocal != null)
                TracePatch(patch, currentRegion, enter: false);

            CurrentPatch = prevPatch;
            CurrentState = prevState;
            capturedAppHost = prevHost;
        }

        public string GetTypeExpression(ITypeSymbol type) => nameGenerator.GetTypeExpression(type);

        public string GetTypeExpression(Type type) => nameGenerator.GetTypeExpression(type);

        public string GetDefaultExpression(ITypeSymbol t) => GetDefaultExpression(t, witness);

        public string GetDefaultExpression(ITypeSymbol t, WitnessParameter witness, bool omitType = false)
        {
            return nameGenerator.GetDefaultExpression(t, witness, stmts, omitType).Expression;
        }

        /// <summary>
        /// This will also work for generic types!
        /// </summary>
        string GetInitializerForValueOrType(ISymbol symbol, CompileTimeValue value, ITypeSymbol t, WitnessParameter witness)
        {
            return nameGenerator.GetInitializerForValueOrType(value, t, witness, symbol.UniqueId).Expression;
        }

        /// <summary>
        /// Bound expression of the pin, or the default for its type with the current witness.
        /// </summary>
        public string GetExpression(IPinSymbol pin)
        {
            if (BoundExpressions.TryGetValue(pin, out var v))
                return v;
            else
                return GetDefaultExpression(pin.Type, witness);
        }

        /// <summary>
        /// Open types always get a default. Outside user code, a constant initializer is used as
        /// is. Otherwise a static input-value slot may be read, so later changes to the default
        /// value are seen. The user-modified flag comes from the data hub, or for other symbols
        /// from value being null.
        /// </summary>
        string GetValueOrDefaultExpression(INamedSymbol symbol, CompileTimeValue value, ITypeSymbol type)
        {
            if (type.IsOpen())
                return GetDefaultExpression(type);

            var result = nameGenerator.GetInitializerForValueOrType(value, type, witness, symbol.UniqueId);
            if (result.IsConstant && !NameGenerator.IsUserCode)
            {
                return result.Expression;
            }

            // In user code we could read a changed input default value here
            var slot = this.CurrentState?.GetOrCreateStaticSlotForInputValue(symbol, type, value, witness,
                                                                             symbol is IDataHubSymbol dh
                                                                                 ? PatchAndDataflowHelpers.ValueIsUserModified(dh)
                                                                                 : value is null);
            if (slot is null)
            {
                return result.Expression;
            }

            return CurrentState.ReadSlot(slot);
        }

        /// <summary>
        /// Declares and binds in one step. Dictionary.Add throws if the symbol already has a local.
        /// Example: metadata name Output with localId 7 gives Output_7.
        /// </summary>
        Local GenerateLocal(INamedSymbol symbol)
        {
            var localName = GenerateLocalName(symbol.MetadataName);
            var local = new Local(localName, IdentifierName(localName), symbol);
            Locals.Add(symbol, local);
            BoundExpressions[symbol] = local.Identifier;
            return local;
        }

        /// <summary>
        /// Registers a local but leaves BoundExpressions unchanged, so the caller binds it once the
        /// value is written.
        /// </summary>
        public string GenerateLocalName(INamedSymbol symbol)
        {
            var localName = GenerateLocalName(symbol.MetadataName);
            Locals.Add(symbol, new Local(localName, IdentifierName(localName), symbol));
            return localName;
        }

        public Local GetLocal(INamedSymbol symbol)
        {
            return Locals[symbol];
        }

        public string GetContextFor(UniqueId id, string privateData = null)
        {
            return NameGenerator.GetContextFor(NodeContext, id, privateData);
        }

        /// <summary>
        /// Returns statement text: "x = right;" for a symbol that already has a local, otherwise a
        /// new bound local. The new local is declared with var or a type, or typed without
        /// initializer when right is null. New locals take the symbol's source type, so left must
        /// be a data hub.
        /// </summary>
        string LocalDeclarationOrAssignmentStatement(INamedSymbol left, string right = null, bool declareVariableWithType = false)
        {
            if (Locals.TryGetValue(left, out var local))
            {
                return SyntaxFactoryUtils.AssignmentStatement(local.Identifier, right);
            }
            else
            {
                var type = ((IDataHubSymbol)left).SourceType;
                local = GenerateLocal(left);
                if (right != null)
                {
                    if (declareVariableWithType)
                        return $"{GetTypeExpression(type)} {local} = {right}{SyntaxFactoryUtils.SemicolonWithLineFeed}";
                    else
                        return $"var {local} = {right}{SyntaxFactoryUtils.SemicolonWithLineFeed}";
                }
                else
                    return $"{GetTypeExpression(type)} {local}{SyntaxFactoryUtils.SemicolonWithLineFeed}";
            }
        }

        /// <summary>
        /// Writes only "x = " or "var x_N = "; the caller appends the right side and the
        /// terminator.
        /// </summary>
        void AppendLocalDeclarationOrAssignment(INamedSymbol symbol)
        {
            if (Locals.TryGetValue(symbol, out var local))
            {
                stmts.AppendContent($"{local} = ");
            }
            else
            {
                var localName = GenerateLocalName(symbol.MetadataName);
                local = new Local(localName, IdentifierName(localName), symbol);
                Locals.Add(symbol, local);
                BoundExpressions[symbol] = local.Identifier;
                stmts.AppendContent($"var {local} = ");
            }
        }

        /// <summary>
        /// Used for out arguments. The first use declares the local inline as "Type name"; later
        /// uses get the bare identifier.
        /// </summary>
        string LocalDeclarationOrExistingExpression(IPinSymbol pin)
        {
            if (Locals.TryGetValue(pin, out var local))
            { 
                return local.Identifier;
            }
            else
            {
                local = GenerateLocal(pin);
                return GetTypeExpression(pin.Type) + " " + nameGenerator.CachedIdentifier(local.Name);
            }
        }

        /// <summary>
        /// Example: "builder" with localId 3 gives "builder_3" and moves the counter to 4.
        /// </summary>
        public string GenerateLocalName(string name)
        {
            return $"{name}_{localId++}";
        }

        /// <summary>
        /// Emits a lambda or delegate expression for a region patch, followed by a semicolon.
        /// SaveBindings rolls back all bindings made while generating it, so parameters bound
        /// inside do not reach the surrounding code.
        /// </summary>
        public void GenerateLambda(
            INodeSymbol region, 
            IPatchSymbol patch, 
            Action<IPinDefinitionSymbol, string> customProcessInput = null,
            Func<IPinDefinitionSymbol, string> getSyntaxNodeForOutput = null)
        {
            using (this.SaveBindings())
            {
                // Generated lambdas make the captured host current, so the host must be captured
                // beforehand.
                if (capturedAppHost is null) throw new InvalidOperationException("Call CaptureCurrentAppHost before generating a lambda.");

                var isDelegate = patch.DelegateType.IsFuncOrActionDelegate();

                // Custom region?
                var mainPatch = region.Kind.IsAnyMasterPatchRegion() && region.Patches.Length == 1 ? region.Patches[0] : null;
                // A master patch region with exactly one patch keeps per-invocation state. Func
                // and Action delegates use the simpler delegate forms; other delegate types use
                // the signature-driven GenerateLambda.
                if (mainPatch != null)
                {
                    if (isDelegate)
                    {
                        if (patch.IsStateful)
                            GenerateDelegateWithState(mainPatch, patch);
                        else
                            GenerateDelegate(patch);
                    }
                    else
                        GenerateLambda(patch, mainPatch, customProcessInput, getSyntaxNodeForOutput);
                }
                else
                {
                    if (isDelegate)
                        GenerateDelegate(patch);
                    else
                        GenerateLambda(patch, (PatchSymbol)null, customProcessInput, getSyntaxNodeForOutput);
                }

                SyntaxFactoryUtils.AppendSemicolonAndNewLine(stmts);

                // Produces a lambda that takes the state in through an object parameter and hands
                // it back through the return value. Create has no state parameter and creates the
                // instance; other patches restore it from the parameter. Example: Update with
                // outputs a and b returns (object state, A a, B b) as a tuple, while Dispose
                // returns only its outputs.
                void GenerateDelegateWithState(IPatchSymbol mainPatch, IPatchSymbol subpatch)
                {
                    var localState = CurrentState.NewStateOnHeap(mainPatch);

                    var stateParameter = GenerateLocalName("s");
                    using (var a = SyntaxFactoryUtils.BeginArguments(stmts))
                    {
                        // add state parameter to lambda head, don't add 'ref' modifier (otherwise lambda can't handle closure)
                        if (subpatch.Name != "Create")
                            a.Append(SyntaxFactoryUtils.Parameter(stateParameter, GetTypeExpression(PlatformTypes.Object)));
                        foreach (var pin in subpatch.Inputs)
                        {
                            var parameter = GenerateLocalName(pin.MetadataName);
                            this.Bind(pin, parameter);
                            a.Append(SyntaxFactoryUtils.Parameter(parameter, GetTypeExpression(pin.Type)));
                        }
                    }
                    stmts.AppendLine(" =>");
                    using (var b = SyntaxFactoryUtils.BeginCodeBlock(stmts))
                    {
                        InsertNodeContextMakeCurrent();

                        if (subpatch.Name == "Create")
                            SyntaxFactoryUtils.AppendLocalDeclarationStatement(stmts, localState.LocalName, localState.CreateInstance(stmts));
                        else
                            SyntaxFactoryUtils.AppendLocalDeclarationStatement(stmts, localState.LocalName, localState.Restore(stateParameter));

                        // Only the Create patch writes fields immediately.
                        Compile(stmts, subpatch, localState, subpatch.Name == "Create");

                        // Outputs are rebound to their final expressions, or to defaults, before
                        // the return value is built.
                        foreach (var pin in subpatch.Outputs)
                        {
                            var expr = this.GetExpressionOrDefault(pin);
                            this.Bind(pin, expr);
                        }

                        if (subpatch.Name != "Dispose")
                        {
                            if (subpatch.Outputs.Length == 0)
                                SyntaxFactoryUtils.AppendReturnStatement(stmts, localState.UpdateInstance(stmts));
                            else
                                SyntaxFactoryUtils.AppendReturnStatement(stmts, this.CreateTuple(
                                    subpatch.Outputs.Select(o => o.Type).StartWith(PlatformTypes.Object).Select(GetTypeExpression),
                                    subpatch.Outputs.Select(o => SyntaxFactoryUtils.Argument(this.GetExpressionOrDefault(o))).StartWith(SyntaxFactoryUtils.Argument(localState.UpdateInstance(stmts)))));
                        }
                        else
                        {
                            switch (subpatch.Outputs.Length)
                            {
                                case 0:
                                    break;
                                case 1:
                                    SyntaxFactoryUtils.AppendReturnStatement(stmts, this.GetExpressionOrDefault(subpatch.Outputs[0]));
                                    break;
                                default:
                                    SyntaxFactoryUtils.AppendReturnStatement(stmts, this.CreateTuple(subpatch.Outputs.Select(o => GetTypeExpression(o.Type)),
                                                                                                     subpatch.Outputs.Select(o => SyntaxFactoryUtils.Argument(this.GetExpressionOrDefault(o)))));
                                    break;
                            }
                        }
                    }
                }

                // Stateless delegate: the state is allocated on the stack for each call and its
                // managed slots are disposed at the end. The lambda returns nothing, the single
                // output, or a tuple of all outputs.
                void GenerateDelegate(IPatchSymbol p)
                {
                    using (var a = SyntaxFactoryUtils.BeginArguments(stmts))
                    {
                        foreach (var pin in p.Inputs)
                        {
                            var parameter = GenerateLocalName(pin.MetadataName);
                            this.Bind(pin, parameter);
                            a.Append(SyntaxFactoryUtils.Parameter(parameter, GetTypeExpression(pin.Type)));
                        }
                    }
                    stmts.AppendLine(" =>");
                    using (var b = SyntaxFactoryUtils.BeginCodeBlock(stmts))
                    {
                        InsertNodeContextMakeCurrent();

                        // Create a compilation state for the duration of the function call

                        var state = CurrentState.NewStateOnStack();
                        Compile(stmts, p, state, manageStateOnStack: true);

                        foreach (var pin in p.Outputs)
                        {
                            var expr = this.GetExpressionOrDefault(pin);
                            this.Bind(pin, expr);
                        }

                        switch (p.Outputs.Length)
                        {
                            case 0:
                                break;
                            case 1:
                                SyntaxFactoryUtils.AppendReturnStatement(stmts, this.GetExpressionOrDefault(p.Outputs[0]));
                                break;
                            default:
                                SyntaxFactoryUtils.AppendReturnStatement(stmts, this.CreateTuple(p.Outputs.Select(o => GetTypeExpression(o.Type)),
                                                                                                 p.Outputs.Select(o => SyntaxFactoryUtils.Argument(this.GetExpressionOrDefault(o)))));
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the first call emits anything. In an instance context the host comes from the node
        /// context; in a static context, a local holding AppHost.Current is declared at the current
        /// position in stmts.
        /// </summary>
        public void CaptureCurrentAppHost()
        {
            if (capturedAppHost is null)
            {
                if (This.NodeContext is not null)
                {
                    // If in an instance context, call local GetAppHost function to retrieve the host
                    capturedAppHost = SyntaxFactoryUtils.InvocationExpression(SyntaxFactoryUtils.MemberAccessExpression(This.NodeContext, "__GetAppHost__"));
                }
                else
                {
                    // If in a static context, manually retrieve the current NodeContext
                    var fallback = GenerateLocalName("__fallback__");
                    SyntaxFactoryUtils.AppendLocalDeclarationStatement(stmts, fallback, SyntaxFactoryUtils.MemberAccessExpression(GetTypeExpression(typeof(AppHost)), nameof(AppHost.Current)));
                    capturedAppHost = IdentifierName(fallback);
                }
            }
        }

        /// <summary>
        /// Emits "using var __current_N = host.MakeCurrentIfNone();", so its result is disposed
        /// when the lambda block ends.
        /// </summary>
        private void InsertNodeContextMakeCurrent()
        {
            var currentLocal = GenerateLocalName("__current");
            stmts.AppendLine($"using var {currentLocal} = {capturedAppHost}.{nameof(AppHost.MakeCurrentIfNone)}();");
        }

        /// <summary>
        /// Emits one fragment of a process node as a synthetic node. It has the fragment's
        /// operation, the process's tracing and unique ids, and state pins wired to the process
        /// state local read from the process slot.
        /// </summary>
        void GenerateFragmentApplicationStatements(IPatchSymbol patch, IFragmentSymbol fragment, PatchState state)
        {
            var process = fragment.Process;

            // Copy the existing state input pin if there is one so that tools know that this node gets fed with a state
            var processStateOutputPin = process.GetStateOutput();

            // We know that we need to call the same pin as in the original process node
            var op = fragment.Operation;
            var n = new NodeSymbol(patch, op)
            {
                TracingId = process.TracingId,
                Name = fragment.Name,
                UniqueId = process.UniqueId,
            };

            IPinSymbol stateInPin = null;
            // State pins are added only when the operation has them: state input before the
            // fragment inputs, state output before the fragment outputs.
            if (op.GetStateInput() is not null)
            {
                var input = new PinSymbol(n, op.GetStateInput());
                stateInPin = input;
                n.Symbols.Add(input);
            }
            n.Symbols.AddRange(fragment.Inputs);

            // Adding state output?
            IPinSymbol stateOut = null;
            if (op.GetStateOutput() is not null)
            {
                // The state output keeps the tracing id of the process's own state output, or 0
                // when there is none.
                var pin = new PinSymbol(n, op.GetStateOutput()) { TracingId = processStateOutputPin?.TracingId ?? 0 };
                stateOut = pin; 
                n.Symbols.Add(pin);
            }
            n.Symbols.AddRange(fragment.Outputs);

            string check = null;
            // In user code, a fragment that runs only on modified inputs is wrapped in an if over
            // the inputs' IsUserModified flags joined with ||. If no input has such a slot,
            // nothing is emitted for the fragment.
            if (fragment.ExecuteOnlyIfInputsHaveBeenModified && NameGenerator.IsUserCode)
            {
                foreach (var input in fragment.Inputs)
                {
                    var slotForIsUserModified = CurrentState.GetOrCreateStaticSlotForInputValue(input, input.Type, input.Value, witness, PatchAndDataflowHelpers.ValueIsUserModified(input));
                    if (slotForIsUserModified is not null)
                    {
                        var check2 = SyntaxFactoryUtils.MemberAccessExpression(CurrentState.GetSlotAccessor(slotForIsUserModified, false), nameof(VL.AppServices.CompilerServices.InputValue.IsUserModified));
                        check = check is null ? check2 : check + " || " + check2;
                    }
                }
                if (check is null) return;
            }

            var processSlot = state.GetOrCreateSlotForProcess(process);

            // Tie this fragment process node to their respective states
            if (!Locals.TryGetValue(process, out var local))
            {
                local = GenerateLocal(process);
                stmts.AppendContent($"var {local} = {ReadSlot(processSlot)}{SyntaxFactoryUtils.SemicolonWithLineFeed}");
            }
            // The synthetic node and both state pins share the process local, so the call reads
            // and writes the process state through it. Locals.Add throws if n is already
            // registered.
            Locals.Add(n, local);
            if (stateInPin != null)
            {
                Locals[stateInPin] = local;
                BoundExpressions[stateInPin] = local.Identifier; 
            }

            if (stateOut != null)
            {
                Locals[stateOut] = local;
                BoundExpressions[stateOut] = local.Identifier; 
            }

            if (check != null)
            {
                using (stmts.BeginIfStatement(check))
                {
                    GenerateNodeApplicationStatements(patch, n, process, state);
                }
            }
            else
            {
                GenerateNodeApplicationStatements(patch, n, process, state);
            }

            // Remember new state after processing
            if (stateOut != null)
                WriteSlot(processSlot, local.Identifier);

            // The process node's own state output now refers to the updated local, for later
            // readers in this patch.
            if (processStateOutputPin != null)
                BoundExpressions[processStateOutputPin] = local.Identifier;
        }

        /// <summary>
        /// Emits everything for one node application. It declares locals for unbound used inputs,
        /// traces entry, runs the region and pin handler chain, declares locals for outputs the
        /// call will assign, initializes output control points, and traces exit.
        /// </summary>
        void GenerateNodeApplicationStatements(IPatchSymbol patch, INodeSymbol node, INodeSymbol region, PatchState state)
        {
            // Collect traced values to be inserted after node code
            using var tracedValuesInput = Pooled.GetList<(uint id, ITypeSymbol type, string value)>();

            // Bind input pins
            foreach (var pin in node.Inputs)
            {
                if (pin.IsUnused)
                    continue;

                if (!BoundExpressions.TryGetValue(pin, out var value))
                {
                    // A Node Context pin gets either a sub-context for this node and the region's
                    // private data, or the shared node context. Other pins get their value or
                    // default, which may be read from a slot.
                    value = pin.Name == "Node Context" && PlatformTypes.NodeContext.Equals(pin.Type)
                        ? (createSubContexts ? GetContextFor(pin.Parent.UniqueId, region.NodeDefinition.GetPrivateData()) : NodeContext)
                        : GetValueOrDefaultExpression(pin, pin.Value, pin.Type);

                    // Unconnected monadic inputs on heap state go through a per-pin slot.
                    if (state is object && !state.IsOnStack && !pin.IsConnected && pin.Type is IConcreteTypeSymbol ct && ct.IsMonadicValueAndAcceptsInnerType())
                    {
                        // Copy value to ensure reentrancy
                        var slot = state.GetOrCreateSlotForMonadicInput(pin);
                        value = NameGenerator.CopyMonadicValue(ct, value, state.ReadSlot(slot));
                    }

                    var local = GenerateLocal(pin);
                    // value can be null at this point, in which case the type default initializes
                    // the local.
                    stmts.AppendContent($"{GetTypeExpression(pin.Type)} {local} = {value ?? GetDefaultExpression(pin.Type)}{SyntaxFactoryUtils.SemicolonWithLineFeed}");
                    value = local.Identifier;
                }

                // Remember pads and BCPs
                if (pin.TracingId > 0)
                {
                    Pooled.Add(tracedValuesInput, (pin.TracingId, pin.Type, value));
                }
            }

            if (tracerLocal != null)
            {
                TraceNode(node, tracedValuesInput.Value, true);
            }

            GenerateNodeApplicationStatements_HandleRegions(patch, node, region as PatchedNodeSymbol, state);

            // The same pooled list is reused to collect the output values.
            tracedValuesInput.Value.Clear();

            // Create locals for output pins
            foreach (var pin in node.Outputs)
            {
                if (pin.IsUnused)
                    continue;

                if (!BoundExpressions.TryGetValue(pin, out var value))
                {
                    // An output state pin following an input state pin takes over the input's
                    // expression instead of a new local.
                    if (pin.IsState && node.Inputs.Length > 0 && node.Inputs[0].IsState)
                    {
                        // This is a state writing node connected to another state - just use the existing expression!
                        this.BoundExpressions.Add(pin, value = this.BoundExpressions[node.Inputs[0]]);
                    }
                    else if (tracerLocal != null || pin.IsConnected)
                    {
                        // Outputs are pre-declared with defaults only when tracing is on or the
                        // pin is connected. Other outputs get no local here and stay unbound
                        // unless the call binds them.
                        var local = GenerateLocal(pin);
                        stmts.AppendContent($"{GetTypeExpression(pin.Type)} {local} = {GetDefaultExpression(pin.Type)}{SyntaxFactoryUtils.SemicolonWithLineFeed}");
                        value = local.Identifier;
                    }
                }

                // Remember pads and BCPs 
                if (pin.TracingId > 0 && value != null)
                {
                    Pooled.Add(tracedValuesInput, (pin.TracingId, pin.Type, value));
                }
            }

            foreach (var bcp in node.OutputControlPoints)
            {
                if (bcp.IsUnused)
                    continue;

                // Output control points are reset to their default before the region runs, either
                // by assigning an existing local, which also binds it, or by declaring a new one.
                if (!BoundExpressions.ContainsKey(bcp))
                {
                    if (Locals.TryGetValue(bcp, out var local))
                    {
                        var id = local.Identifier;
                        var defaultValue = GetDefaultExpression(bcp.InnerType);
                        this.BoundExpressions.Add(bcp, id);
                        SyntaxFactoryUtils.AppendAssignmentStatement(stmts, id, defaultValue);
                    }
                    else
                    {
                        // It's safe to always create the local even if not used because we'll never loop the same bcp again
                        local = GenerateLocal(bcp);
                        stmts.AppendContent($"{GetTypeExpression(bcp.SourceType)} {local} = {GetDefaultExpression(bcp.SourceType)}{SyntaxFactoryUtils.SemicolonWithLineFeed}");
                    }
                }
            }

            if (tracerLocal != null)
            {
                TraceNode(node, tracedValuesInput.Value, false);
            }
        }

        /// <summary>
        /// Dispatches on the region's liftings. Custom region and higher-order liftings build a
        /// copy named original carrying the node's symbols, add and bind the delegate or custom
        /// region pins to it, and pass it on. CustomRegionLifting2 goes through patch inlays, and
        /// everything else goes straight to the pin group handler.
        /// </summary>
        private void GenerateNodeApplicationStatements_HandleRegions(IPatchSymbol patch, INodeSymbol node, PatchedNodeSymbol region, PatchState state)
        {
            // Deal with regions
            if (region is { } && region.AppliedLiftings.Any(l => l is CustomRegionLifting || l is HigherOrderNodeLifting))
            {
                var original = new NodeSymbol(patch, node.NodeDefinition)
                {
                    UniqueId = node.UniqueId
                };
                original.Symbols.AddRange(node.Symbols);

                // The copy shares the node's local, so state bound to the node applies to it too.
                if (Locals.TryGetValue(node, out var l))
                    Locals.Add(original, l);

                // For master patch regions, the delegate patches are the nested patches of the
                // first patch.
                var patches = region.Kind.IsAnyMasterPatchRegion() && region.Patches.Length > 0
                    ? ImmutableArray<PatchSymbol>.CastUp(region.Patches[0].Patches)
                    : region.Patches;

                // Custom region?
                if (region.AppliedLiftings.Any(l => l is CustomRegionLifting))
                { 
                    // On CR-Item?
                    var crItemInput = node.NodeDefinition.Inputs.FirstOrDefault(i => i.Type.IsCustomRegion());
                    // Only a node with a used custom region input sets up the region object;
                    // otherwise only the pin group handling runs.
                    if (crItemInput != null && !crItemInput.IsUnused)
                    {
                        var customRegionLocal = EnsureCustomRegionLocalDeclaration(region, state);

                        // Needed by plugins
                        SyntaxFactoryUtils.AppendAssignmentStatement(stmts, SyntaxFactoryUtils.MemberAccessExpression(customRegionLocal, nameof(CustomRegion.newPatchSymbol)), SyntaxFactoryUtils.LiteralExpression(region.GetHashCode()));

                        // Between BeginChanges and EndChanges, the region object receives its
                        // input, link and output declarations and the current input and link
                        // values. All of these use the same used-only order that the generated
                        // callbacks index by.
                        SyntaxFactoryUtils.AppendExpressionStatement(stmts, SyntaxFactoryUtils.InvocationExpression(
                            SyntaxFactoryUtils.MemberAccessExpression(customRegionLocal, nameof(CustomRegion.BeginChanges))));

                        DeclareBCPs(customRegionLocal, region.InputControlPoints, nameof(CustomRegion.AddInput));
                        DeclareIncomingLinks(customRegionLocal, region);
                        DeclareBCPs(customRegionLocal, region.OutputControlPoints, nameof(CustomRegion.AddOutput));

                        // Fill initial input
                        SyntaxFactoryUtils.AppendExpressionStatement(stmts, SyntaxFactoryUtils.InvocationExpression(
                            SyntaxFactoryUtils.MemberAccessExpression(customRegionLocal, nameof(CustomRegion.SetInputValues)),
                            region.InputControlPoints
                                .Where(bcp => !bcp.IsUnused)
                                .Select(bcp => SyntaxFactoryUtils.Argument(SyntaxFactoryUtils.CastExpression("object", this.GetExpression(bcp) ?? GetDefaultExpression(bcp.OuterType)))).ToList()));

                        // Fill incoming links
                        SyntaxFactoryUtils.AppendExpressionStatement(stmts, SyntaxFactoryUtils.InvocationExpression(SyntaxFactoryUtils.MemberAccessExpression(customRegionLocal, nameof(CustomRegion.SetIncomingLinkValues)),
                            region.GetIngoingLinks(crossingLinksOnly: true).Where(l => !l.IsUnused).Select(l => SyntaxFactoryUtils.Argument(SyntaxFactoryUtils.CastExpression("object", this.GetExpression(l.DataSink) ?? GetDefaultExpression(l.DataSink.SinkType)))).ToList()));

                        SyntaxFactoryUtils.AppendExpressionStatement(stmts, SyntaxFactoryUtils.InvocationExpression(
                            SyntaxFactoryUtils.MemberAccessExpression(customRegionLocal, nameof(CustomRegion.EndChanges))));

                        // The three callbacks below are lambdas and need the captured host.
                        CaptureCurrentAppHost();

                        DeclareCustomRegionDelegate(region, patches, customRegionLocal, "Update", nameof(CustomRegion.PatchUpdator), explicitClosureManagement: true);
                        DeclareCustomRegionDelegate(region, patches, customRegionLocal, "Dispose", nameof(CustomRegion.PatchDisposer), explicitClosureManagement: false);
                        DeclareCustomRegionDelegate(region, patches, customRegionLocal, "Create", nameof(CustomRegion.PatchCreator), explicitClosureManagement: false);

                        // The custom region input pin is bound to the region local, so the call
                        // receives the region object.
                        var crPin = new PinSymbol(node, crItemInput);
                        original.Symbols.Add(crPin);
                        BoundExpressions[crPin] = customRegionLocal;
                    }

                    GenerateNodeApplicationStatements_HandlePinGroups(patch, original, region, state);
                    return;
                }

                CaptureCurrentAppHost();

                // On other region?
                foreach (var p in patches.OrderBy(p => p.Name == "Create" ? 1 : 0))
                {
                    // Create is ordered last; OrderBy is stable, so the other patches keep their
                    // order. Each patch fills the delegate input pin that carries its name, as
                    // "DelegateType pin_N = <lambda>;".
                    var regionPin = node.NodeDefinition.Inputs.FirstOrDefault(pin => pin.Name == p.Name && pin.Type.IsDelegate());
                    if (regionPin != null && !regionPin.IsUnused)
                    {
                        var pin = new PinSymbol(node, regionPin);
                        original.Symbols.Add(pin);

                        var local = GenerateLocalName(pin);
                        stmts.AppendContent($"{GetTypeExpression(p.DelegateType)} {local} = ");
                        GenerateLambda(region, p);
                        BoundExpressions[pin] = local;
                    }
                }

                GenerateNodeApplicationStatements_HandlePinGroups(patch, original, region, state);
                return;
            }

            if (region is { } && region.AppliedLiftings.Any(l => l is CustomRegionLifting2))
            {
                GenerateRegionStatements(patch, node, region, state);
                return;
            }

            GenerateNodeApplicationStatements_HandlePinGroups(patch, node, region, state);

            // Local functions of the same names as members take precedence over them inside this
            // method, so the calls above resolve to these.
            int DeclareBCPs(string innerCpLocal, IEnumerable<IBorderControlPointSymbol> bcps, string methodName)
            {
                var i = 0;
                foreach (var cp in bcps)
                {
                    if (!cp.IsUnused)
                        SyntaxFactoryUtils.AppendExpressionStatement(stmts, SyntaxFactoryUtils.InvocationExpression(SyntaxFactoryUtils.MemberAccessExpression(innerCpLocal, methodName),
                            SyntaxFactoryUtils.Argument(SyntaxFactoryUtils.LiteralExpression(cp.Name ?? string.Empty)),
                            SyntaxFactoryUtils.Argument(SyntaxFactoryUtils.TypeOfExpression(GetTypeExpression(cp.InnerType))),
                            SyntaxFactoryUtils.Argument(SyntaxFactoryUtils.LiteralExpression(i++)),
                            SyntaxFactoryUtils.Argument(SyntaxFactoryUtils.LiteralExpression(cp.IsSplicer))));
                }
                return i;
            }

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
                            foreach (var link in region.GetIngoingLinks(crossingLinksOnly: true))
                            {
                                if (!link.IsUnused)
                                {
                                    var varName = GenerateLocalName("link_" + link.UniqueId.ElementId);
                                    var renamedLocal = nameGenerator.CachedIdentifierName(varName);
                                    this.Bind(link.DataSource, renamedLocal);
                                    this.Bind(link.DataSink, renamedLocal);

                                    SyntaxFactoryUtils.AppendLocalDeclarationStatement(stmts, varName,
                                        SyntaxFactoryUtils.CastExpression(GetTypeExpression(link.DataSink.SinkType),
                                            SyntaxFactoryUtils.ElementAccessExpression(parameter,
                                                SyntaxFactoryUtils.Argument(SyntaxFactoryUtils.LiteralExpression(linkCount++)))));
                                }
                            }
                        }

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
                        var outputs = region.OutputControlPoints.Where(np => !np.IsUnused)
                        .Select(cp => SyntaxFactoryUtils.Argument(this.GetExpression(cp) ?? GetDefaultExpression(cp.InnerType)))
                        .ToList();

                        return SyntaxFactoryUtils.InvocationExpression(SyntaxFactoryUtils.MemberAccessExpression(GetTypeExpression(typeof(VL.Core.CompilerServices.CollectionExtensions)), "CreateSpreadOfObjects"), outputs);
                    });
            }
        }

        /// <summary>
        /// Wires a region node to its patch inlay through CompilationHelper calls on the region's
        /// state expression. The inlay entry is added to the root state once per region.
        /// </summary>
        private void GenerateRegionStatements(IPatchSymbol patch, INodeSymbol node, PatchedNodeSymbol region, PatchState state)
        {
            // Create inlay
            var inlay = state.RootState.PatchInlays.FirstOrDefault(i => i.Node == region);
            if (inlay is null)
            {
                inlay = new PatchInlay { Node = region };
                state.RootState.PatchInlays.Add(inlay);
            }

            // Do we have a state?
            var stateType = (IConcreteTypeSymbol)region.GetStateType();
            var delegateType = region.Patches[0].DelegateType;
            var patchInlayTypeExpr = delegateType.MetadataName;
            // A generic inlay type gets the witness name as its type argument.
            if (delegateType.NodeParameters.Any() && this.witness is object)
            {
                patchInlayTypeExpr += "<" + this.witness.Name + ">";
            }

            var helper = GetTypeExpression(typeof(CompilationHelper));

            // Generate a local for this patch inlay
            void link(PatchedNodeSymbol patchedNode, string helper, string nodeExpr)
            {
                // AcknowledgeInput passes the value of each bound, used input control point and
                // crossing link to the inlay, addressed as the static member cp_<id> or l_<id> of
                // the inlay type.
                foreach (var cp in patchedNode.InputControlPoints)
                {
                    if (!cp.IsUnused && BoundExpressions.TryGetValue(cp, out var expr))
                    {
                        stmts.AppendContent($"{helper}.{"AcknowledgeInput"}({nodeExpr}, in {patchInlayTypeExpr}.cp_{cp.UniqueId.ElementId}, {expr})" + SyntaxFactoryUtils.SemicolonWithLineFeed);
                    }
                }
                foreach (var l in patchedNode.GetIngoingLinks(crossingLinksOnly: true))
                {
                    if (!l.IsUnused && BoundExpressions.TryGetValue(l.DataSink, out var expr))
                    {
                        stmts.AppendContent($"{helper}.{"AcknowledgeInput"}({nodeExpr}, in {patchInlayTypeExpr}.l_{l.UniqueId.ElementId}, {expr})" + SyntaxFactoryUtils.SemicolonWithLineFeed);
                    }
                }
            }

            // Registers a factory lambda that builds the inlay from the node context, when there
            // is one, and the state expression.
            void createInlay(string patchInlayTypeExpr, string helper, string nodeExpr)
            {
                stmts.AppendContent($"{helper}.{"SetPatchInlayFactory"}({nodeExpr}, () => new {patchInlayTypeExpr}(");
                if (This.NodeContext is not null)
                    stmts.AppendContent($"{This.NodeContext}, ");
                stmts.AppendContent($"{nodeExpr}));");
                stmts.AppendNewLine();
            }

            var stateIn = node.Inputs.ElementAtOrDefault(0);
            // With a state input, the inlay is set up before the node call. With only a state
            // output, the node call runs first, so the output expression exists.
            if (stateIn?.IsState is true)
            {
                var stateExpr = GetExpression(stateIn);
                createInlay(patchInlayTypeExpr, helper, stateExpr);
                link(region, helper, stateExpr);
                GenerateNodeApplicationStatements_HandlePinGroups(patch, node, region, state);
            }
            else
            {
                var stateOut = node.Outputs.ElementAtOrDefault(0);
                if (stateOut?.IsState is true)
                {
                    // Do connect region patches regardless of whether the state-in pin is changed
                    GenerateNodeApplicationStatements_HandlePinGroups(patch, node, region, state);

                    var stateExpr = GetExpression(stateOut);
                    createInlay(patchInlayTypeExpr, helper, stateExpr);
                    link(region, helper, stateExpr);
                }
            }

            // Retrieve output
            var stateExpr2 = GetExpression(node.GetStateOutput() ?? node.GetStateInput());
            // Only used output control points flooded into this patch are retrieved, each through
            // an out argument into the existing local or a new typed one.
            foreach (var o in region.OutputControlPoints)
            {
                if (o.IsUnused || !patch.FloodedSymbols.Contains(o))
                    continue;

                stmts.AppendContent($"{helper}.{"RetrieveOutput"}({stateExpr2}, in {patchInlayTypeExpr}.cp_{o.UniqueId.ElementId}, out ");
                if (Locals.TryGetValue(o, out var local))
                    stmts.AppendContent(local.Identifier);
                else
                {
                    local = GenerateLocal(o);
                    stmts.AppendContent($"{GetTypeExpression(o.OuterType)} {local}");
                }
                stmts.AppendContent(")");
                SyntaxFactoryUtils.AppendSemicolonAndNewLine(stmts);
            }
        }

        /// <summary>
        /// Declares or assigns cp from customRegion.OutputValues[o], cast to its outer type.
        /// </summary>
        void ReadCustomRegionOutputBCP(string customRegionLocal, int o, IBorderControlPointSymbol cp)
        {
            stmts.AppendContent(LocalDeclarationOrAssignmentStatement(
                cp, 
                right: SyntaxFactoryUtils.CastExpression(
                    GetTypeExpression(cp.OuterType), 
                    SyntaxFactoryUtils.ElementAccessExpression(
                        SyntaxFactoryUtils.MemberAccessExpression(customRegionLocal, nameof(CustomRegion.OutputValues)), 
                        SyntaxFactoryUtils.Argument(SyntaxFactoryUtils.LiteralExpression(o))))), false);
        }

        /// <summary>
        /// Returns the region's local, declaring it on first use per region as "var customRegion_N
        /// = &lt;slot&gt; ?? new CustomRegion();". The local is written back to the slot, so the
        /// same instance stays in the state.
        /// </summary>
        private string EnsureCustomRegionLocalDeclaration(PatchedNodeSymbol region, PatchState state)
        {
            if (CustomRegionLocals.TryGetValue(region, out var customRegionLocal))
            {
                return customRegionLocal.Identifier;
            }

            // We have one slot per region that query to the custom region object that represents this custom region in the state
            var customRegionSlot = state.GetOrCreateSlot("__customRegion_" + region.UniqueId.ElementId, PlatformTypes.CustomRegion, true);

            // Always try to read it from state, create a new one if it's null
            var customRegionVariable = GenerateLocalName("customRegion");
            stmts.AppendLine($"var {customRegionVariable} = {state.ReadSlot(customRegionSlot)} ?? new {GetTypeExpression(customRegionSlot.Type)}();");

            // Store CustomRegion in state slot
            WriteSlot(customRegionSlot, customRegionVariable);

            // Finally remember local so we know that the custom region is already declared
            CustomRegionLocals.Add(region, new Local("", customRegionVariable, region));

            return customRegionVariable;
        }

        /// <summary>
        /// When the node belongs to a region and has group pins, builds creatorNode with one pin
        /// per definition. Plain pins are taken as they are, each group input becomes one pin bound
        /// to the combined collection from BindInputGroup, and each group output becomes one
        /// unbound pin. After the call, group outputs are split back into the node's per-element
        /// outputs.
        /// </summary>
        void GenerateNodeApplicationStatements_HandlePinGroups(IPatchSymbol patch, INodeSymbol node, PatchedNodeSymbol original, PatchState state)
        {
            var def = node.NodeDefinition;

            // Handle value group pins differently
            if (original is object && def.GetPins().Any(p => p.PinGroupKind != PinGroupKind.None))
            {
                NodeSymbol creatorNode;
                creatorNode = new NodeSymbol(patch, def)
                {
                    TracingId = node.TracingId,
                    UniqueId = node.UniqueId,
                };

                var inputsByName = node.Inputs.ToLookup(x => x.Definition.Name);
                foreach (var pinDefinition in def.Inputs)
                {
                    var inputs = inputsByName[pinDefinition.Name];
                    // Plain or unused definitions take their first node pin, so only that pin
                    // reaches the call.
                    if (pinDefinition.PinGroupKind == PinGroupKind.None || pinDefinition.IsUnused)
                    {
                        var pin = inputs.First();
                        creatorNode.Symbols.Add(pin);
                        continue;
                    }

                    var originalPin = new PinSymbol(creatorNode, pinDefinition);
                    creatorNode.Symbols.Add(originalPin);

                    // Try to get the state for this pin, create and store a new
                    var slot = state.GetOrCreateSlotForPinGroup(original, pinDefinition);
                    var v = BindInputGroup(state, pinDefinition, slot, inputs.Select(x => (x, GetExpression(x))));
                    BoundExpressions.Add(originalPin, v);
                }

                var outputsByName = node.Outputs.ToLookup(x => x.Definition.Name);

                // Hand creation to node
                foreach (var l in def.Outputs)
                {
                    var outputs = outputsByName[l.Name];

                    // If not a group output pin, then just take first one (others do not appear in code)
                    if (l.PinGroupKind == PinGroupKind.None || l.IsUnused)
                    {
                        var pin = outputs.First();
                        creatorNode.Symbols.Add(pin);
                        continue;
                    }

                    var originalPin = new PinSymbol(creatorNode, l);
                    creatorNode.Symbols.Add(originalPin);
                }

                // Driver input pin?
                var applyPin = node.Inputs.FirstOrDefault(p => p.Definition.IsApplyPin());
                if (applyPin != null)
                {
                    creatorNode.Symbols.Add(applyPin);
                }

                GenerateNodeApplicationStatements_HandleApplyPin(patch, creatorNode);

                // Convert our group auto-generated pins back to the original outputs
                foreach (var pin in creatorNode.Outputs)
                {
                    // Outputs the call left unbound are skipped.
                    if (!BoundExpressions.TryGetValue(pin, out var handlePinValue))
                        continue;

                    var outputs = outputsByName[pin.Name];

                    var op = pin.Definition;
                    if (op.PinGroupKind != PinGroupKind.None && !op.IsUnused)
                    {
                        var elementType = op.GetElementTypeFromPinGroup();

                        var i = 0;
                        // Elements are read with CollectionExtensions.ValueOrDefault, by position
                        // for collections and by pin name for dictionaries, and cast when the
                        // element type differs from the pin type. Example: the third collection
                        // output gives ValueOrDefault(v, 2).
                        foreach (var output in outputs)
                        {
                            string elementValue;
                            switch (op.PinGroupKind)
                            {
                                case PinGroupKind.Collection:
                                    elementValue = SyntaxFactoryUtils.LiteralExpression(i++);
                                    break;
                                case PinGroupKind.Dictionary:
                                    elementValue = SyntaxFactoryUtils.LiteralExpression(output.Name);
                                    break;
                                default:
                                    throw new NotImplementedException();
                            }

                            var expr = SyntaxFactoryUtils.InvocationExpression(
                                SyntaxFactoryUtils.MemberAccessExpression(GetTypeExpression(typeof(VL.Core.CompilerServices.CollectionExtensions)), "ValueOrDefault"),
                                SyntaxFactoryUtils.Argument(handlePinValue),
                                SyntaxFactoryUtils.Argument(elementValue));
                            if (!Equals(elementType, output.Type))
                            {
                                expr = SyntaxFactoryUtils.CastExpression(GetTypeExpression(output.Type), expr);
                            }
                            stmts.AppendContent(LocalDeclarationOrAssignmentStatement(output, expr, false), false);
                        }
                    }
                    else
                    {
                        // A non-group output aliases the creator pin's expression.
                        var output = outputs.First();
                        this.BoundExpressions[output] = handlePinValue;
                    }
                }

                return;
            }

            GenerateNodeApplicationStatements_HandleApplyPin(patch, node);
        }

        /// <summary>
        /// When the apply pin is bound, the rest of the node runs inside "if (apply) { ... }". If
        /// the first output is used and unbound and the first input is bound, the output is first
        /// declared as a copy of the input, and inside the if the input is rebound to that local,
        /// so the output holds the input value when apply is false. SaveBindings restores the input
        /// binding afterwards, and using accepts a null disposable.
        /// </summary>
        void GenerateNodeApplicationStatements_HandleApplyPin(IPatchSymbol patch, INodeSymbol node)
        {
            var driverPin = node.Inputs.FirstOrDefault(p => p.Definition.IsApplyPin());
            if (driverPin != null && BoundExpressions.TryGetValue(driverPin, out var driverVar))
            {
                IDisposable disposable = null;
                var sourcePin = node.Inputs.FirstOrDefault();
                var sinkPin = node.Outputs.FirstOrDefault();
                if (sinkPin != null
                    && !sinkPin.IsUnused
                    && sourcePin != null
                    && BoundExpressions.TryGetValue(sourcePin, out var v)
                    && !BoundExpressions.ContainsKey(sinkPin))
                {
                    stmts.AppendContent(LocalDeclarationOrAssignmentStatement(sinkPin, v, declareVariableWithType: true), false);

                    disposable = this.SaveBindings();
                    BoundExpressions[sourcePin] = BoundExpressions[sinkPin];
                }

                using (disposable)
                using (stmts.BeginIfStatement(driverVar))
                {
                    GenerateNodeApplicationStatements_HandleAccumPinGroups(patch, node);
                }
                return;
            }

            GenerateNodeApplicationStatements_HandleAccumPinGroups(patch, node);
        }

        /// <summary>
        /// For accumulator pin groups, the first two inputs and the first output form a node that
        /// is emitted once. It is emitted again for each accumulator group input, with the outer
        /// input rebound to the previous result, or kept when the call bound no result, and the
        /// inner input rebound to that group pin's value.
        /// </summary>
        void GenerateNodeApplicationStatements_HandleAccumPinGroups(IPatchSymbol patch, INodeSymbol node)
        {
            // Accum node
            if (node.Inputs.Any(p => p.Definition.Kind == ElementKind.AccumPinGroupPin))
            {
                var outerInput = node.Inputs[0];
                var innerInput = node.Inputs[1];
                var resultOutput = node.Outputs[0];

                var accumLoopNode = new NodeSymbol(patch, node.NodeDefinition);
                accumLoopNode.Symbols.Add(outerInput);
                accumLoopNode.Symbols.Add(node.Inputs[1]);
                accumLoopNode.Symbols.Add(resultOutput);
                GenerateNodeApplicationStatements_Core(patch, accumLoopNode);

                foreach (var i in node.Inputs)
                {
                    if (i.Definition.Kind == ElementKind.AccumPinGroupPin)
                    {
                        if (!BoundExpressions.TryGetValue(resultOutput, out var result))
                        {
                            // resultOutput was not set by impl
                            result = BoundExpressions[outerInput];
                        }
                        BoundExpressions[outerInput] = result;
                        BoundExpressions[innerInput] = BoundExpressions[i];
                        GenerateNodeApplicationStatements_Core(patch, accumLoopNode);
                    }
                }

                return;
            }

            GenerateNodeApplicationStatements_Core(patch, node);
        }

        /// <summary>
        /// Collects the expressions of used non-apply inputs, in pin order, as args, then picks the
        /// emitter for the member kind; unknown kinds throw.
        /// </summary>
        void GenerateNodeApplicationStatements_Core(IPatchSymbol patch, INodeSymbol node)
        {
            // Same argument layout as the static GetIndexerSetterStatement: target first, indices
            // in between, value last.
            string GetIndexerSetterStatement(List<string> args)
            {
                var indexArgs = args.Skip(1).Take(args.Count - 2);
                return SyntaxFactoryUtils.AssignmentStatement(
                    SyntaxFactoryUtils.ElementAccessExpression(args[0], indexArgs.Select(a => SyntaxFactoryUtils.Argument(a)).ToList()),
                    args[args.Count - 1]);
            }

            var op = node.NodeDefinition as IOperationDefinitionSymbol;
            using var arguments = Pooled.GetList<string>();
            foreach (var pin in node.Inputs)
            {
                if (!pin.IsUnused && !pin.IsApplyPin())
                    Pooled.Add(arguments, GetExpression(pin));
            }

            switch (node.NodeDefinition.MemberType)
            {
                case MemberType.FieldGetter:
                case MemberType.PropertyGetter:
                    {
                        AppendAssignmentStatementForValue(stmts, arguments.Value, op, node);
                        return;
                    }
                case MemberType.FieldSetter:
                case MemberType.PropertySetter:
                    {
                        // Static setters assign "Type.Member = args[0]"; instance setters use
                        // args[0] as owner and args[1] as value.
                        if (op.IsStatic)
                        {
                            nameGenerator.AppendMemberAccess(stmts, op, witness, null);
                            stmts.AppendContent($" = {arguments.Value[0]}");
                        }
                        else
                        {
                            nameGenerator.AppendMemberAccess(stmts, op, witness, arguments.Value[0]);
                            stmts.AppendContent($" = {arguments.Value[1]}");
                        }
                        SyntaxFactoryUtils.AppendSemicolonAndNewLine(stmts);
                        return;
                    }
                case MemberType.Constructor:
                case MemberType.Method:
                    {
                        AppendAssignmentStatementForMethod(node, arguments.Value);
                        return;
                    }
                case MemberType.Operator:
                    {
                        AppendAssignmentStatementForOperator(stmts, arguments.Value, op, node);
                        SyntaxFactoryUtils.AppendSemicolonAndNewLine(stmts);
                        return;
                    }
                case MemberType.IndexerGetter:
                    {
                        stmts.AppendContent(GetIndexing(arguments.Value, op, node));
                        return;
                    }
                case MemberType.IndexerSetter:
                    {
                        stmts.AppendContent(GetIndexerSetterStatement(arguments.Value));
                        return;
                    }
                // Plugins compile themselves through GetPluginStatements, and the collected
                // arguments are not passed to them.
                case MemberType.Plugin:
                    {
                        GetPluginStatements(patch, node);
                        return;
                    }
                case MemberType.EventBridge:
                    {
                        stmts.AppendContent(GetEventBridgeCall(arguments.Value, op, node));
                        return;
                    }
                default:
                    throw new NotImplementedException();
            }
        }
    }
}
