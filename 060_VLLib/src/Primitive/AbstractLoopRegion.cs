/*
 * Generates the C# for a loop region: a loop whose body is the region's Create and Update patches,
 * run once per iteration, with accumulators, input and output splicers, an Index pin, a Keep
 * filter and a Break exit. Derived classes supply the actual loop and input-splicer code through
 * Emit, which hands two callbacks to Compile. Compile gathers statements into four lists:
 * statements, which run before the loop and also receive the final result; start, which holds the
 * loop; inner, the loop body; and end, for finalization. When per-iteration state must survive
 * between frames, it is kept in an ImmutableLifetimeManager stored in a slot of the surrounding
 * state. Output splicer results are kept in slots in the same way.
 */
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Core;
using VL.Lang;
using VL.Lang.Platforms;
using VL.Lang.Platforms.Roslyn;
using VL.Lang.Symbols;
using VL.Model;
using VL.MutableModel;

namespace VL.Lib.Primitive
{
    /// <summary>
    /// Base plugin for loop regions; it declares which control points the region allows, adds type
    /// constraints for its pins and describes the patch layout each region instance gets.
    /// </summary>
    public abstract class AbstractLoopRegion : NodePluginBase, IRegionPlugin, IEmittingPlugin
    {
        public IPlatformTypes PlatformTypes { get; }
        /// <summary>
        /// Type symbol of ImmutableLifetimeManager, used as the slot type in which per-iteration
        /// state objects are kept between frames.
        /// </summary>
        readonly IConcreteTypeSymbol FManagerType;
        /// <summary>
        /// Holds the patch description once GetPatchDescription has built it, so every later call
        /// returns the same object.
        /// </summary>
        IPatch FPatchDescription;

        public AbstractLoopRegion(IPlatformTypes platformTypes)
        {
            PlatformTypes = platformTypes;
            FManagerType = platformTypes.GetTypeSymbol(typeof(Runtime.ImmutableLifetimeManager));
        }

        public override ElementKind Kind => ChoiceBasedNodeReference.ForLoopRegionRef.Kind;

        public IEnumerable<ElementKind> ApplicationKinds
        {
            get
            {
                yield return ChoiceBasedReference.ForLoopRegion.Kind;
            }
        }

        public override string Category => VL.Lang.Symbols.Category.Primitive.Name;

        public bool IsAtomic => true;

        public bool IsSynchronous => true;

        public bool ExecutesOnlyOnce => false;

        public bool SupportsPins => false;

        /// <summary>
        /// Splicers and accumulators are the only border control points allowed, both as inputs and
        /// as outputs.
        /// </summary>
        public ControlPointKind SupportedBorderControlPoints =>
            ControlPointKind.InputSplicer | 
            ControlPointKind.InputAccumulator |
            ControlPointKind.OutputSplicer |
            ControlPointKind.OutputAccumulator;

        public override IEnumerable<IPinDescription> Inputs
        {
            get
            {
                yield break;
            }
        }

        /// <summary>
        /// The region node has one output, the Boolean Break pin, which Compile sets when the body
        /// leaves the loop through its Break pin.
        /// </summary>
        public override IEnumerable<IPinDescription> Outputs
        {
            get
            {
                yield return new PinDescription(ElementKind.OutputPin, "Break", PlatformTypes.Boolean);
            }
        }

        public bool IsCached(IBorderControlPointSymbol cp)
        {
            return false;
        }

