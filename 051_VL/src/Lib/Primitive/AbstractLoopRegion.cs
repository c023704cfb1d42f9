/*
 * Describes loop regions to the VL compiler and generates their C# source text. The node has a
 * Break output, accepts only accumulator and splicer border control points, and gets type
 * constraints tying Index, Keep and Break pins and control points to types. Its body is a cached
 * patch description with optional Create and Dispose subpatches and a default Update subpatch.
 * Derived regions call the protected Compile with an index expression and two callbacks; Compile
 * fills pooled builders for code before the loop, the loop, each iteration's body and a final
 * block. Per-iteration state is either created and disposed inside each iteration or kept across
 * calls by a LifetimeManager stored in a state slot.
 */
using Microsoft.CodeAnalysis;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.AppServices.CompilerServices.Intrinsics;
using VL.Core.Utils;
using VL.Lang.Platforms;
using VL.Lang.Platforms.Roslyn;
using VL.Lang.Symbols;
using VL.Lang.Symbols.Mutable;
using VL.Model;
using VL.MutableModel;

using TypeConstraint = VL.Lang.Symbols.TypeConstraint;
using Patch = VL.MutableModel.Patch;
using Pin = VL.MutableModel.Pin;

namespace VL.Lib.Primitive
{
    abstract class AbstractLoopRegion : IntrinsicRegionDefinition
    {
        /// <summary>
        /// Built on the first GetPatchDescriptions call and returned on every later call, so one
        /// region instance shares one description among all its nodes.
        /// </summary>
        IPatch FPatchDescription;

        /// <summary>
        /// Derived regions supply their own entry point; the protected overload below does the
        /// shared work once they know the index expression and how to wrap the iteration body.
        /// </summary>
        public abstract override void Compile(PatchCompiler compiler, IPatchSymbol patch, INodeSymbol node, IndentingStringBuilder syntaxNodes, IBorderControlPointSymbol cp = null);

        protected AbstractLoopRegion(
                ISymbolSource symbolSource,
                IPlatformTypes platformTypes,
                NameAndVersion name)
            : base(symbolSource, platformTypes, name)
        {
        }

        /// <summary>
        /// Every derived region reports the kind of the for-loop region reference.
        /// </summary>
        public override ElementKind Kind => ChoiceBasedNodeReference.ForLoopRegionRef.Kind;

        protected override IEnumerable<ElementKind> GetApplicationKinds() => new[] { ElementKind.ApplicationStatefulRegion };

        public override bool IsAtomic => true;

        public override bool RegionIsSynchronous => true;

        /// <summary>
        /// False because the body runs once per iteration rather than once per evaluation of the
        /// node.
        /// </summary>
        public override bool RegionExecutesOnlyOnce => false;

        public bool SupportsPins => false;

        /// <summary>
        /// Accumulators carry a value from one iteration to the next; splicers split an input
        /// collection or gather per-iteration values into an output.
        /// </summary>
        public override ControlPointKind SupportedBorderControlPoints
            => ControlPointKind.Accumulator
             | ControlPointKind.Splicer;

        protected override IEnumerable<IPinDefinitionSymbol> GetOutputs()
        {
            // Node-level Break output, typed Boolean; Compile binds it only when it is connected
            // or tracing is on.
            yield return new PinDefinitionSymbol(this, ElementKind.OutputPin, "Break", PlatformTypes.Boolean);
        }

        public override bool IsCached(IBorderControlPointSymbol cp) => false;

