/*
 * Implements the "Cache" region, which runs its inner patch only when its inputs change or Force
 * is set, and otherwise returns the outputs it computed last time. At compile time, Emit writes C#
 * statements around a Manager kept in a persistent slot named after the node. The statements read
 * the slot, create a Manager with default outputs if it is null, and pack the inputs into a value
 * tuple. They compute Has Changed and branch: the changed branch runs the Create and Then patches
 * and stores the new state and outputs, and the unchanged branch only records the inputs.
 * DeconstructOutputs then binds each output control point to a tuple element, and the Manager is
 * written back to the slot. Manager holds the inputs, state and outputs and either mutates itself
 * or returns a copy, depending on copyOnWrite.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using VL.Core;
using VL.Lang.Platforms;
using VL.Lang.Platforms.Roslyn;
using VL.Lang.Symbols;
using VL.Model;
using static Microsoft.CodeAnalysis.CSharp.SyntaxFactory;

namespace VL.Lib.Primitive
{
    /// <summary>
    /// Region plugin that describes the Cache node's pins and metadata and generates its code
    /// through Emit.
    /// </summary>
    public class CacheRegion : NodePluginBase, IRegionPlugin
    {
        const string ForceInputName = "Force";
        const string DisposeOldInstancesName = "Dispose Cached Outputs";
        const string HasChangedOutputName = "Has Changed";

        public CacheRegion(IServiceProvider serviceProvider, IPlatformTypes platformTypes)
        {
            PlatformTypes = platformTypes;

            // Emit reads these pins by position: node.Inputs[0] is Force, node.Inputs[1] is
            // Dispose Cached Outputs and node.Outputs[0] is Has Changed, so this order must stay
            // in step with Emit.
            Inputs = new PinDescription[]
            {
                new PinDescription(ElementKind.Pin | ElementKind.InputDirection, ForceInputName, PlatformTypes.Boolean, null),
                new PinDescription(ElementKind.Pin | ElementKind.InputDirection, DisposeOldInstancesName, PlatformTypes.Boolean, null),
            };

            Outputs = new PinDescription[]
            {
                new PinDescription(ElementKind.Pin | ElementKind.OutputDirection, HasChangedOutputName, PlatformTypes.Boolean, null),
            };
        }

        public override NameAndVersion Name => new NameAndVersion("Cache", null);

        public override string Category => "Primitive";

        public bool ExecutesOnlyOnce => true;

        public bool IsAtomic => true;

        public bool IsSynchronous => true;

        public bool SupportsPins => false;

        public IPlatformTypes PlatformTypes { get; }

        /// <summary>
        /// Kind and ApplicationKinds both come from ChoiceBasedNodeReference.CacheRegionRef, which
        /// ties this plugin to that node reference.
        /// </summary>
        public override ElementKind Kind => ChoiceBasedNodeReference.CacheRegionRef.Kind;

        public IEnumerable<ElementKind> ApplicationKinds => new[] { ChoiceBasedNodeReference.CacheRegionRef.ApplicationKind };

        public override IEnumerable<IPinDescription> Inputs { get; }

        public override IEnumerable<IPinDescription> Outputs { get; }

        /// <summary>
        /// Borrows the patch layout of an IfRegion built with the same platform types; Emit later
        /// looks up the Create and Then patches inside it by name.
        /// </summary>
        public IPatch GetPatchDescription(INode node)
        {
            IPatch ComputePatchDescription()
            {
                var region = new IfRegion(PlatformTypes);
                return region.GetPatchDescription(node);
            }

            // The first call computes the description and stores it in FPatchDescription through
            // InterlockedHelper.Init; later calls return the stored value through the ??.
            return FPatchDescription ?? InterlockedHelper.Init(ref FPatchDescription, ComputePatchDescription());
        }

        IPatch FPatchDescription;

        /// <summary>
        /// Every border control point kind except Channel is allowed.
        /// </summary>
        public ControlPointKind SupportedBorderControlPoints => ControlPointKind.All & ~ControlPointKind.Channel;

        public override string Summary => "Whenever an input value changes the region executes and caches the output values.";

        public override ImmutableArray<string> Tags => ImmutableArray.Create("changed");

        /// <summary>
        /// Only border control points with Default alignment count as cached; any other alignment
        /// returns false.
        /// </summary>
        public bool IsCached(IBorderControlPointSymbol cp)
        {
            if (cp.Alignment != Alignment.Default)
                return false;

            return true;
        }

        public void FilterPins(INodeSymbol node, ref ImmutableArray<IPinDefinitionSymbol> inputs, ref ImmutableArray<IPinDefinitionSymbol> outputs)
        {
        }

        /// <summary>
        /// Emit uses this one filter for the slot's tuple types, the inputs tuple, the default
        /// outputs, the outputs assignment and the deconstruction, so tuple positions line up
        /// everywhere; filtering differently in one place would shift elements.
        /// </summary>
        static IEnumerable<IBorderControlPointSymbol> GetControlPoints(IEnumerable<IBorderControlPointSymbol> controlPoints)
        {
            // Filter out the unused border pins
            return controlPoints.Where(cp => !cp.OuterType.IsUnused);
        }

        /// <summary>
        /// When bcp is non-null, only the manager lookup and the output bindings are emitted.
        /// Otherwise the full read, compare, recompute and write-back sequence is built into
        /// syntaxNodes.
        /// </summary>
        public void Emit(IRoslynPatchCompiler compiler, IPatchSymbol patch, INodeSymbol node, List<StatementSyntax> syntaxNodes, IBorderControlPointSymbol bcp)
        {
            var state = compiler.CurrentState;

            // The slot key includes node.PersistentId, so each Cache node gets its own Manager.
            // Its type is Manager built from the value-tuple types of the used input and output
            // control points. The slot starts out null and is persistent.
            var slot = state.EnsureSlot("__cache_" + node.PersistentId, name =>
            {
                var platformTypes = patch.DocSymbols.PlatformTypes;
                var inputTypes = GetControlPoints(node.InputControlPoints).Select(cp => cp.OuterType);
                var inputState = platformTypes.GetValueTupleType(inputTypes);
                var outputTypes = GetControlPoints(node.OutputControlPoints).Select(cp => cp.OuterType);
                var outputState = platformTypes.GetValueTupleType(outputTypes);
                var managerType = platformTypes.GetTypeSymbol(typeof(Manager<,>)).CreateInstance(inputState, outputState);
                return new Slot(compiler.NameGenerator,
                    name,
                    managerType,
                    doNotCacheType: false,
                    shareInitialization: true,
                    isPersistent: true,
                    defaultValue: SyntaxFactoryUtils.NullLiteralExpression(),
                    creator: node, default);
            });
            var managerExpression = compiler.GenerateLocalName("manager");
            var managerIdentifier = compiler.IdentifierName(managerExpression);

            // Copies the slot value into a local; every later statement works on this local until
            // WriteSlot stores it back.
            syntaxNodes.Add(SyntaxFactoryUtils.LocalDeclarationStatement(managerExpression, state.ReadSlot(slot)));

            // Not a using declaration because the list must live until the final block; it is
            // disposed in finally.
            var isNullStatements = Pooled.GetList<StatementSyntax>();
            try
            {
                // The Select is lazy: compiler.Default may add setup statements to
                // isNullStatements while ToArg enumerates it. Because the argument is built before
                // Add runs, those statements land ahead of the manager creation.
                var arguments = GetControlPoints(node.OutputControlPoints).Select(cp => Argument(compiler.Default(cp.OuterType, isNullStatements.Value)));

                isNullStatements.Value.Add(SyntaxFactoryUtils.AssignmentStatement(managerIdentifier, SyntaxFactoryUtils.ObjectCreationExpression(compiler.GetTypeExpression(slot.Type), Argument(ToArg(arguments)))));

                // Emits `if (manager is null) { ... }`, so default outputs and the new Manager are
                // created only on the first run or after the slot was reset.
                syntaxNodes.Add(IfStatement(IsPatternExpression(managerIdentifier, ConstantPattern(SyntaxFactoryUtils.NullLiteralExpression())), Block(isNullStatements.Value)));

                // The border-control-point path binds outputs from manager.Outputs and returns;
                // finally still disposes isNullStatements.
                if (bcp is object)
                {
                    BindOutputControlPoints(compiler, node, syntaxNodes, managerIdentifier);
                    return;
                }

                // Single throws unless the region node has exactly one patch; Create and Then are
                // looked up inside it by name.
                var updatePatch = node.Patches.Single();

                var whenPatch = updatePatch.Patches.FirstOrDefault(p => p.Name == (string)NameAndVersion.Then);

                var inputNames = compiler.GenerateLocalName("inputs");
                // Builds the inputs tuple from the used input control points. A point without an
                // expression falls back to the default of its outer type, so the tuple arity
                // always matches TInputs.
                syntaxNodes.Add(SyntaxFactoryUtils.LocalDeclarationStatement(inputNames, ToArg(GetControlPoints(node.InputControlPoints).Select(cp => Argument(compiler.GetExpression(cp) ?? compiler.Default(cp.OuterType, null))))));
                var inputsExpr = compiler.IdentifierName(inputNames);

                // Declare the output
                var outputNames = compiler.GenerateLocalName("outputs");
                // Starts from the cached outputs; only the changed branch overwrites this local.
                syntaxNodes.Add(SyntaxFactoryUtils.LocalDeclarationStatement(outputNames, SyntaxFactoryUtils.MemberAccessExpression(managerIdentifier, nameof(Manager<ValueTuple, ValueTuple>.Outputs))));
                var outputsExpr = compiler.IdentifierName(outputNames);

                var forceInputId = node.Inputs[0];
                var disposeInputId = node.Inputs[1];
                var outputId = node.Outputs[0];

                var methodName = nameof(Manager<ValueTuple, ValueTuple>.Update);
                var inputsChangedMethodName = nameof(Manager<ValueTuple, ValueTuple>.InputsChanged);

                var newOutputName = compiler.GenerateLocalName(outputId);
                // Because InputsChanged returns false for an empty inputs tuple, a region with no
                // used inputs recomputes only when Force is true.
                syntaxNodes.Add(SyntaxFactoryUtils.LocalDeclarationStatement(newOutputName,
                    SyntaxFactory.BinaryExpression(SyntaxKind.LogicalOrExpression,
                    compiler.GetExpression(forceInputId),
                    SyntaxFactoryUtils.InvocationExpression(
                        SyntaxFactoryUtils.MemberAccessExpression(managerIdentifier, inputsChangedMethodName),
                        SyntaxFactory.Argument(inputsExpr)))));

                var outputIdentifier = compiler.IdentifierName(newOutputName);
                // Has Changed = Force || manager.InputsChanged(inputs)
                compiler.Bind(outputId, outputIdentifier);

                using var changedStatements = Pooled.GetList<StatementSyntax>();
                using var unchangedStatements = Pooled.GetList<StatementSyntax>();

                var disposeOutputsExpr = compiler.GetExpressionOrDefault(disposeInputId);
                // First statement of the changed branch: when Dispose Cached Outputs is true, the
                // old outputs are disposed before new ones are computed.
                changedStatements.Value.Add(SyntaxFactory.IfStatement(disposeOutputsExpr, SyntaxFactory.ExpressionStatement(SyntaxFactory.InvocationExpression(SyntaxFactoryUtils.MemberAccessExpression(managerIdentifier, nameof(Manager<ValueTuple, ValueTuple>.DisposeOutputs))))));

                // Without a node context copyOnWrite is false and the Manager is updated in place;
                // otherwise NodeContext.IsImmutable decides at run time whether Update returns a
                // copy.
                ExpressionSyntax copyOnWriteExpr = compiler.NodeContext is null ? SyntaxFactoryUtils.LiteralExpression(false) : SyntaxFactoryUtils.MemberAccessExpression(compiler.NodeContext, "IsImmutable");

                // The inner patches get their own state, kept on the stack when the outer state
                // is, otherwise a new heap state for the update patch.
                var innerState = state.IsOnStack ? state.NewStateOnStack() : state.NewStateOnHeap(updatePatch, false);

                using var createStatements = Pooled.GetList<StatementSyntax>();
                using var updateStatements = Pooled.GetList<StatementSyntax>();

                var createPatch = updatePatch.Patches.FirstOrDefault(p => p.Name == (string)NameAndVersion.Create);
                if (createPatch is object)
                {
                    using var _ = compiler.SaveBindings();
                    // Create is compiled before Then into a separate list, so it can be placed
                    // either inside the null-instance check or, when no state is needed, directly
                    // before the update statements.
                    compiler.Compile(createStatements.Value, createPatch, innerState, true, false);
                }

                compiler.Compile(updateStatements.Value, whenPatch, innerState, false, false);

                ExpressionSyntax stateExpr = SyntaxFactoryUtils.DefaultLiteralExpression();
                // With state: it is restored from manager.State and created if null, then the
                // update statements run and the resulting instance becomes the state argument of
                // Update. Without state: slots become locals, Create and Then run on every change,
                // managed slots are disposed, and default is passed as state.
                if (innerState.IsNeeded)
                {
                    changedStatements.Value.Add(SyntaxFactoryUtils.LocalDeclarationStatement(innerState.LocalName, innerState.Restore(SyntaxFactoryUtils.MemberAccessExpression(managerIdentifier, nameof(Manager<ValueTuple, ValueTuple>.State)))));
                    // Create the state instance if there is none yet
                    changedStatements.Value.Add(SyntaxFactory.IfStatement(SyntaxFactory.BinaryExpression(SyntaxKind.EqualsExpression, innerState.Instance, SyntaxFactory.LiteralExpression(SyntaxKind.NullLiteralExpression)),
                        SyntaxFactory.Block(createStatements.Value.StartWith(SyntaxFactoryUtils.AssignmentStatement(innerState.Instance, innerState.CreateInstance(createStatements.Value))))));

                    changedStatements.Value.AddRange(updateStatements.Value);

                    stateExpr = innerState.UpdateInstance(changedStatements.Value, false);
                }
                else
                {
                    innerState.DeclareSlotsAsLocals(changedStatements.Value);

                    // Move back the create statements
                    changedStatements.Value.AddRange(createStatements.Value);
                    // Move back the update statements
                    changedStatements.Value.AddRange(updateStatements.Value);

                    innerState.DisposeManagedSlots(changedStatements.Value);
                }

                // After the inner patch has run, the outputs local is reassigned from the output
                // control points, again defaulting unconnected points.
                changedStatements.Value.Add(SyntaxFactoryUtils.AssignmentStatement(outputsExpr, ToArg(GetControlPoints(node.OutputControlPoints).Select(cp => Argument(compiler.GetExpression(cp) ?? compiler.Default(cp.OuterType, null))))));

                // The result is assigned back because with copyOnWrite Update may return a new
                // Manager instead of this one.
                changedStatements.Value.Add(SyntaxFactoryUtils.AssignmentStatement(managerIdentifier, SyntaxFactoryUtils.InvocationExpression(
                    SyntaxFactoryUtils.MemberAccessExpression(managerIdentifier, methodName),
                    SyntaxFactory.Argument(inputsExpr),
                    SyntaxFactory.Argument(copyOnWriteExpr),
                    SyntaxFactory.Argument(disposeOutputsExpr),
                    SyntaxFactory.Argument(stateExpr),
                    SyntaxFactory.Argument(outputsExpr))));

                // The unchanged branch uses the three-argument Update, which keeps the stored
                // state and outputs and records only the inputs and the dispose flag.
                unchangedStatements.Value.Add(SyntaxFactoryUtils.AssignmentStatement(managerIdentifier, SyntaxFactoryUtils.InvocationExpression(
                    SyntaxFactoryUtils.MemberAccessExpression(managerIdentifier, methodName),
                    SyntaxFactory.Argument(inputsExpr),
                    SyntaxFactory.Argument(copyOnWriteExpr),
                    SyntaxFactory.Argument(disposeOutputsExpr))));

                syntaxNodes.Add(SyntaxFactory.IfStatement(outputIdentifier, SyntaxFactory.Block(changedStatements.Value), SyntaxFactory.ElseClause(SyntaxFactory.Block(unchangedStatements.Value))));

                // The outputs local is deconstructed after the if/else so both branches feed the
                // same bound locals.
                DeconstructOutputs(compiler, node, syntaxNodes, outputsExpr);

                // Stores the possibly new Manager so the next execution compares against these
                // inputs.
                compiler.WriteSlot(syntaxNodes, slot, managerIdentifier);
            }
            finally
            {
                isNullStatements.Dispose();
            }

            // C# has no zero- or one-element tuple literal. So 0 arguments become
            // ValueTuple.Create(), one argument a becomes ValueTuple.Create(a), and two or more
            // (a, b) become a tuple literal, matching the tuple types used for the slot.
            ExpressionSyntax ToArg(IEnumerable<ArgumentSyntax> arguments)
            {
                using var _ = Pooled.ToPooledList(arguments);
                switch (_.Value.Count)
                {
                    case 0:
                        return SyntaxFactory.InvocationExpression(SyntaxFactoryUtils.MemberAccessExpression(compiler.GetTypeExpression(typeof(ValueTuple)), nameof(ValueTuple.Create)));
                    case 1:
                        return SyntaxFactoryUtils.InvocationExpression(SyntaxFactoryUtils.MemberAccessExpression(compiler.GetTypeExpression(typeof(ValueTuple)), nameof(ValueTuple.Create)), _.Value[0]);
                    default:
                        return SyntaxFactoryUtils.TupleExpression(_.Value);
                }
            }
        }

        /// <summary>
        /// Binds outputs straight from manager.Outputs; when the compiler has no current state,
        /// nothing is bound.
        /// </summary>
        void BindOutputControlPoints(IRoslynPatchCompiler compiler, INodeSymbol node, List<StatementSyntax> syntaxNodes, ExpressionSyntax manager)
        {
            if (compiler.CurrentState is null)
                return;

            // Manager outputs
            var outputs = SyntaxFactoryUtils.MemberAccessExpression(manager, nameof(Manager<ValueTuple, ValueTuple>.Outputs));
            DeconstructOutputs(compiler, node, syntaxNodes, outputs);
        }

        /// <summary>
        /// Generates one local per used output control point and binds the point to it. One output
        /// becomes `var x = outputs.Item1;`, and two or more become `var (a, b) = outputs;`.
        /// </summary>
        void DeconstructOutputs(IRoslynPatchCompiler compiler, INodeSymbol node, List<StatementSyntax> syntaxNodes, ExpressionSyntax outputs)
        {
            using (var listOfOutputNames = Pooled.GetList<string>())
            {
                foreach (var cp in GetControlPoints(node.OutputControlPoints))
                {
                    var outputName = compiler.GenerateLocalName(cp.MetadataName);
                    listOfOutputNames.Value.Add(outputName);
                    compiler.Bind(cp, compiler.IdentifierName(outputName));
                }

                switch (listOfOutputNames.Value.Count)
                {
                    // With no used outputs there is nothing to bind.
                    case 0: /* nothing to do */ break;
                    case 1:
                        syntaxNodes.Add(SyntaxFactoryUtils.LocalDeclarationStatement(listOfOutputNames.Value[0], SyntaxFactoryUtils.MemberAccessExpression(outputs, nameof(ValueTuple<object>.Item1))));
                        break;
                    default:
                        syntaxNodes.Add(
                            SyntaxFactoryUtils.AssignmentStatement(
                                SyntaxFactory.DeclarationExpression(
                                    SyntaxFactory.IdentifierName("var"),
                                    SyntaxFactory.ParenthesizedVariableDesignation(
                                        SyntaxFactory.SeparatedList(
                                            listOfOutputNames.Value.Select(n => (VariableDesignationSyntax)SyntaxFactory.SingleVariableDesignation(
                                                SyntaxFactoryUtils.SafeIdentifier(n)))))),
                                outputs));
                        break;
                }
            }
        }

        /// <summary>
        /// Written-out shape, for empty input and output tuples, of the update sequence that Emit
        /// generates: create if null, compare, dispose, recompute, Update, write back.
        /// </summary>
        class Test
        {
            Manager<ValueTuple, ValueTuple> manager;
            void Update()
            {
                var manager = this.manager ?? new Manager<ValueTuple, ValueTuple>(default);
                var inputs = ValueTuple.Create();
                var outputs = manager.Outputs;

                if (manager.InputsChanged(inputs))
                {
                    manager.DisposeOutputs();

                    var state = manager.State ?? new object();

                    outputs = ValueTuple.Create();
                    manager = manager.Update(inputs, false, false, state, outputs);
                }else
                {
                    manager = manager.Update(inputs, false, false);
                }
                this.manager = manager;
            }

            void Dispose()
            {
                manager.Dispose();
            }
        }

        /// <summary>
        /// Caches a value of type <typeparamref name="TOutputs"/> that has been calculated with all the <typeparamref name="TInputs"/> object inputs.
        /// </summary>
        public class Manager<TInputs, TOutputs> : IDisposable
            where TInputs : struct, ITuple, IEquatable<TInputs>
            where TOutputs : struct, ITuple, IEquatable<TOutputs>
        {
            /// <summary>
            /// Inputs, state and outputs from the last Update, plus the flags given to it;
            /// initialized stays false until With runs with its default of true.
            /// </summary>
            TInputs inputs;
            object state;
            TOutputs outputs;
            bool disposeOutputs;
            bool initialized;

            /// <summary>
            /// Only the outputs are set, so initialized is false and the first InputsChanged call
            /// with non-empty inputs returns true.
            /// </summary>
            public Manager(TOutputs outputs)
            {
                this.outputs = outputs;
            }

            Manager(TInputs inputs, object state, TOutputs outputs, bool disposeOutputs, bool initialized)
            {
                this.inputs = inputs;
                this.state = state;
                this.outputs = outputs;
                this.disposeOutputs = disposeOutputs;
                this.initialized = initialized;
            }

            /// <summary>
            /// Caller managed state. Do not dispose.
            /// </summary>
            public object State => state;

            /// <summary>
            /// Caller managed outputs.
            /// </summary>
            public TOutputs Outputs => outputs;

            /// <summary>
            /// Example: stored inputs (1, 2) and new inputs (1, 3) fail Equals, so this returns
            /// true. An empty tuple always returns false, even before the first update.
            /// </summary>
            public bool InputsChanged(TInputs inputs = default)
            {
                if (inputs.Length == 0)
                    return false;

                return !initialized || !this.inputs.Equals(inputs);
            }

            /// <summary>
            /// Runs only after an update. Outputs are reset to default even if disposing them
            /// throws, so they are not disposed twice.
            /// </summary>
            public void DisposeOutputs()
            {
                if (initialized)
                {
                    try
                    {
                        Dispose(outputs);
                    }
                    finally
                    {
                        outputs = default;
                    }
                }
            }

            /// <summary>
            /// Three-argument form keeps the current state and outputs; the five-argument form
            /// replaces them.
            /// </summary>
            public Manager<TInputs, TOutputs> Update(TInputs inputs, bool copyOnWrite, bool disposeOutputs) => With(inputs, state, outputs, copyOnWrite, disposeOutputs);
            public Manager<TInputs, TOutputs> Update(TInputs inputs, bool copyOnWrite, bool disposeOutputs, object state, TOutputs outputs) => With(inputs, state, outputs, copyOnWrite, disposeOutputs);

            /// <summary>
            /// With copyOnWrite, this is returned when nothing differs, with state compared by
            /// reference, and otherwise a new Manager is returned and this one is left unchanged.
            /// Without it, the fields are overwritten and this is returned.
            /// </summary>
            public Manager<TInputs, TOutputs> With(TInputs inputs, object state, TOutputs outputs, bool copyOnWrite, bool disposeOutputs, bool initialized = true)
            {
                if (copyOnWrite)
                {
                    if (initialized == this.initialized && disposeOutputs == this.disposeOutputs && state == this.state && inputs.Equals(this.inputs) && outputs.Equals(this.outputs))
                        return this;

                    return new Manager<TInputs, TOutputs>(inputs, state, outputs, disposeOutputs, initialized);
                }
                else
                {
                    this.inputs = inputs;
                    this.state = state;
                    this.outputs = outputs;
                    this.disposeOutputs = disposeOutputs;
                    this.initialized = initialized;
                    return this;
                }
            }

            /// <summary>
            /// Outputs are disposed only if the last update passed disposeOutputs as true; the
            /// state is always passed to Dispose.
            /// </summary>
            public void Dispose()
            {
                if (disposeOutputs)
                {
                    Dispose(outputs);
                }
                Dispose(state);
            }

            /// <summary>
            /// Disposes IDisposable values directly and walks ITuple elements recursively, so a
            /// boxed value tuple containing disposables, or nested tuples, are cleaned up element
            /// by element. A null value matches neither branch and is ignored.
            /// </summary>
            static void Dispose(object obj)
            {
                if (obj is IDisposable d)
                {
                    d.Dispose();
                }
                else if (obj is ITuple t)
                {
                    for (int i = 0; i < t.Length; i++)
                    {
                        Dispose(t[i]);
                    }
                }
            }
        }
    }
}