        /// <summary>
        /// Yields nothing when the node has no patch. Otherwise it constrains the Index, Keep and
        /// Break pins of every subpatch and the inner and outer types of every control point.
        /// </summary>
        public override IEnumerable<TypeConstraint> GetConstraints(INodeSymbol node)
        {
            var createPatch = node.Patches.FirstOrDefault();
            if (createPatch is null)
                yield break;
            // These are the platform types of the node's document, not the PlatformTypes given to
            // the constructor.
            var platformTypes = node.DocSymbols.PlatformTypes;

            foreach (var subpatch in createPatch.Patches)
            {
                // The Index pin is at least an Int32
                foreach (var pin in subpatch.Inputs)
                {
                    if (pin.Name == "Index")
                        yield return new TypeConstraint(pin.Type, platformTypes.Integer32, TypeConstraintRelation.SubTypeOf, pin, ConstraintReason.NodeIO);
                }

                // The Keep and Break pins should be bool
                foreach (var pin in subpatch.Outputs)
                {
                    if (pin.Name == "Keep" || pin.Name == "Break")
                        yield return new TypeConstraint(pin.Type, platformTypes.Boolean, TypeConstraintRelation.SubTypeOf, pin, ConstraintReason.NodeIO);
                }
            }

            foreach (var cp in node.ControlPoints)
            {
                // A splicer aligned Behind is treated as an input splicer; any other splicer is
                // treated as an output splicer.
                if (cp.IsSplicer)
                {
                    if (cp.Alignment == Alignment.Behind)
                    {
                        // An input splicer can be converted to a sequence of its inner type
                        var seq = this is ForeachLoopRegion ? platformTypes.Sequence : platformTypes.IReadOnlyList;
                        yield return new TypeConstraint(cp.OuterType, seq.CreateInstance(cp.InnerType), TypeConstraintRelation.Assignable, cp, ConstraintReason.InnerOuterType);
                    }
                    else
                    {
                        // An output splicer is a Spread of its inner type
                        yield return new TypeConstraint(cp.OuterType, platformTypes.Spread.CreateInstance(cp.InnerType), TypeConstraintRelation.SubTypeOf, cp, ConstraintReason.InnerOuterType);
                    }
                }
                else
                {
                    // An accumulator should have the same inner and outer type
                    yield return new TypeConstraint(cp.OuterType, cp.InnerType, TypeConstraintRelation.SubTypeOf, cp, ConstraintReason.InnerOuterType);
                }
            }
        }

        public void FilterPins(INodeSymbol node, ref ImmutableArray<IPinDefinitionSymbol> inputs, ref ImmutableArray<IPinDefinitionSymbol> outputs)
        {
        }

        /// <summary>
        /// Builds a patch group with an optional Create patch, a required default Update patch and
        /// an optional Destroy patch. Each of them gets a hidden Int32 Index input, and Update also
        /// gets hidden Boolean Keep and Break outputs. Compile treats Keep and Break only when they
        /// are Public, so hidden ones produce no code.
        /// </summary>
        public IPatch GetPatchDescription(INode node)
        {
            return InterlockedHelper.CacheNoLock(ref FPatchDescription,
                    () =>
                    {
                        var group = new Patch(ElementKind.PatchGroup, null, null);

                        var create = new Patch(ElementKind.PatchNode, group, NameAndVersion.Create)
                        {
                            IsOptional = true
                        };
                        create.Children.Add(new Pin(ElementKind.InputPin, create, "Index")
                        {
                            TypeAnnotation = TypeReference.Integer32Ref,
                            Visibility = PinVisibility.Hidden
                        });
                        group.Children.Add(create);

                        var update = new Patch(ElementKind.PatchNode, group, NameAndVersion.Update)
                        {
                            IsOptional = false,
                            IsDefault = true
                        };
                        update.Children.Add(new Pin(ElementKind.InputPin, update, "Index")
                        {
                            TypeAnnotation = TypeReference.Integer32Ref,
                            Visibility = PinVisibility.Hidden
                        });
                        update.Children.Add(new Pin(ElementKind.OutputPin, update, "Keep")
                        {
                            TypeAnnotation = TypeReference.BooleanRef,
                            Visibility = PinVisibility.Hidden
                        });
                        update.Children.Add(new Pin(ElementKind.OutputPin, update, "Break")
                        {
                            TypeAnnotation = TypeReference.BooleanRef,
                            Visibility = PinVisibility.Hidden
                        });
                        group.Children.Add(update);

                        var destroy = new Patch(ElementKind.PatchNode, group, NameAndVersion.Destroy)
                        {
                            IsOptional = true
                        };
                        destroy.Children.Add(new Pin(ElementKind.InputPin, destroy, "Index")
                        {
                            TypeAnnotation = TypeReference.Integer32Ref,
                            Visibility = PinVisibility.Hidden
                        });
                        group.Children.Add(destroy);

                        return group;
                    });
        }