        /// <summary>
        /// Constraints are yielded lazily; a node without a body patch yields none, while Compile,
        /// which calls Single, needs exactly one body patch.
        /// </summary>
        public override IEnumerable<VL.Lang.Symbols.TypeConstraint> GetConstraints(IBuildContext buildContext, INodeSymbol node)
        {
            var pinType = buildContext.PlatformTypes;
            var body = node.Patches.FirstOrDefault();
            if (body == null)
                yield break;

            foreach (var subpatch in body.Patches)
            {
                foreach (var pin in subpatch.Inputs)
                {
                    if (pin.Name == "Index")
                    {
                        // Every input named Index in any subpatch is pinned to Integer32, whatever
                        // type it carries.
                        yield return new TypeConstraint(pin.Type, pinType.Integer32, TypeConstraintRelation.Equal, pin, ConstraintReason.IndexOrBreak);
                    }
                }
                foreach (var pin in subpatch.Outputs)
                {
                    if (pin.Name == "Keep" || pin.Name == "Break")
                    {
                        // Keep and Break outputs of every subpatch are pinned to Boolean.
                        yield return new TypeConstraint(pin.Type, pinType.Boolean, TypeConstraintRelation.Equal, pin, ConstraintReason.IndexOrBreak);
                    }
                }
            }

            foreach (var cp in node.ControlPoints)
            {
                // Top splicers accept a collection whose element is the inner type; bottom
                // splicers produce a Spread of it; other control points pass the type through
                // unchanged.
                if (cp.IsSplicer)
                {
                    if (cp.Alignment == Alignment.Top)
                    {
                        var type = this is ForeachLoopRegion ? pinType.Sequence : pinType.IReadOnlyList;
                        // Subtype lets the input be anything assignable to the collection type,
                        // e.g. a float top splicer on a foreach region accepts any Sequence of
                        // float, while other regions need an IReadOnlyList of float.
                        yield return new TypeConstraint(cp.OuterType, type.CreateInstance(cp.InnerType), TypeConstraintRelation.Subtype, cp, ConstraintReason.BorderCP);
                    }
                    else
                    {
                        // Equal, not Subtype: the outer type of a bottom splicer is exactly Spread
                        // of the inner type, matching what the builder's Commit produces in
                        // Compile.
                        yield return new TypeConstraint(cp.OuterType, pinType.Spread.CreateInstance(cp.InnerType), TypeConstraintRelation.Equal, cp, ConstraintReason.BorderCP);
                    }
                }
                else
                {
                    // Accumulators keep one type on both sides of the border.
                    yield return new TypeConstraint(cp.OuterType, cp.InnerType, TypeConstraintRelation.Equal, cp, ConstraintReason.BorderCP);
                }
            }
        }

        public override IEnumerable<IPatch> GetPatchDescriptions(INode node)
        {
            yield return FPatchDescription ?? (FPatchDescription = GetPatchDescription());
        }

        /// <summary>
        /// Builds the master patch with three subpatches, all carrying hidden pins: Create and
        /// Dispose take only Index, Update also has Keep and Break outputs. Compile reads Keep and
        /// Break only while the user makes them visible.
        /// </summary>
        IPatch GetPatchDescription()
        {
            var loop = new Patch(ElementKind.MasterPatchFlag, parent: null, name: null);

            // [optional] Create(int Index)
            var create = new Patch(ElementKind.SubPatchFlag, loop, (string)NameAndVersion.Create)
            {
                IsOptional = true
            };
            create.Children.Add(new Pin(ElementKind.InputPin, create, "Index")
            {
                TypeAnnotation = TypeReference.Integer32Ref,
                Visibility = PinVisibility.Hidden
            });
            // Create is optional, so Compile checks for its absence before compiling it.
            loop.Children.Add(create);

            // Update(int Index, out bool Keep, out bool Break)
            var update = new Patch(ElementKind.SubPatchFlag, loop, (string)NameAndVersion.Update)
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
            // Update is the default subpatch and is not optional; Compile looks it up by name and
            // uses it without a null check.
            loop.Children.Add(update);

            // [optional] Dispose(int Index)
            var dispose = new Patch(ElementKind.SubPatchFlag, loop, (string)NameAndVersion.Destroy)
            {
                IsOptional = true
            };
            dispose.Children.Add(new Pin(ElementKind.InputPin, dispose, "Index")
            {
                TypeAnnotation = TypeReference.Integer32Ref,
                Visibility = PinVisibility.Hidden
            });
            loop.Children.Add(dispose);

            return loop;
        }

