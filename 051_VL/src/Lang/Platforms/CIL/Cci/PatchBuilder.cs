/*
 * Translates a patch graph into statements of the CCI mutable code model. Build walks the graph's
 * symbols in execution order and hands each pin, border control point, pad, node and nested patch
 * to a builder. That builder binds the symbol to a slot in the current Scope and appends
 * statements to that scope's block. Each node is compiled in one of three ways: by its region
 * host, by inlining the operation body into a pushed scope, or by OperationApplicationBuilder,
 * which turns the resolved CCI member into a call, constructor call, field access, primitive
 * operator or array access. When a tracer slot is set, enter and exit trace calls carrying ids and
 * the addresses of bound slots are emitted around patches, nodes, pads and control points.
 * CurrentScope is the shared state: Build, Compile and BeginScope/EndScope replace it, every
 * IPatchCompiler member works on whichever scope is current, and pushes and pops must therefore
 * nest.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Text;
using VL.Lang.Symbols;
using Microsoft.CodeAnalysis.Shared.Extensions;
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;
using VL.Lang.Signatures;
using VL.Core;
using VL.Model;

namespace VL.Lang.Platforms.CIL.Cci
{
    class PatchBuilder : IPatchCompiler
    {
        /// <summary>
        /// Maps VL type parameters to CCI generic parameters; it is passed to every type,
        /// return-type and member lookup so generic symbols resolve against the generic context
        /// being emitted.
        /// </summary>
        readonly IReadOnlyDictionary<ITypeParameterSymbol, IGenericParameter> ParameterMap;

        /// <summary>
        /// Slot holding the tracer object; when null, no trace statements are emitted.
        /// BuildOperation clears it while inlining an operation body and restores it afterwards.
        /// </summary>
        Slot Tracer;

        /// <summary>
        /// Scope whose bindings and block all building methods read and write; Build and Compile
        /// replace it for the duration of a nested build.
        /// </summary>
        protected Scope CurrentScope;

        public Scope Scope => CurrentScope;


        public PatchBuilder(Scope scope, Slot tracer, IReadOnlyDictionary<ITypeParameterSymbol, IGenericParameter> parameterMap, IExpression instance)
        {
            this.CurrentScope = scope;
            this.Tracer = tracer;
            this.ParameterMap = parameterMap;
            this.Instance = instance;
        }

        public HostEnvironment Host => CurrentScope.Host;

        public BlockStatement CurrentBlock => CurrentScope.Block;

        /// <summary>
        /// Passed as the fourth argument of every trace call; when null, a null constant typed as
        /// the VL object interface is passed instead.
        /// </summary>
        public IExpression Instance { get; }
        
        public IExpression NodeContext => CurrentScope.NodeContext;

        public bool CollectValuesOnStack => CurrentScope.Compilation.CollectValuesOnStack;


        /// <summary>
        /// Makes the given scope current, restores the previous one in the finally block even if
        /// building throws, and emits, in order: the enter trace for inputs, the enter trace for
        /// state fields, all graph symbols, and the exit trace for outputs.
        /// </summary>
        public void Build(IPatchSymbol patch, Scope scope, IConcreteTypeSymbol stateType)
        {
            // A nested patch always has the same binding context
            var prevScope = CurrentScope;
            CurrentScope = scope;
            
            try
            {
                // Tracer for this patch
                var patchId = GetPatchTracingId(patch);
                // A patch tracing id of 0 means the patch is not traced, so no enter or exit calls
                // are emitted for it.
                if (Tracer != null && patchId > 0)
                {
                    // Only important, used inputs that already have a binding in the scope are
                    // traced. The IsBound check keeps a null slot out of the argument list, since
                    // GetTraceStatement reads each slot's type.
                    var inputs = patch.Inputs
                        .Where(p => p.TracingId > 0 && p.Visibility == PinVisibility.Important && !p.IsUnused && scope.IsBound(p))
                        .Select(p => new KeyValuePair<uint, Slot>(p.TracingId, CurrentScope.GetSlot(p)));
                    // The query is lazy; Trace materializes it once, so GetSlot runs at this
                    // point, before any graph symbol is built.
                    Trace(Tracer, true, patchId, patch.Name, inputs);

                    // Only runs when the caller supplies a state type; the calls in this class
                    // pass null. Fields without a slot are dropped after lookup rather than
                    // checked with IsBound beforehand.
                    if (stateType != null)
                    {   
                        // Push fields used by the patch (if patch is a state node)
                        var fields = stateType.Fields
                            .Where(s => s.TracingId > 0 && !s.IsUnused)
                            .Select(s => new KeyValuePair<uint, Slot>(s.TracingId, CurrentScope.GetSlot(s)))
                            .Where(kvp => kvp.Value != null);
                        // The fragment name is null here, so this call carries only the patch id
                        // and the field id/address pairs.
                        Trace(Tracer, true, patchId, null, fields);
                    }
                }

                // Execution order matters: each builder looks up the slots of upstream hubs, which
                // must have been bound by symbols visited earlier.
                foreach (var symbol in patch.Graph.SymbolsInExecutionOrder)
                {
                    // A nested patch is built with the same CurrentScope, so it shares and extends
                    // the bindings of its parent instead of getting a fresh scope.
                    symbol.TypeSwitch(
                        (IPinSymbol p) => BuildPin(patch, p),
                        (IBorderControlPointSymbol cp) => BuildControlPoint(patch, cp),
                        (IPadSymbol p) => BuildPad(patch, p),
                        (INodeSymbol n) => BuildNode(patch, n),
                        (IPatchSymbol p) => Build(p, CurrentScope, null));
                }

                // Pop fields used by the patch
                if (Tracer != null && patchId > 0)
                {
                    var outputs = patch.Outputs
                        .Where(p => p.TracingId > 0 && p.Visibility == PinVisibility.Important && !p.IsUnused)
                        .Select(p => new KeyValuePair<uint, Slot>(p.TracingId, CurrentScope.GetSlot(p)));
                    Trace(Tracer, false, patchId, patch.Name, outputs);
                }
            }
            finally
            {
                CurrentScope = prevScope;
            }
        }

        /// <summary>
        /// Binds a data hub from the first upstream hub that is already bound. A hub with a
        /// pre-existing but uninitialized slot, such as a parameter slot, receives the upstream
        /// value as a write. Otherwise Scope.Forward produces the hub's slot from the upstream
        /// slot. When nothing upstream is bound and no slot exists, a new local holding the hub's
        /// value or default is created.
        /// </summary>
        void BuildHub(IPatchSymbol patch, IDataHubSymbol hub)
        {
            var slot = this.Scope.GetSlot(hub);

            // The first upstream data hub that is already bound is sufficient to bind this one
            foreach (var upstreamHub in hub.GetUpstreamDataHubs(includeVoidLinks: false))
            {
                if (this.Scope.IsBound(upstreamHub))
                {
                    var upstreamSlot = this.Scope.GetSlot(upstreamHub);
                    // A slot that exists but is already initialized is not written again; the hub
                    // is forwarded to the upstream slot instead.
                    if (slot != null && !slot.IsInitialized)
                    {
                        slot.WriteToBlock(Scope, upstreamSlot.Read(Scope), this);
                    }
                    else
                    {
                        slot = Scope.Forward(hub, upstreamSlot, this);
                    }
                    // Further upstream hubs are ignored once one has been used.
                    break;
                }
            }

            // No sources found
            if (slot == null)
            {
                // Bind a default value
                Scope.CreateLocalSlotAndBind(hub, hub.SinkType)
                     .WriteToBlock(Scope, Default(hub, hub.SinkType), this);
            }
        }

        void BuildPin(IPatchSymbol patch, IPinSymbol pin)
        {
            // An unconnected input named "Node Context" on a node pin does not take a default
            // value. It is bound to a context expression instead, which is derived from the owning
            // node's tracing id or, in an inline scope, is the scope's existing NodeContext.
            if (pin.IsNodePin() && pin.IsInput && pin.Name == "Node Context" && !pin.IsConnected)
            {
                // In inline scopes Node Context is inherited from outer scope
                Scope.Bind(pin,
                    new ExpressionSlot(Host,
                        Scope.IsInline 
                        ? (Expression)Scope.NodeContext 
                        : (Expression)Expr.GetContextFor(this, pin.Parent.TracingId)));
            }
            else
            {
                BuildHub(patch, pin);
            }

            // Make sure patch outputs are initialized so we can flush the values later
            if (pin.IsPatchPin() && pin.IsOutput)
            {
                // Only outputs backed by a ParameterSlot are handled here; if BuildHub left such a
                // slot unwritten, it receives the pin's value or default so it holds something
                // when read at the end.
                var outputSlot = Scope.GetSlot(pin) as ParameterSlot;
                if (outputSlot != null && !outputSlot.IsInitialized)
                {
                    outputSlot.WriteToBlock(Scope, Scope.ExpressionBuilder.GetValueOrDefaultExpression(pin, pin.Type), this);
                }
            }
        }

        /// <summary>
        /// Two tests pick the case. The first is whether the control point's owner encloses this
        /// patch, which means it is seen from inside. The second is whether the point sits on the
        /// top or bottom border. Inside, top points are only traced, while bottom points are bound
        /// from upstream and then traced. Outside, top points are bound from upstream, and unbound
        /// bottom points get a default-valued placeholder.
        /// </summary>
        void BuildControlPoint(IPatchSymbol patch, IBorderControlPointSymbol cp)
        {
            var patchId = GetPatchTracingId(patch);
            var cpId = cp.TracingId;

            if (cp.Parent.IsAncestorOf(patch))
            {
                // Output pins
                if (cp.Alignment == Alignment.Top)
                {
                    // Tracing requires a bound slot because the trace builder reads the slot's
                    // type and address; an unbound top point is skipped silently.
                    if (Tracer != null && Scope.IsBound(cp))
                        Trace(Tracer, true, patchId, patch.Name, new KeyValuePair<uint, Slot>(cpId, Scope.GetSlot(cp)));
                }
                else
                {
                    BuildHub(patch, cp);
                    if (Tracer != null && Scope.IsBound(cp))
                        Trace(Tracer, true, patchId, patch.Name, new KeyValuePair<uint, Slot>(cpId, Scope.GetSlot(cp)));
                }
            }
            else
            {
                // Input pins
                if (cp.Alignment == Alignment.Top)
                {
                    BuildHub(patch, cp);
                }
                else if (!Scope.IsBound(cp))
                {
                    // We need to create a placeholder for this data hub, otherwise the bindings will work (because they are connected in the app graph)
                    // but we will try to read a slot that doesn't exist when compiling this patch because it's not reachable from any output
                    Scope.CreateLocalSlotAndBind(cp, cp.SourceType)
                         .WriteToBlock(Scope, Default(cp, cp.SourceType), this);
                }
            }
        }

        /// <summary>
        /// Binds a pad like a hub, with one difference. When the bound upstream hub is another pad,
        /// the link between them is followed only if it lies inside the given patch; otherwise the
        /// search moves on to the next upstream hub. When nothing qualifies, a fresh local is
        /// initialized from the pad's backing slot, or from the default when there is none.
        /// </summary>
        void BuildPad(IPatchSymbol moment, IPadSymbol pad)
        {
            Slot padSlot = null;

            // The first upstream data hub that is already bound is sufficient to bind this one
            foreach (var upstreamHub in pad.GetUpstreamDataHubs(includeVoidLinks: false))
            {
                if (this.Scope.IsBound(upstreamHub))
                {
                    var upstreamPad = upstreamHub as IPadSymbol;
                    if (upstreamPad != null)
                    {
                        // Because the control is dynamic we expect only one incoming link at the time
                        var incomingLink = pad.IncomingLinks.First(li => li.DataSource == upstreamPad);
                        // A link outside this patch belongs to another moment of the dynamic
                        // control and must not feed this pad here.
                        if (!moment.Contains(incomingLink))
                            continue;
                    }

                    var upstreamSlot = this.Scope.GetSlot(upstreamHub);
                    padSlot = this.Scope.Forward(pad, upstreamSlot, this);

                    break;
                }
            }

            // No sources found
            if (padSlot == null)
            {
                // We are first reading the constant value and use it to initialize the slot (instead of using this slot as the backing store)
                // in order to avoid polluting it
                var constSlot = Scope.GetBackingSlot(pad);

                // For example, a pad with a backing constant gets a new local whose initial value
                // is read from that constant; later writes to the pad go to the local and leave
                // the constant unchanged.
                padSlot = Scope.CreateLocalSlotAndBind(pad, pad.Type);
                var init = constSlot?.Read(Scope) ?? Default(pad, pad.Type);
                padSlot.WriteToBlock(Scope, init, this);
            }

            // The exported slot is bound to the same slot as the pad itself, so reads through
            // either symbol see the same value.
            if (pad.Slot != null)
            {
                // Some patches export the slot which they read to create a closure. Bind it here as well.
                Scope.Bind(pad.Slot, padSlot);
            }

            // At this point padSlot is never null, because the fallback above creates one whenever
            // no upstream hub was used; the pad overload of Trace skips pads whose tracing id is
            // 0.
            if (Tracer != null)
                Trace(Tracer, true, pad, padSlot);
        }

        /// <summary>
        /// Ensures the node's inputs and input control points are bound. It then emits a source
        /// location marker, the enter trace, the node's code (by region host or by BuildOperation),
        /// the exit trace and a trailing empty statement, in that order.
        /// </summary>
        void BuildNode(IPatchSymbol subPatch, INodeSymbol node)
        {
            // Bind inputs to slots
            foreach (var inputPin in node.Inputs)
            {
                // Inputs may still be unbound when execution order has not reached them; building
                // them here guarantees that the trace and the node's code find slots.
                if (!Scope.IsBound(inputPin))
                    BuildPin(subPatch, inputPin);
            }
            foreach (var cp in node.InputControlPoints)
            {
                if (!Scope.IsBound(cp))
                    BuildControlPoint(subPatch, cp);
            }

            // This list is captured once and handed to a region's Compile, so region code is
            // appended to the current block at this point.
            var statements = Scope.Block.Statements;

            // The location marker is added only with runtime support enabled and outside inline
            // scopes; the empty statement carries the node's location for the following statement.
            if (Scope.Compilation.IsRuntimeSupportEnabled && !Scope.IsInline)
            {
                var location = new PatchLocation(
                    Scope.Document,
                    subPatch.GetTopLevelDefinition(),
                    node);

                // Store current node as a location for the next statement (for .pdbs)
                statements.Add(new EmptyStatement { Locations = new List<ILocation>(capacity: 1) { location } });
            }

            if (Tracer != null)
            {
                // Unlike patch-level tracing, node tracing includes every used pin with a nonzero
                // id regardless of visibility, and merges pins with control points into one
                // argument list.
                var inputs = node.Inputs
                                .Where(p => p.TracingId > 0 && !p.IsUnused)
                                .Select(p => new KeyValuePair<uint, Slot>(p.TracingId, CurrentScope.GetSlot(p)));
                var inputCps = node.InputControlPoints
                                .Where(p => p.TracingId > 0 && !p.IsUnused)
                                .Select(p => new KeyValuePair<uint, Slot>(p.TracingId, CurrentScope.GetSlot(p)));
                Trace(Tracer, true, node.TracingId, node.Name, inputs.Concat(inputCps));
            }

            // The node definition might have been unscoped. Operation definitions can't be scoped.
            var definition = node.NodeDefinition.UninstantiateAndUnforward()?.Unscope();

            // The node might get compiled by its enclosing region
            var region = definition as RegionHost ?? definition?.Parent as RegionHost;
            // A node counts as a region when its definition is a RegionHost or is owned by one;
            // the region then emits all of the node's code itself.
            if (region != null)
                region.Compile(this, subPatch, node, statements);
            else
                BuildOperation(subPatch, node);

            if (Tracer != null)
            {
                var outputs = node.Outputs
                                .Where(p => p.TracingId > 0 && !p.IsUnused)
                                .Select(p => new KeyValuePair<uint, Slot>(p.TracingId, CurrentScope.GetSlot(p)));
                var outputCps = node.OutputControlPoints
                                .Where(p => p.TracingId > 0 && !p.IsUnused)
                                .Select(p => new KeyValuePair<uint, Slot>(p.TracingId, CurrentScope.GetSlot(p)));
                Trace(Tracer, false, node.TracingId, node.Name, outputs.Concat(outputCps));
            }

            // Together with the location marker before the node, this brackets the node's
            // statements for stepping in a debugger.
            if (Scope.Compilation.IsRuntimeSupportEnabled)
            {
                // Add an empty statement before and after every activity for better debugging
                statements.Add(new EmptyStatement());
            }
        }

        /// <summary>
        /// Compiles an operation node in one of two ways. Inlinable operations have their body
        /// built into a pushed scope whose statements are appended to the current block. Other
        /// operations resolve to a CCI member that OperationApplicationBuilder turns into code.
        /// When neither path succeeds, every output gets its value or default.
        /// </summary>
        void BuildOperation(IPatchSymbol subPatch, INodeSymbol node)
        {
            var result = false;
            var operation = node.NodeDefinition as IOperationDefinitionSymbol;
            if (operation != null)
            {
                // Inlining builds the operation's body patch directly with the caller's slots
                // bound to the body's pins, instead of emitting a call.
                if (ImplementationHelpers.CanInline(node))
                {
                    var oldTracer = this.Tracer;
                    // No tracing here as those slots won't be bound (creating an invalid tracer statement)
                    // Tracing is done inside the patch anyway
                    this.Tracer = null;

                    // The rented set records pin-group definitions already bound, because several
                    // node pins can share one definition; it is returned to the pool in the
                    // finally block.
                    var boundPins = HashSetPool<IPinDefinitionSymbol>.Default.Rent();
                    try
                    {
                        var innerPatch = operation.Body;

                        var nodeContext = Expr.GetContextFor(this, node.TracingId);
                        // The pushed scope is not made current; Build below installs it
                        // temporarily and restores the outer scope afterwards.
                        var scope = Scope.Push(node, false, true, nodeContext);

                        // Bind node I/O to operation I/O
                        foreach (var p in node.Inputs)
                        {
                            if (!p.IsPinGroupPin)
                            {
                                var slot = Scope.GetSlot(p);
                                if (slot != null)
                                    scope.Bind(p.Definition.PinInPatch, slot);
                            }
                        }
                        // Pin-group inputs are handled in a second pass: the first pin of each
                        // group binds the whole group through BindInputGroup, and later pins of
                        // the same group are skipped by the set.
                        foreach (var p in node.Inputs)
                        {
                            if (p.IsPinGroupPin)
                            {
                                var pinDefinition = p.Definition;
                                if (boundPins.Add(pinDefinition))
                                {
                                    var slot = Expr.BindInputGroup(this, node, pinDefinition);
                                    scope.Bind(pinDefinition.PinInPatch, slot);
                                }
                            }
                        }

                        // The body's statements are collected in the pushed scope's block and
                        // appended to the outer block right after.
                        Build(innerPatch, scope, null);

                        var statements = Scope.Block.Statements;
                        statements.AddRange(scope.Block.Statements);

                        // Each ordinary output of the node is bound to the slot that the body left
                        // on the matching pin, so downstream nodes read the body's result
                        // directly.
                        foreach (var p in node.Outputs)
                        {
                            if (!p.IsPinGroupPin)
                            {
                                var from = p.Definition.PinInPatch;
                                var slot = scope.GetSlot(from);
                                if (slot != null)
                                    Scope.Bind(p, slot);
                            }
                        }

                        // The set is cleared so output groups are tracked independently of the
                        // input groups bound above.
                        boundPins.Clear();

                        // For each output group, BindOutputGroup runs once with the body's value.
                        // Afterwards every pin in the group whose expression is not already a
                        // bound expression is materialized into a local converted to the pin's
                        // type.
                        foreach (var p in node.Outputs)
                        {
                            if (p.IsPinGroupPin)
                            {
                                var pinDefinition = p.Definition;
                                if (boundPins.Add(pinDefinition))
                                {
                                    var from = pinDefinition.PinInPatch;
                                    var slot = scope.GetSlot(from);
                                    if (slot != null)
                                    {
                                        Expr.BindOutputGroup(this, node, pinDefinition, slot.Read(Scope));
                                    }
                                }

                                var expr = Expr.GetExpressionOrDefault(this, p);
                                if (!(expr is IBoundExpression))
                                {
                                    var returnType = this.GetType(p.Type).ResolvedType;
                                    var local = Expr.DefineLocal(this, statements, p.GetNameForTextualCode(), Expr.Convert(expr, returnType, this, true));
                                    Scope.Bind(p, local);
                                }
                            }
                        }
                    }
                    finally
                    {
                        HashSetPool<IPinDefinitionSymbol>.Default.Return(boundPins);
                        this.Tracer = oldTracer;

                        // Done
                        result = true;
                    }
                }
                else
                {                    
                    // The member is looked up with ParameterMap so generic operations resolve
                    // against the current generic context; a null member leaves result false.
                    var method = Scope.Compilation.GetCciMember(operation, ParameterMap);
                    if (method != null)
                    {
                        var visitor = new OperationApplicationBuilder(this, subPatch, node);
                        visitor.Build(method);
                        result = true;
                    }
                }
            }

            // Reached when the definition is not an operation or no member was found; each output
            // gets a slot holding its value or default so downstream reads still succeed.
            if (!result)
            {
                System.Diagnostics.Trace.TraceError("Couldn't find definition of operation {0}. Will use default values for its outputs.", node.NodeDefinition);

                foreach (var o in node.Outputs)
                {
                    var expr = Scope.ExpressionBuilder.GetValueOrDefaultExpression(o, o.Type);
                    Scope.EnsureSlotAndWrite(o, o.SinkType, expr, this);
                }
            }
        }

        /// <summary>
        /// Gets the tracing ID for a given patch meaning that it returns the parent node's ID if the patch is part of an operation definition
        /// and the patches id otherwise. This is used to compress values traced inside, for example, a custom element definition or patch function.
        /// </summary>
        static uint GetPatchTracingId(IPatchSymbol patch)
        {
            // A patch whose parent is itself a patch reports the parent's id, so values traced in
            // nested patches are grouped under one id; a top-level patch reports its own.
            return patch.Parent is IPatchSymbol ? patch.Parent.TracingId : patch.TracingId;
        }

        #region IPatchCompiler

        /// <summary>
        /// Exposes the current block's list, which Compile may have replaced with a caller's list.
        /// </summary>
        public List<IStatement> Statements => CurrentScope.Block.Statements;

        public IPrimarySourceDocument Document => Scope.Document;

        public IMethodDefinition NewIdentityMethod => Host.VLObjectNewIdentityMethod;

        /// <summary>
        /// Compiles a patch into the caller's statement list. It pushes a scope that copies the
        /// current bindings and points its block at that list. Each patched field of the instance
        /// type is bound as a field slot, with static fields bound without a target. The patch is
        /// then built and the scope popped.
        /// </summary>
        public IBlockStatement Compile(IPatchSymbol patch, List<IStatement> statements, IExpression instance)
        {
            if (patch == null)
                throw new ArgumentNullException("patch");

            // Reset binding context
            var scope = CurrentScope = this.CurrentScope.Push(copyBindings: true, NodeContext: NodeContext);

            // Swap statements
            var block = scope.Block;
            // After the swap, every statement the build appends lands directly in the caller's
            // list, and the returned block wraps that same list.
            block.Statements = statements;            

            // Bind "this" fields
            if (instance != null)
            {
                // Instance fields are accessed through this slot; static fields get no target
                // below.
                var slot = new ExpressionSlot(Host, (Expression)instance);
                // Only fields of type PatchedFieldDefinition are bound; other fields of the
                // instance type stay unbound in this scope.
                foreach (var fieldDefinition in instance.Type.ResolvedType.Fields.OfType<PatchedFieldDefinition>())
                {
                    var fieldSymbol = fieldDefinition.MemberSymbol;
                    var s = new FieldSlot(Host, fieldDefinition, fieldDefinition.IsStatic ? null : slot);
                    scope.Bind(fieldSymbol, s);
                    // The field symbol and the slot it exports are bound to the same FieldSlot, so
                    // reads through either reach the same field.
                    scope.Bind(fieldSymbol.Slot, s);
                }
            }

            // Compile patch
            Build(patch, scope, null);

            // Pop scope
            CurrentScope = CurrentScope.Pop();
            // The scope has been popped already, but the returned block still holds the statements
            // produced for this patch.
            return block;
        }

        /// <summary>
        /// Pushes a scope without copying bindings and keeps the current NodeContext; it must be
        /// paired with EndScope.
        /// </summary>
        public void BeginScope()
        {
            CurrentScope = CurrentScope.Push(copyBindings: false, NodeContext: NodeContext);
        }

        public void EndScope()
        {
            CurrentScope = CurrentScope.Pop();
        }

        /// <summary>
        /// A null name falls back to "l"; the local is created in the current scope.
        /// </summary>
        public ILocalDefinition CreateLocal(string name, ITypeReference type)
        {
            if (type == null)
                throw new ArgumentNullException("type");

            return CurrentScope.CreateLocal(name ?? "l", type);
        }

        /// <summary>
        /// Returns null when the symbol has no slot, which callers use to fall back to a default
        /// value.
        /// </summary>
        public IExpression GetExpression(object symbol)
        {
            if (symbol == null)
                throw new ArgumentNullException("symbol");

            var scope = CurrentScope;
            return scope.GetSlot(symbol)?.Read(scope);
        }

        /// <summary>
        /// Binds to an expression rather than a slot, in the current scope.
        /// </summary>
        public void Bind(object symbol, IExpression expression)
        {
            if (symbol == null)
                throw new ArgumentNullException("symbol");
            if (expression == null)
                throw new ArgumentNullException("expression");

            CurrentScope.Bind(symbol, expression);
        }

        /// <summary>
        /// Resolves through ParameterMap, so generic parameters of this compilation map to their
        /// CCI counterparts.
        /// </summary>
        public ITypeReference GetType(ITypeSymbol type)
        {
            if (type == null)
                throw new ArgumentNullException("type");

            return CurrentScope.Compilation.GetCciType(type, ParameterMap);
        }

        public ITypeReference GetType(System.Type clrType)
        {
            if (clrType == null)
                throw new ArgumentNullException("clrType");

            return CurrentScope.Compilation.GetCciType(clrType);
        }

        public ITypeReference GetReturnType(IPatchSymbol patch)
        {
            return CurrentScope.Compilation.GetReturnType(patch, ParameterMap);
        }

        public ITypeSymbol GetTypeSymbol(ITypeReference type)
        {
            if (type == null)
                throw new ArgumentNullException("type");

            // The reverse lookup searches the symbols of the current scope's document.
            return CurrentScope.Compilation.GetVlType(type, Scope.Document.DocumentSymbols);
        }

        public IFieldReference GetField(IFieldDefinitionSymbol field)
        {
            if (field == null)
                throw new ArgumentNullException("field");

            return CurrentScope.Compilation.GetCciField(field);
        }

        /// <summary>
        /// The two Default overloads differ only in whether the type is given as a VL symbol or a
        /// CCI reference.
        /// </summary>
        public IExpression Default(ITypeSymbol type)
        {
            return CurrentScope.ExpressionBuilder.GetDefaultValueExpression(type);
        }

        public IExpression Default(ITypeReference type)
        {
            return CurrentScope.ExpressionBuilder.GetDefaultValueExpression(type);
        }

        /// <summary>
        /// Unlike the type-only overloads, this one uses the hub's own value when it has one,
        /// falling back to the type's default.
        /// </summary>
        public IExpression Default(IDataHubSymbol hub, ITypeSymbol type)
        {
            return CurrentScope.ExpressionBuilder.GetValueOrDefaultExpression(hub, type);
        }

        public IExpression Constant(ICompileTimeValueSymbol value)
        {
            return CurrentScope.ExpressionBuilder.GetValueOrDefaultExpression(value, value.Type);
        }

        public IExpression Call(IOperationDefinitionSymbol operation, IReadOnlyDictionary<IPinDefinitionSymbol, IExpression> arguments)
        {
            return CurrentScope.ExpressionBuilder.GetCallOperationExpression(operation, arguments);
        }

        #endregion


        /// <summary>
        /// Throws when the slot is null, and emits nothing for a pad whose tracing id is 0.
        /// </summary>
        void Trace(Slot tracer, bool enter, IPadSymbol pad, Slot slot)
        {
            if (slot == null)
                throw new ArgumentNullException("slot");

            var id = pad.TracingId;
            if (id > 0)
            {
                Trace(tracer, enter, id, null, new KeyValuePair<uint, Slot>(id, slot));
            }
        }


        /// <summary>
        /// The cast picks the enumerable overload so this params overload does not call itself.
        /// </summary>
        void Trace(Slot tracer, bool enter, uint id, string fragmentName, params KeyValuePair<uint, Slot>[] arguments)
        {
            Trace(tracer, enter, id, fragmentName, (IEnumerable<KeyValuePair<uint, Slot>>)arguments);
        }


        /// <summary>
        /// Splits tracing into one statement, or, when the argument count exceeds
        /// Host.MaxTraceArgumentCount, into one statement per chunk of at most that many arguments.
        /// Every chunk carries the same enter flag, id and fragment name. Statements the host
        /// cannot build are dropped. Duplicate ids within one call make ToDictionary throw.
        /// </summary>
        void Trace(Slot tracer, bool enter, uint id, string fragmentName, IEnumerable<KeyValuePair<uint, Slot>> arguments)
        {
            // Materializing once keeps the lazy queries from running GetSlot again for the count
            // and the split.
            var argList = arguments as IReadOnlyList<KeyValuePair<uint, Slot>> ?? arguments.ToList();
            if (argList.Count <= Host.MaxTraceArgumentCount)
            {
                var statement = GetTraceStatement(tracer, enter, id, fragmentName, argList.ToDictionary(a => a.Key, a => a.Value));
                if (statement != null)
                {
                    CurrentBlock.Statements.Add(statement);
                }
            }
            else
            {
                // We run out of parameters, break the tracing into multiple smaller statements
                foreach (var args in argList.Buffer(Host.MaxTraceArgumentCount).OfType<IReadOnlyList<KeyValuePair<uint, Slot>>>())
                {
                    var statement = GetTraceStatement(tracer, enter, id, fragmentName, args.ToDictionary(a => a.Key, a => a.Value));
                    if (statement != null)
                    {
                        CurrentBlock.Statements.Add(statement);
                    }
                }
            }
        }


        /// <summary>
        /// Builds one call on the tracer. Its arguments are the enter flag, the id, the fragment
        /// name and the instance, followed by one pair per traced slot: the slot's id as a
        /// constant, then a ref to the slot's address. With two slots the list holds 4 + 4 = 8
        /// expressions. Returns null when there is nothing to report or no trace method matches the
        /// argument count and slot types.
        /// </summary>
        IStatement GetTraceStatement(Slot tracer, bool enter, uint id, string fragmentName, Dictionary<uint, Slot> arguments)
        {
            if (id == 0 && arguments.Count == 0)
                return null;

            var method = Host.GetTraceMethod(arguments.Count, arguments.Select(a => a.Value.Type));
            if (method == null)
                return null;

            var fragmentArguments = new List<IExpression>(arguments.Count + 4);
            fragmentArguments.Add(new CompileTimeConstant { Type = Host.PlatformType.SystemBoolean, Value = enter });
            fragmentArguments.Add(new CompileTimeConstant { Type = Host.PlatformType.SystemUInt32, Value = id });
            fragmentArguments.Add(new CompileTimeConstant { Type = Host.PlatformType.SystemString, Value = fragmentName });
            fragmentArguments.Add(Instance ?? new CompileTimeConstant { Type = Host.VLObjectInterfaceType, Value = null });
            foreach (var kvp in arguments)
            {
                fragmentArguments.Add(new CompileTimeConstant { Type = Host.PlatformType.SystemUInt32, Value = kvp.Key });
                fragmentArguments.Add(new RefArgument { Expression = (IAddressableExpression)kvp.Value.GetAddress(CurrentScope), Type = kvp.Value.Type });
            }
            
            // The tracer slot's current value is the receiver; staticness and return type come
            // from the method the host selected.
            return new ExpressionStatement
            {
                Expression = new MethodCall
                {
                    ThisArgument = tracer.Read(CurrentScope),
                    Arguments = fragmentArguments,
                    IsStaticCall = method.IsStatic,
                    MethodToCall = method,
                    Type = method.Type
                }
            };
        }

        /// <summary>
        /// Emits the application of one operation node once its CCI member is known. The node's
        /// pins are mapped to parameters, the call or field access is built, and results and state
        /// are bound back onto the node's outputs in the current scope of the owning PatchBuilder.
        /// </summary>
        public class OperationApplicationBuilder : MetadataVisitor
        {
            readonly PatchBuilder PatchBuilder;
            readonly IPatchSymbol SubPatch;
            readonly INodeSymbol Operation;

            public OperationApplicationBuilder(PatchBuilder patchBuilder, IPatchSymbol subPatch, INodeSymbol operation)
            {
                this.PatchBuilder = patchBuilder;
                this.SubPatch = subPatch;
                this.Operation = operation;
            }

            /// <summary>
            /// Routes by member kind. A built-in method on an array type goes to VisitArrayMember,
            /// any other built-in method to the operator visitor, and every remaining member is
            /// dispatched as a reference, which reaches the method or field visitor.
            /// </summary>
            public void Build(ITypeMemberReference typeMemberReference)
            {
                var method = typeMemberReference as BuiltInMethodDefinition;
                if (method != null)
                {
                    var arrayType = method.ContainingType as IArrayType;
                    if (arrayType != null)
                    {
                        VisitArrayMember(method);
                    }
                    else
                    {
                        Visit(method);
                    }
                }
                else
                {
                    typeMemberReference.DispatchAsReference(this);
                }
            }

            /// <summary>
            /// For imported node definitions, returns their parameter-to-pin map and sets
            /// uninstantiate to true. For patched methods, returns the map of the uninstantiated,
            /// unspecialized method. Otherwise returns an empty array.
            /// </summary>
            private ImmutableArray<IPinDefinitionSymbol> GetParameterPinDefinitionMap(IMethodDefinition method, out bool uninstantiate)
            {
                var importedDefinition = Operation.NodeDefinition.UninstantiateAndUnforward() as ImportedNodeDefinitionSymbol;
                if (importedDefinition != null)
                {                    
                    uninstantiate = true;
                    return importedDefinition.ParameterPinMap;
                }

                uninstantiate = false;

                var patchedMethod = MemberHelper.UninstantiateAndUnspecialize(method) as PatchedMethodDefinition;
                if (patchedMethod != null)
                {
                    return patchedMethod.ParameterPinMap;
                }

                return ImmutableArray<IPinDefinitionSymbol>.Empty;
            }

            /// <summary>
            /// Returns, for each parameter index of the operation, the node pins whose definition
            /// matches that parameter: one pin for a single pin, several for a pin group, none when
            /// no pin maps to it.
            /// </summary>
            IPinSymbol[][] GetParameterPinMap(IMethodDefinition method)
            {
                var pinMap = Helpers.GetParameterPinDefinitionMap((IOperationDefinitionSymbol)Operation.NodeDefinition, PatchBuilder.Scope.Compilation);
                var pinLookup = Operation.Pins.ToLookup(p => p.Definition, p => p);
                return pinMap.Select(p => pinLookup[p].ToArray()).ToArray();
            }

            /// <summary>
            /// For each parameter, emits an argument taken from its pins, then builds a constructor
            /// or method call. An instance call targets the state input by reference. The return
            /// value is bound to the last output that still has no slot. Finally the state output
            /// is flushed and pin-group outputs are materialized.
            /// </summary>
            public override void Visit(IMethodReference methodReference)
            {
                var scope = PatchBuilder.CurrentScope;
                var statements = scope.Block.Statements;
                var host = PatchBuilder.Host;

                var parameterList = new List<IExpression>((int)methodReference.ParameterCount);
                var methodReferenceDefinition = methodReference.ResolvedMethod;
                var pinMap = GetParameterPinMap(methodReferenceDefinition);

                foreach (var p in methodReferenceDefinition.Parameters)
                {
                    var pins = pinMap[p.Index];
                    // A parameter with no pin still needs an argument: out parameters write into a
                    // fresh throwaway local, and other parameters get the type's default, passed
                    // by ref when the parameter is by-reference.
                    if (pins.Length == 0)
                    {
                        if (p.IsOut())
                        {
                            var local = scope.CreateLocalSlot(p.Name.Value, p.Type);
                            var unused = new OutArgument { Expression = (ITargetExpression)local.IndirectWrite(scope), Type = p.Type };
                            parameterList.Add(unused);
                        }
                        else
                        {
                            var value = PatchBuilder.Default(p.Type);
                            if (p.IsByReference)
                            {
                                value = new RefArgument { Expression = Expr.GetAddressableExpression(value, host.InternFactory), Type = p.Type };
                            }
                            parameterList.Add(value);
                        }
                        continue;
                    }

                    // When the first pin belongs to a group, the whole group forms one argument.
                    // An out parameter writes to a local that is then bound to the group's output
                    // pins, while an input is collected by BindInputGroup.
                    if (pins[0].Definition.PinGroupKind != PinGroupKind.SingleInput)
                    {
                        var pinGroup = pins[0].Definition;

                        if (p.IsOut())
                        {
                            var local = scope.CreateLocalSlot(p.Name.Value, p.Type);
                            var arg = new OutArgument() { Expression = (ITargetExpression)local.IndirectWrite(scope), Type = p.Type };
                            parameterList.Add(arg);

                            Expr.BindOutputGroup(PatchBuilder, Operation, pinGroup, local.Read(scope));
                        }
                        else
                        {
                            var arg = Expr.BindInputGroup(PatchBuilder, Operation, pinGroup);
                            parameterList.Add(arg);
                        }
                    }
                    else
                    {
                        var pinSymbol = pins[0];

                        if (p.IsOut())
                        {
                            // Redefinition is forced so the out argument writes into a slot owned
                            // by this pin, and the pin then reads the value the call produced.
                            var local = scope.EnsureSlot(pinSymbol, pinSymbol.Type, forceRedefinition: true, patchCompiler: PatchBuilder);
                            var arg = new OutArgument { Expression = (ITargetExpression)local.IndirectWrite(scope), Type = p.Type };
                            parameterList.Add(arg);
                        }
                        else
                        {
                            // An unbound input falls back to the parameter's default. A value-type
                            // value passed to a reference-type parameter is boxed, and
                            // by-reference parameters get the address of the value.
                            var value = PatchBuilder.GetExpression(pinSymbol) ?? PatchBuilder.Default(p.Type);
                            if (value.Type.IsValueType && !p.Type.IsValueType)
                            {
                                value = Expr.Box(value, host.PlatformType);
                            }

                            if (p.IsByReference)
                            {
                                value = new RefArgument { Expression = Expr.GetAddressableExpression(value, host.InternFactory), Type = p.Type };
                            }

                            parameterList.Add(value);
                        }
                    }
                }

                ConstructorOrMethodCall result;
                if (methodReferenceDefinition.IsConstructor)
                {
                    result = new CreateObjectInstance
                    {
                        Arguments = parameterList,
                        MethodToCall = methodReference,
                        Type = methodReferenceDefinition.ContainingType
                    };
                }
                else
                {
                    result = new MethodCall
                    {
                        Arguments = parameterList,
                        MethodToCall = methodReference,
                        Type = methodReferenceDefinition.Type,
                        IsStaticCall = methodReferenceDefinition.IsStatic,
                        IsVirtualCall = methodReferenceDefinition.IsVirtual
                    };
                }

                // Wrap invocation target inside a pass-by-ref wrapper so we can mutate it
                var methodCall = result as MethodCall;
                // Instance calls use the node's one state input as receiver; Single throws when
                // there is none or more than one.
                if (methodCall != null && !methodCall.IsStaticCall)
                {
                    var target = Operation.Inputs.Single(p => p.IsState);
                    var targetSlot = scope.GetSlot(target);
                    // An uncached receiver slot is first written into a slot bound to the pin, so
                    // the by-ref receiver refers to storage the pin stays bound to and mutations
                    // by the call remain visible.
                    if (!targetSlot.IsCached)
                    {
                        targetSlot = scope.EnsureSlotAndWrite(target, target.Type, targetSlot.Read(scope), PatchBuilder);
                    }
                    var targetType = targetSlot.Type.ResolvedType;
                    // Value-type receivers are called non-virtually and reference types virtually,
                    // overriding the flag taken from the method definition.
                    methodCall.IsVirtualCall = !targetType.IsValueType;
                    methodCall.ThisArgument = Expr.WrapThisArgument(targetSlot.Read(scope), host.InternFactory);
                }

                if (!methodReferenceDefinition.IsConstructor && Helpers.IsSame(methodReferenceDefinition.Type, host.PlatformType.SystemVoid))
                {
                    // method returns void
                    Expr.Add(statements, result);
                }
                else
                {
                    // Outputs filled by out arguments already have slots, so the return value goes
                    // to the last output without one. If outputs A and B exist and only A got a
                    // slot from an out argument, the result binds to B.
                    var local = Expr.DefineLocal(PatchBuilder, statements, "result", result);

                    var lastOutput = Operation
                        .Outputs
                        .LastOrDefault(p => scope.GetSlot(p) == null);

                    if (lastOutput != null)
                    {
                        var definition = lastOutput.Definition;
                        if (definition.PinGroupKind != PinGroupKind.SingleInput)
                        {
                            Expr.BindOutputGroup(PatchBuilder, Operation, definition, local);
                        }
                        else
                        {
                            PatchBuilder.Bind(lastOutput, local);
                        }
                    }
                }

                // Flush state
                var outputStateParameter = Operation.GetStateOutput();
                // When no step bound the state output, it is bound to the input state's value,
                // since an instance call mutates its receiver in place.
                if (outputStateParameter != null && scope.GetSlot(outputStateParameter) == null)
                {
                    var inputState = Operation.GetStateInput();
                    var stateValue = Expr.GetExpressionOrDefault(this.PatchBuilder, inputState);
                    PatchBuilder.Bind(outputStateParameter, stateValue);
                }

                // Bind output pin group pins
                foreach (var o in Operation.Outputs)
                {
                    if (o.IsPinGroupPin)
                    {
                        var expr = Expr.GetExpressionOrDefault(this.PatchBuilder, o);
                        if (!(expr is IBoundExpression))
                        {
                            var returnType = this.PatchBuilder.GetType(o.Type).ResolvedType;
                            var local = Expr.DefineLocal(this.PatchBuilder, statements, o.GetNameForTextualCode(), Expr.Convert(expr, returnType, this.PatchBuilder, true));
                            this.PatchBuilder.Bind(o, local);
                        }
                    }
                }
            }

            /// <summary>
            /// Reads or writes a field. The first input, when there is one, supplies the target,
            /// and an imported field-set definition selects writing. Otherwise the field value is
            /// written into the first non-state output. The state output is then forwarded from the
            /// target slot.
            /// </summary>
            public override void Visit(IFieldReference fieldReference)
            {
                var scope = PatchBuilder.CurrentScope;

                Slot thisSlot = null;
                var inputState = Operation.Inputs.FirstOrDefault();
                if (inputState != null)
                {
                    thisSlot = scope.GetSlot(inputState);
                }

                var field = new FieldSlot(scope.Host, fieldReference.ResolvedField, thisSlot);

                var isSetOperation = Operation.NodeDefinition.UninstantiateAndUnforward() is ImportedFieldSetNodeDefinitionSymbol;
                if (isSetOperation)
                {
                    var value = Operation.Inputs.FirstOrDefault(p => !p.IsState);
                    var argument = scope.GetSlot(value);
                    field.WriteToBlock(scope, argument.Read(scope), this.PatchBuilder);
                }
                else
                {
                    var result = Operation.Outputs.FirstOrDefault(p => !p.IsState);
                    scope.EnsureSlotAndWrite(result, result.Type, field.Read(scope), this.PatchBuilder);
                }

                var so = Operation.GetStateOutput();
                if (so != null && thisSlot != null)
                {
                    scope.Forward(so, thisSlot, this.PatchBuilder);
                }
            }

            /// <summary>
            /// Compiles built-in operators. Two parameters mean a binary operation on the first two
            /// inputs, anything else a unary one on the first input. The node must have exactly one
            /// output, whose type picks between a primitive CCI operator and a call to an operator
            /// method.
            /// </summary>
            public void Visit(BuiltInMethodDefinition methodDefinition)
            {
                var host = PatchBuilder.Host;
                var inputs = Operation.Inputs.ToArray();
                var output = Operation.Outputs.Single();

                var type = output.Type;
                var returnType = this.PatchBuilder.GetType(type);
                var methodName = methodDefinition.Name;

                Expression result;
                if (methodDefinition.ParameterCount == 2)
                {
                    var left = this.PatchBuilder.GetExpression(inputs[0]);
                    var right = this.PatchBuilder.GetExpression(inputs[1]);

                    // The check uses the output type, so a comparison such as op_GreaterThan on
                    // two numbers qualifies because its output is Boolean.
                    if (type.IsBoolean() || type.IsNumeric() || type.IsEnum() || type.IsChar())
                    {
                        BinaryOperation operation = null;

                        if (methodName == host.NameTable.OpAddition)
                            operation = new Addition();
                        else if (methodName == host.NameTable.OpSubtraction)
                            operation = new Subtraction();
                        else if (methodName == host.NameTable.OpMultiply)
                            operation = new Multiplication();
                        else if (methodName == host.NameTable.OpDivision || methodName == host.NameTable.OpIntegerDivision)
                            operation = new Division();
                        else if (methodName == host.NameTable.OpModulus)
                            operation = new Modulus();
                        else if (methodName == host.NameTable.OpGreaterThan)
                            operation = new GreaterThan();
                        else if (methodName == host.NameTable.OpGreaterThanOrEqual)
                            operation = new GreaterThanOrEqual();
                        else if (methodName == host.NameTable.OpEquality)
                            operation = new Equality();
                        else if (methodName == host.NameTable.OpInequality)
                            operation = new NotEquality();
                        else if (methodName == host.NameTable.OpLessThanOrEqual)
                            operation = new LessThanOrEqual();
                        else if (methodName == host.NameTable.OpLessThan)
                            operation = new LessThan();
                        else if (methodName == host.NameTable.OpBitwiseAnd)
                            operation = new BitwiseAnd();
                        else if (methodName == host.NameTable.OpBitwiseOr)
                            operation = new BitwiseOr();
                        else if (methodName == host.NameTable.OpExclusiveOr)
                            operation = new ExclusiveOr();
                        else if (methodName == host.NameTable.OpLeftShift)
                            operation = new LeftShift();
                        else if (methodName == host.NameTable.OpRightShift)
                            operation = new RightShift();
                        else
                            throw new Exception(string.Format("Cannot compile binary operation {0}.", methodName));

                        operation.LeftOperand = left;
                        operation.RightOperand = right;
                        operation.Type = returnType;
                        result = operation;
                    }
                    else
                    {
                        // First tries a static method with the operator's name on the return type,
                        // taking two parameters of that type. If it does not resolve, the name
                        // without "op_" is looked up on the left operand's type; op_Addition, for
                        // example, becomes Addition.
                        IMethodReference fallbackMethod = new MethodReference(host, returnType, CallingConvention.Default, returnType, methodName, 0, returnType, returnType);
                        if (fallbackMethod.ResolvedMethod is Dummy)
                        {
                            var trim = methodName.Value.Replace("op_", "");
                            fallbackMethod = Helpers.GetMethod(left.Type.ResolvedType, host.NameTable.GetNameFor(trim), left.Type, right.Type);
                            if (fallbackMethod is Dummy)
                            {
                                System.Diagnostics.Trace.TraceError("Couldn't find fallback method for operation {0}.", methodName.Value);
                                // With no method found, the error is logged and the output is left
                                // unbound.
                                return;
                            }
                        }

                        result = new MethodCall
                        {
                            Arguments = new List<IExpression> { left, right },
                            IsStaticCall = true,
                            MethodToCall = fallbackMethod,
                            Type = returnType
                        };
                    }
                }
                else
                {
                    var value = this.PatchBuilder.GetExpression(inputs[0]);
                    if (type.IsBoolean() || type.IsNumeric() || type.IsEnum() || type.IsChar())
                    {
                        UnaryOperation operation = null;

                        if (methodName == host.NameTable.OpUnaryPlus)
                            operation = new UnaryPlus();
                        else if (methodName == host.NameTable.OpUnaryNegation)
                            operation = new UnaryNegation();
                        else if (methodName == host.NameTable.OpOnesComplement)
                            operation = new OnesComplement();
                        else if (methodName == host.NameTable.OpLogicalNot)
                            operation = new LogicalNot();
                        else
                            throw new Exception(string.Format("Cannot compile unary operation {0}.", methodName));

                        operation.Operand = value;
                        operation.Type = returnType;

                        result = operation;
                    }
                    else
                    {
                        // First tries the operator-named method on the return type; if it does not
                        // resolve, the name without "op_" is looked up on the operand's type,
                        // taking the operand as its only parameter.
                        IMethodReference fallbackMethod = new MethodReference(host, returnType, CallingConvention.Default, returnType, methodName, 0, returnType, returnType);
                        if (fallbackMethod.ResolvedMethod is Dummy)
                        {
                            var trim = methodName.Value.Replace("op_", "");
                            fallbackMethod = Helpers.GetMethod(value.Type.ResolvedType, host.NameTable.GetNameFor(trim), value.Type);
                            if (fallbackMethod is Dummy)
                            {
                                System.Diagnostics.Trace.TraceError("Couldn't find fallback method for operation {0}.", methodName.Value);
                                return;
                            }
                        }

                        result = new MethodCall
                        {
                            Arguments = new List<IExpression> { value },
                            IsStaticCall = true,
                            MethodToCall = fallbackMethod,
                            Type = returnType
                        };
                    }
                }

                // Writes the computed expression into a slot for the single output, creating the
                // slot when needed.
                this.PatchBuilder.CurrentScope.EnsureSlotAndWrite(output, output.Type, result, this.PatchBuilder);
            }

            /// <summary>
            /// Handles array members. The state output is first forwarded from the state input, so
            /// the array passes through unchanged. The index inputs follow the state input, one per
            /// rank: for a rank-2 array the inputs are array, i, j, so the indices are i and j.
            /// </summary>
            public void VisitArrayMember(IMethodReference method)
            {
                var scope = PatchBuilder.CurrentScope;
                
                var stateSlot = scope.GetSlot(Operation.GetStateInput());
                scope.Forward(Operation.GetStateOutput(), stateSlot, PatchBuilder);

                var arrayType = ((IArrayTypeReference)method.ContainingType);
                var rank = arrayType.Rank;

                if (method.Name.Value == "get_Item")
                {
                    var indices = Operation.Inputs.Skip(1).Take((int)rank).Select(i => scope.GetSlot(i)).ToArray();
                    var arraySlot = new ArraySlot(scope.Host, stateSlot, indices);

                    // Output 0 is the forwarded state, so the element value is output 1.
                    var output = Operation.Outputs[1];
                    var outputSlot = scope.GetSlot(output);
                    if (outputSlot != null)
                    {
                        outputSlot.WriteToBlock(scope, arraySlot.Read(scope), this.PatchBuilder);
                    }
                    else
                    {
                        // With no slot yet, the output is bound to the element slot itself, so the
                        // element is read where the output is used rather than copied here.
                        scope.Bind(output, arraySlot);
                    }
                }
                else if (method.Name.Value == "set_Item")
                {
                    var indices = Operation.Inputs.Skip(1).Take((int)rank).Select(i => scope.GetSlot(i)).ToArray();
                    var arraySlot = new ArraySlot(scope.Host, stateSlot, indices);

                    // The value to store is the last input, after the array and its indices.
                    var value = scope.GetSlot(Operation.Inputs.Last());
                    arraySlot.WriteToBlock(scope, value, this.PatchBuilder);
                }
                else if (method.Name.Value == "get_Length")
                {
                    // The length output works like get_Item: it is written into an existing slot
                    // or bound to the count slot, and other member names throw
                    // NotImplementedException.
                    var countSlot = new CollectionCountSlot(scope.Host, stateSlot);
                    var output = Operation.Outputs[1];
                    var outputSlot = scope.GetSlot(output);
                    if (outputSlot != null)
                    {
                        outputSlot.WriteToBlock(scope, countSlot.Read(scope), PatchBuilder);
                    }
                    else
                    {
                        scope.Bind(output, countSlot);
                    }
                }
                else
                    throw new NotImplementedException();
            }
        }
    }
}