        /// <summary>
        /// Derived regions build the concrete loop here, normally by calling Compile with their own
        /// index expression and callbacks.
        /// </summary>
        public abstract void Emit(IRoslynPatchCompiler compiler, IPatchSymbol patch, INodeSymbol node, List<StatementSyntax> syntaxNodes, IBorderControlPointSymbol? cp = null);

        /// <summary>
        /// Passing index as null makes Compile declare and increment its own counter.
        /// insertInputSplicers fills start, end and inner with the splicer code, and insertLoop
        /// must wrap inner into a loop and append that loop to start. Every declaration goes into
        /// statements before the final try/finally, or the plain start statements, are appended.
        /// </summary>
        protected void Compile(
            IRoslynPatchCompiler compiler, 
            IPatchSymbol patch, 
            INodeSymbol node,
            ExpressionSyntax? index,
            /* out */ List<StatementSyntax> statements, 
            Action<List<StatementSyntax>, /* outer start */ List<StatementSyntax>, /* outer end */ List<StatementSyntax> /* inner */> insertInputSplicers, 
            Action<List<StatementSyntax>, /* outer */ List<StatementSyntax> /* outer end */> insertLoop)
        {
            // Single throws if the node does not have exactly one patch, whereas GetConstraints
            // also copes with none.
            var createPatch = node.Patches.Single();
            var patches = createPatch.Patches;

            // Create a slot for each accumulator
            var state = compiler.CurrentState;
            // Every used input accumulator becomes a local holding the incoming value, or the
            // default of its outer type if nothing is connected. The control point is bound to
            // that local, so the body reads the local and the accumulator outputs can write back
            // to it.
            foreach (var cp in node.InputControlPoints)
            {
                if (!cp.IsUnused && cp.IsAccumulator)
                {
                    var value = compiler.GetExpression(cp) ?? compiler.Default(cp.OuterType);
                    var accumulatorName = compiler.GenerateLocalName("accumulator");
                    var accumulator = compiler.IdentifierName(accumulatorName);
                    statements.Add(SyntaxFactoryUtils.LocalDeclarationStatement(compiler.GetTypeExpression(cp.OuterType), accumulatorName, value));
                    compiler.Bind(cp, accumulator);
                }
            }

            var start = new List<StatementSyntax>();
            var inner = new List<StatementSyntax>(1);
            var end = new List<StatementSyntax>();

            // Insert all outer input splicers
            insertInputSplicers(start, end, inner);

            // Records whether the index variable was declared here, so that only this counter is
            // incremented at the end of the body.
            var insertedIndex = false;
            ExpressionSyntax? localIndex = null;
            foreach (var p in patches)
            {
                var indexPin = p.Inputs.FirstOrDefault(p => p.Name == "Index");
                // Every subpatch with an Index pin shares the same counter and the same
                // per-iteration copy, so both are declared at most once.
                if (indexPin is object)
                {
                    // Index value is an integer variable that is incremented once per iteration
                    if (index is null)
                    {
                        var indexName = compiler.GenerateLocalName("i");
                        index = compiler.IdentifierName(indexName);
                        // The counter starts at 0 inside start, so its scope covers the loop that
                        // insertLoop appends there.
                        start.Add(SyntaxFactoryUtils.LocalDeclarationStatement(indexName, SyntaxFactoryUtils.LiteralExpression(0)));
                        insertedIndex = true;
                    }

                    // Inside the loop a local variable is used for 'Index'
                    if (localIndex is null)
                    {
                        var localName = compiler.GenerateLocalName("i_local");
                        localIndex = compiler.IdentifierName(localName);
                        // The body reads a copy of the counter taken at the top of each iteration,
                        // so the increment at the end of the body does not change what Index
                        // showed. For example, in the first iteration i_local is 0, then i++ makes
                        // i 1 for the next one.
                        inner.Add(SyntaxFactoryUtils.LocalDeclarationStatement(localName, index));
                    }

                    compiler.Bind(indexPin, localIndex);
                }
            }

            // Both lists are taken from a pool and released when the method returns, after they
            // have been copied into inner.
            using var patchedCreateNodes = Pooled.GetList<StatementSyntax>();
            using var patchedUpdateNodes = Pooled.GetList<StatementSyntax>();

            // Emit create if we're the creator
            var createState = state.IsOnStack ? state.NewStateOnStack() : state.NewStateOnHeap(createPatch);

            var createNode = patches.FirstOrDefault(p => p.Name == NameAndVersion.Create);
            if (createNode is object)
            {
                // Create is compiled inside a SaveBindings scope that ends with this block, and it
                // is the only compile here that emits patched border nodes.
                using var saveBinding = compiler.SaveBindings();
                compiler.Compile(patchedCreateNodes.Value, createNode, createState, emitPatchedBorderNodes: true, emitUnusedBorderNodes: false);
            }

            // Emit the remaining patches on each loop turn
            var updateNode = patches.FirstOrDefault(p => p.Name == NameAndVersion.Update);
            compiler.Compile(patchedUpdateNodes.Value, updateNode, createState, emitPatchedBorderNodes: false, emitUnusedBorderNodes: false);

            ExpressionSyntax? iteratorVariable = null;

            // Emit state keeping if needed
            if (createState.IsNeeded)
            {
                // 'Retrieve' previous loop state
                var loopStateSlot = state.GetOrCreateSlot("__loop_" + node.PersistentId, FManagerType, isInspectable: true);
                var managerName = compiler.GenerateLocalName("manager");
                var manager = compiler.IdentifierName(managerName);
                // Coalescing with a new manager covers the first frame, when the slot is still
                // empty.
                statements.Add(SyntaxFactoryUtils.LocalDeclarationStatement(managerName,
                    SyntaxFactory.BinaryExpression(SyntaxKind.CoalesceExpression,
                        compiler.ReadSlot(loopStateSlot),
                        SyntaxFactoryUtils.ObjectCreationExpression(compiler.GetTypeExpression(typeof(Runtime.ImmutableLifetimeManager))))));

                // Get the enumerator
                var iteratorName = compiler.GenerateLocalName("iterator");
                iteratorVariable = compiler.IdentifierName(iteratorName);
                statements.Add(SyntaxFactoryUtils.LocalDeclarationStatement(iteratorName,
                    SyntaxFactoryUtils.InvocationExpression(SyntaxFactoryUtils.MemberAccessExpression(manager, "GetIterator"),
                        SyntaxFactory.Argument(compiler.NodeContext))));

                // Store it for next frame
                end.Add(SyntaxFactoryUtils.AssignmentStatement(manager,
                    SyntaxFactory.InvocationExpression(SyntaxFactoryUtils.MemberAccessExpression(iteratorVariable, "Commit"))));
                compiler.WriteSlot(end, loopStateSlot, manager);

                // If needed create the loop state object
                inner.Add(SyntaxFactoryUtils.LocalDeclarationStatement(createState.GetTypeExpression(), createState.LocalName));
                // MoveNext hands over the state object stored from an earlier frame for this
                // iteration. When there is none, the block adds a newly created instance to the
                // iterator together with the patched create statements.
                inner.Add(
                    SyntaxFactory.IfStatement(
                        SyntaxFactory.PrefixUnaryExpression(SyntaxKind.LogicalNotExpression, SyntaxFactoryUtils.InvocationExpression(
                            SyntaxFactoryUtils.MemberAccessExpression(iteratorVariable,
                            "MoveNext"), SyntaxFactoryUtils.Argument(Microsoft.CodeAnalysis.RefKind.Out, createState.Instance))),
                        SyntaxFactory.Block(
                            patchedCreateNodes.Value
                                .StartWith(SyntaxFactory.ExpressionStatement(SyntaxFactoryUtils.InvocationExpression(
                                    SyntaxFactoryUtils.MemberAccessExpression(iteratorVariable, "Add"),
                                    SyntaxFactory.Argument(SyntaxFactoryUtils.AssignmentExpression(createState.Instance, createState.CreateInstance(patchedCreateNodes.Value))))))
                            )));
                inner.AddRange(patchedUpdateNodes.Value);
            }
            else
            {
                // No previous state object needed
                createState.DeclareSlotsAsLocals(inner);
                inner.AddRange(patchedCreateNodes.Value);
                inner.AddRange(patchedUpdateNodes.Value);
                createState.DisposeManagedSlots(inner);
            }

            // Output splicers need to be managed
            var patchedBorderNodes = new List<StatementSyntax>();
            // For each used output splicer, a builder is set up before the loop from the list kept
            // from the previous frame with a starting capacity of 16. Each kept iteration adds the
            // inner value to it, and in the finally block its Commit result becomes the output and
            // is stored back into the slot.
            foreach (var cp in node.OutputControlPoints.Where(cp => cp.IsSplicer))
            {
                if (!cp.IsUnused)
                {
                    var value = compiler.GetExpression(cp) ?? compiler.Default(cp.InnerType);
                    var type = cp.OuterType;

                    // The slot key includes the control point's PersistentId, so each output
                    // splicer keeps its own previous list.
                    var outputListSlot = state.GetOrCreateSlot("__cp_" + cp.PersistentId, type);
                    var outputList = state.ReadSlot(outputListSlot);

                    var capacity = SyntaxFactoryUtils.LiteralExpression(16); // 16 should be a good guess
                    var builderName = compiler.GenerateLocalName("builder");
                    var builder = compiler.IdentifierName(builderName);
                    statements.Add(SyntaxFactoryUtils.LocalDeclarationStatement(builderName, SyntaxFactoryUtils.InvocationExpression(
                        SyntaxFactoryUtils.MemberAccessExpression(
                            compiler.GetTypeExpression(typeof(VL.Core.CompilerServices.CollectionBuilders)),
                            nameof(VL.Core.CompilerServices.CollectionBuilders.GetBuilder)),
                            SyntaxFactory.Argument(outputList),
                            SyntaxFactory.Argument(capacity)
                        )));

                    // These Add calls are collected here rather than put straight into inner, so
                    // the Keep check can wrap them.
                    patchedBorderNodes.Add(SyntaxFactory.ExpressionStatement(
                        SyntaxFactoryUtils.InvocationExpression(
                            SyntaxFactoryUtils.MemberAccessExpression(builder, nameof(ICollection<int>.Add)),
                            SyntaxFactory.Argument(value))));


                    var outputName = compiler.GenerateLocalName("output");
                    var output = compiler.IdentifierName(outputName);
                    statements.Add(SyntaxFactoryUtils.LocalDeclarationStatement(compiler.GetTypeExpression(type), outputName));
                    end.Add(SyntaxFactoryUtils.AssignmentStatement(output, SyntaxFactory.InvocationExpression(
                        SyntaxFactoryUtils
                        .MemberAccessExpression(builder, "Commit"))));

                    compiler.Bind(cp, output);
                    compiler.WriteSlot(end, outputListSlot, output);
                }
            }

            // Call update after all patched statements have been inserted
            if (iteratorVariable is object)
            {
                // Update is called after create, update and the accumulator reads are in the body
                // but before the Keep check, so it receives the state after this iteration's work.
                inner.Add(SyntaxFactory.ExpressionStatement(SyntaxFactoryUtils.InvocationExpression(SyntaxFactoryUtils.MemberAccessExpression(iteratorVariable, "Update"),
                    SyntaxFactory.Argument(createState.UpdateInstance(inner, false)))));
            }

            // Only collect outputs of kept iterations, drop the state of the others
            var keepOutput = updateNode!.Outputs.FirstOrDefault(p => p.Name == "Keep" && p.Visibility == PinVisibility.Public);
            if (keepOutput is object)
            {
                StatementSyntax? removeFromState = null;
                if (iteratorVariable is object)
                    removeFromState = SyntaxFactory.ExpressionStatement(SyntaxFactory.InvocationExpression(SyntaxFactoryUtils.MemberAccessExpression(iteratorVariable, "Remove")));

                var keepStatement = SyntaxFactory.IfStatement(compiler.GetExpressionOrClrDefault(keepOutput),
                    SyntaxFactory.Block(patchedBorderNodes),
                    removeFromState is object ? SyntaxFactory.ElseClause(removeFromState) : default);

                inner.Add(keepStatement);
            }
            else
            {
                // Without a Keep pin, every iteration adds to the output splicers.
                inner.AddRange(patchedBorderNodes);
            }

            // Bind accumulator outputs
            foreach (var cp in node.OutputControlPoints.Where(cp => cp.IsAccumulator))
            {
                if (!cp.IsUnused)
                {
                    var value = compiler.GetExpression(cp) ?? compiler.Default(cp.InnerType);
                    ExpressionSyntax output;
                    var counterPart = cp.CounterPart;
                    if (counterPart is object && !counterPart.IsUnused)
                    {
                        output = compiler.GetExpression(counterPart);
                    }
                    else
                    {
                        var accumulatorName = compiler.GenerateLocalName("accumulator");
                        output = compiler.IdentifierName(accumulatorName);
                        statements.Add(SyntaxFactoryUtils.LocalDeclarationStatement(accumulatorName, compiler.Default(cp.InnerType)));
                    }

                    // The comparison of the generated text skips a self-assignment, such as
                    // assigning accumulator_1 to itself when nothing inside changes the value.
                    if (value.ToString() != output.ToString())
                        inner.Add(SyntaxFactoryUtils.AssignmentStatement(output, value));
                    compiler.Bind(cp, output);
                }
            }

            // Bind break flag output
            ExpressionSyntax? breakOutputVariable = null;
            var breakOutputPin = node.Outputs.FirstOrDefault(p => p.Name == "Break");
            if (breakOutputPin is object)
            {
                // The breakOutput local, starting at false, is only declared when the Break output
                // is connected or tracing is on.
                if (breakOutputPin.IsConnected || compiler.IsTracingEnabled)
                {
                    var output = compiler.GenerateLocalName("breakOutput");
                    breakOutputVariable = compiler.IdentifierName(output);
                    statements.Add(SyntaxFactoryUtils.LocalDeclarationStatement(output, compiler.Default(PlatformTypes.Boolean)));
                    compiler.Bind(breakOutputPin, breakOutputVariable);
                }
            }

            // Emit break if needed
            var breakPin = updateNode.Outputs.FirstOrDefault(p => p.Name == "Break" && p.Visibility == PinVisibility.Public);
            if (breakPin is object)
            {
                // If something depends on the break flag
                if (breakPin.IsConnected || compiler.IsTracingEnabled)
                {
                    var value = compiler.GetExpressionOrDefault(breakPin);
                    using var breakStatements = Pooled.GetList<StatementSyntax>();
                    if (breakOutputVariable is object)
                    {
                        breakStatements.Value.Add(SyntaxFactoryUtils.AssignmentStatement(breakOutputVariable, value));
                    }
                    breakStatements.Value.Add(SyntaxFactory.BreakStatement());
                    inner.Add(SyntaxFactory.IfStatement(value, SyntaxFactory.Block(breakStatements.Value)));
                }
            }

            // Increment index at the end of the loop
            if (insertedIndex)
            {
                inner.Add(SyntaxFactory.ExpressionStatement(GetIncrementIndex(index!)));
            }

            // Emit the main loop, while loop inside or outside the body try block
            insertLoop(inner, start);
            // Without a try/finally around it, the start statements are added as they are. break
            // only leaves the loop, so the end statements still run after it.
            if (end.Count > 0) // Only wrap in try/finally if there is something to finalize
            {
                statements.Add(SyntaxFactory.TryStatement(SyntaxFactory.Block(start), default, SyntaxFactory.FinallyClause(SyntaxFactory.Block(end))));
            }
            else
            {
                statements.AddRange(start);
            }
        }

        /// <summary>
        /// Builds the expression index++ for the given index expression.
        /// </summary>
        protected ExpressionSyntax GetIncrementIndex(ExpressionSyntax index)
        {
            return
                SyntaxFactory.PostfixUnaryExpression(
                    SyntaxKind.PostIncrementExpression,
                    index);
        }
    }
}