        /// <summary>
        /// index is an existing counter expression, or null to let this method declare one when any
        /// subpatch uses Index. insertInputSplicers receives the loop, iteration and final
        /// builders; insertLoop receives the finished iteration body and the loop builder.
        /// </summary>
        protected void Compile(
            PatchCompiler compiler,
            IPatchSymbol patch,
            INodeSymbol node,
            string index,
            IndentingStringBuilder statements,
            Action<IndentingStringBuilder, IndentingStringBuilder, IndentingStringBuilder> insertInputSplicers,
            Action<IndentingStringBuilder, IndentingStringBuilder> insertLoop
        )
        {
            // Single throws unless the node has exactly one body patch.
            var body = node.Patches.Single();
            var subpatches = body.Patches;

            var state = compiler.CurrentState;
            var indentingStringBuilderPool = IndentingStringBuilderPool.Default;
            // loop holds the code placed inside the try, final the code run after the loop,
            // iteration the body of one pass; all are returned to the pool near the end.
            var loop = indentingStringBuilderPool.Get();
            var final = indentingStringBuilderPool.Get();
            var iteration = indentingStringBuilderPool.Get();

            foreach (var cp in node.InputControlPoints)
            {
                // Each used input accumulator becomes a local declared before the loop,
                // initialized from the outer value or the type's default, and the control point is
                // bound to it so the body reads the running value.
                if (!cp.IsUnused && cp.IsAccumulator)
                {
                    var readExpression = compiler.GetExpression(cp) ?? compiler.Default(cp.OuterType);
                    var variable = compiler.GenerateLocalName("accumulator");
                    var identifierName = compiler.IdentifierName(variable);
                    SyntaxFactoryUtils.AppendLocalDeclarationStatement(statements, compiler.GetTypeExpression(cp.OuterType), variable, readExpression);
                    compiler.Bind(cp, identifierName);
                }
            }

            // Runs before the Index binding below, so whatever the callback appends to loop and
            // iteration comes before the counter declarations.
            insertInputSplicers(loop, iteration, final);

            var shouldDeclareIndex = false;
            string localIndex = null;

            // Bind all "Index" pins
            foreach (var subpatch in subpatches)
            {
                // Only the first Index input of each subpatch is bound.
                var pin = subpatch.Inputs.FirstOrDefault(p => p.Name == "Index");
                if (pin != null)
                {
                    // The index still being required means we need to compile it
                    if (index == null)
                    {
                        index = compiler.GenerateLocalName("i");
                        SyntaxFactoryUtils.AppendLocalDeclarationStatement(loop, index, SyntaxFactoryUtils.LiteralExpression(0));

                        shouldDeclareIndex = true;
                    }
                    // One copy per iteration is shared by every subpatch's Index pin, so all of
                    // them see the same value for that pass.
                    if (localIndex == null)
                    {
                        localIndex = compiler.GenerateLocalName("i_local");
                        SyntaxFactoryUtils.AppendLocalDeclarationStatement(iteration, localIndex, index);
                    }
                    compiler.Bind(pin, localIndex);
                }
            }

            var create = subpatches.FirstOrDefault(p => p.Name == (string)NameAndVersion.Create);
            var statementsCreate = IndentingStringBuilderPool.Rent();
            try
            {
                var update = subpatches.FirstOrDefault(p => p.Name == (string)NameAndVersion.Update);
                var statementsUpdate = IndentingStringBuilderPool.Rent();
                try
                {
                    // The slot holds the body's per-iteration state, on the stack or heap
                    // depending on where the current state lives.
                    var slot = state.IsOnStack
                        ? state.NewStateOnStack()
                        : state.NewStateOnHeap(body, false);

                    if (create != null)
                    {
                        // Create is compiled inside a SaveBindings scope with its flag true;
                        // Update is compiled afterwards without that scope, and the steps below
                        // read Update's pin expressions.
                        using (compiler.SaveBindings())
                        {
                            compiler.Compile(statementsCreate.Value, create, slot, true);
                        }
                    }

                    compiler.Compile(statementsUpdate.Value, update, slot, false);

                    string iter = null;
                    // A needed slot means instances must live across evaluations, so they are kept
                    // by a LifetimeManager stored in a slot keyed by "__loop_" plus the node's
                    // element id.
                    if (slot.IsNeeded)
                    {
                        var lifetimeSlot = state.GetOrCreateSlot(
                            "__loop_" + node.UniqueId.ElementId,
                            compiler.PlatformTypes.GetTypeSymbol(typeof(LifetimeManager)),
                            true);

                        var manager = compiler.GenerateLocalName("manager");
                        var @local = compiler.IdentifierName(manager);

                        // Reuses the stored manager unless it is default, which is the case on the
                        // first evaluation, when a new one is built.
                        SyntaxFactoryUtils.AppendLocalDeclarationStatement(statements, manager, $"!{compiler.ReadSlot(lifetimeSlot)}.IsDefault ? {compiler.ReadSlot(lifetimeSlot)} : new {compiler.GetTypeExpression(typeof(LifetimeManager))}(new())");

                        var iterator = compiler.GenerateLocalName("iterator");
                        iter = compiler.IdentifierName(iterator);
                        SyntaxFactoryUtils.AppendLocalDeclarationStatement(statements,
                            iterator,
                            SyntaxFactoryUtils.InvocationExpression(
                                SyntaxFactoryUtils.MemberAccessExpression(@local, nameof(LifetimeManager.GetIterator)),
                                SyntaxFactoryUtils.Argument(compiler.NodeContext)));

                        // After the loop the iterator's Commit result replaces the manager local,
                        // which is then written back to the slot for the next evaluation.
                        SyntaxFactoryUtils.AppendAssignmentStatement(final, @local,
                            SyntaxFactoryUtils.InvocationExpression(
                                SyntaxFactoryUtils.MemberAccessExpression(iter, nameof(LifetimeManager.Iterator.Commit))));

                        compiler.WriteSlot(final, lifetimeSlot, @local);

                        iteration.AppendLine($"{slot.GetTypeExpression()} {slot.LocalName};");
                        // MoveNext hands out an existing instance; when it returns false a new
                        // instance is created, added to the iterator and the Create code runs, so
                        // Create runs only for iterations that had no instance yet.
                        using (iteration.BeginIfStatement("!" + SyntaxFactoryUtils.InvocationExpression(
                            SyntaxFactoryUtils.MemberAccessExpression(iter, nameof(LifetimeManager.Iterator.MoveNext)),
                            SyntaxFactoryUtils.Argument(RefKind.Out, slot.Instance))))
                        {
                            iteration.AppendLine($"{slot.LocalName} = {slot.CreateInstance(iteration)};");
                            iteration.AppendLine($"{iter}.Add({slot.Instance});");
                            iteration.AppendContent(statementsCreate.Value);
                        }

                        // Update runs on every iteration, whether the instance was new or reused.
                        iteration.AppendContent(statementsUpdate.Value);
                    }
                    else
                    {
                        // Without persistent state the slot locals are declared, Create and Update
                        // both run, and managed slots are disposed within the same iteration.
                        slot.DeclareSlotsAsLocals(iteration);
                        iteration.AppendContent(statementsCreate.Value);
                        iteration.AppendContent(statementsUpdate.Value);
                        slot.DisposeManagedSlots(iteration);
                    }

                    // Bind the loop splicer pins
                    var output = indentingStringBuilderPool.Get();
                    foreach (var cp in node.OutputControlPoints.Where(cp => cp.IsSplicer))
                    {
                        // Each used output splicer keeps its last result in a slot keyed by
                        // "__cp_" plus its element id; the builder is created from those old
                        // values with capacity 16 before the loop.
                        if (!cp.IsUnused)
                        {
                            var value = compiler.GetExpression(cp) ?? compiler.Default(cp.InnerType);
                            var outerType = cp.OuterType;
                            var slotCP = state.GetOrCreateSlot("__cp_" + cp.UniqueId.ElementId, outerType, false);
                            var oldValues = state.ReadSlot(slotCP);
                            var capacity = SyntaxFactoryUtils.LiteralExpression(16);
                            var builderVariable = compiler.GenerateLocalName("builder");
                            var builderLocalName = compiler.IdentifierName(builderVariable);
                            SyntaxFactoryUtils.AppendLocalDeclarationStatement(statements,
                                builderVariable,
                                SyntaxFactoryUtils.InvocationExpression(
                                    SyntaxFactoryUtils.MemberAccessExpression(compiler.GetTypeExpression(typeof(CollectionBuilders)), nameof(CollectionBuilders.GetBuilder)),
                                    SyntaxFactoryUtils.Argument(oldValues),
                                    SyntaxFactoryUtils.Argument(capacity)));

                            SyntaxFactoryUtils.AppendExpressionStatement(output,
                                SyntaxFactoryUtils.InvocationExpression(
                                    SyntaxFactoryUtils.MemberAccessExpression(builderLocalName, nameof(CollectionBuilders.SpreadBuilder<int>.Add)),
                                    SyntaxFactoryUtils.Argument(value)));

                            var outputVariable = compiler.GenerateLocalName("output");
                            var localOutputName = compiler.IdentifierName(outputVariable);
                            SyntaxFactoryUtils.AppendLocalDeclarationStatement2(statements, compiler.GetTypeExpression(outerType), outputVariable);
                            // After the loop Commit yields the output collection, e.g. three
                            // iterations that all keep their value give three elements; the result
                            // is bound to the control point and stored in the slot.
                            SyntaxFactoryUtils.AppendAssignmentStatement(final,
                                localOutputName,
                                SyntaxFactoryUtils.InvocationExpression(SyntaxFactoryUtils.MemberAccessExpression(builderLocalName, nameof(CollectionBuilders.SpreadBuilder<int>.Commit))));
                            compiler.Bind(cp, localOutputName);
                            compiler.WriteSlot(final, slotCP, localOutputName);
                        }
                    }

                    if (iter != null)
                    {
                        // Passes the instance as it stands after Update back to the iterator,
                        // before the Keep and Break checks.
                        SyntaxFactoryUtils.AppendExpressionStatement(iteration,
                            SyntaxFactoryUtils.InvocationExpression(
                                SyntaxFactoryUtils.MemberAccessExpression(iter, nameof(LifetimeManager.Iterator.Update)),
                                SyntaxFactoryUtils.Argument(slot.UpdateInstance(iteration, false))));
                    }

                    // Evaluate the keep pin:
                    var keepPin = update.Outputs.FirstOrDefault(p => p.Name == "Keep" && p.IsVisible);
                    // A visible Keep pin gates the splicer adds; with persistent state a false
                    // Keep also removes that iteration's instance from the iterator. A hidden Keep
                    // adds every iteration's value.
                    if (keepPin != null)
                    {
                        var statement = iteration.BeginIfStatement(compiler.GetExpressionOrClrDefault(keepPin));
                        iteration.AppendContent(output);
                        statement.Dispose();

                        if (iter != null)
                        {
                            using (iteration.BeginElseStatement())
                            {
                                iteration.AppendLine($"{iter}.Remove();");
                            }
                        }
                    }
                    else
                    {
                        iteration.AppendContent(output);
                    }

                    // Each used output accumulator writes the body's result into its input
                    // counterpart's local, so the next iteration reads it; without a used
                    // counterpart a fresh local initialized to the default takes the value.
                    foreach (var cp in node.OutputControlPoints.Where(cp => cp.IsAccumulator))
                    {
                        if (!cp.IsUnused)
                        {
                            var value = compiler.GetExpression(cp) ?? compiler.Default(cp.InnerType);
                            string variable;
                            var counterPart = cp.CounterPart;
                            if (counterPart != null && !counterPart.IsUnused)
                            {
                                variable = compiler.GetExpression(counterPart);
                            }
                            else
                            {
                                var tempVariable = compiler.GenerateLocalName("accumulator");
                                variable = compiler.IdentifierName(tempVariable);
                                SyntaxFactoryUtils.AppendLocalDeclarationStatement(statements, tempVariable, compiler.Default(cp.InnerType));
                            }
                            // Skips the assignment when the body's expression already is that
                            // local, which would only assign it to itself.
                            if (value != variable)
                            {
                                SyntaxFactoryUtils.AppendAssignmentStatement(iteration, variable, value);
                            }
                            compiler.Bind(cp, variable);
                        }
                    }

                    string breakPinVariable = null;

                    var breakPin = node.Outputs.FirstOrDefault(p => p.Name == "Break");
                    // The node's Break output gets a local that stays at the Boolean default
                    // unless the body breaks.
                    if (breakPin != null && (breakPin.IsConnected || compiler.IsTracingEnabled))
                    {
                        var breakPinVariableName = compiler.GenerateLocalName("breakOutput");
                        breakPinVariable = compiler.IdentifierName(breakPinVariableName);
                        SyntaxFactoryUtils.AppendLocalDeclarationStatement(statements, breakPinVariableName, compiler.Default(compiler.PlatformTypes.Boolean));
                        compiler.Bind(breakPin, breakPinVariable);
                    }

                    // Evaluate the break pin:
                    var updateBreakPin = update.Outputs.FirstOrDefault(p => p.Name == "Break" && p.IsVisible);
                    // The break check comes after the splicer adds and accumulator writes, so the
                    // iteration that breaks still contributes its values, and after the break no
                    // increment of the counter runs.
                    if (updateBreakPin != null && (updateBreakPin.IsConnected || compiler.IsTracingEnabled))
                    {
                        var breakPinExpression = compiler.GetExpressionOrDefault(updateBreakPin);
                        var breakStatement = iteration.BeginIfStatement(breakPinExpression);
                        if (breakPinVariable != null)
                        {
                            // The assignment sits inside the if, so the output becomes the Break
                            // value only on the iteration that leaves the loop.
                            SyntaxFactoryUtils.AppendAssignmentStatement(iteration, breakPinVariable, breakPinExpression);
                        }
                        iteration.AppendLine("break;");
                        breakStatement.Dispose();
                    }

                    if (shouldDeclareIndex)
                    {
                        // Appended last, so the counter advances only after every other step of a
                        // non-breaking iteration.
                        SyntaxFactoryUtils.AppendExpressionStatement(iteration, GetIncrementIndex(index));
                    }
                    insertLoop(iteration, loop);

                    // When anything must run after the loop, such as commits and slot writes, the
                    // loop goes into a try and that code into the finally; the locals it uses are
                    // declared in statements before the try.
                    if (final.Length > 0)
                    {
                        using (statements.BeginTryStatement())
                        {
                            statements.AppendContent(loop);
                        }
                        using (statements.BeginFinallyStatement())
                        {
                            statements.AppendContent(final);
                        }
                    }
                    else
                    {
                        statements.AppendContent(loop);
                    }

                    indentingStringBuilderPool.Return(loop);
                    indentingStringBuilderPool.Return(final);
                    indentingStringBuilderPool.Return(iteration);
                    indentingStringBuilderPool.Return(output);
                }
                finally
                {
                    statementsUpdate.Dispose();
                }
            }
            finally
            {
                statementsCreate.Dispose();
            }
        }

        /// <summary>
        /// Returns source text that increments the given variable after use, e.g. "i_1" gives
        /// "i_1++".
        /// </summary>
        protected string GetIncrementIndex(string index)
        {
            return index + "++";
        }
    }
}
