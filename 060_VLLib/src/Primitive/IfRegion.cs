/*
 * Describes an "If" region with a Boolean Condition input and two operation patches, an optional
 * Create and a default Then, and emits C# syntax for it through Roslyn. GetPatchDescription builds
 * that patch layout once and caches it. Emit declares locals for the used output control points
 * and compiles Create and Then against a state object. When that state must persist, Emit keeps it
 * in a static slot keyed by the node's persistent id and creates the instance only while it is
 * null. It then wraps everything in an if on the condition, whose else gives each output its
 * counterpart's value or its type's default.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

using VL.Lang.Symbols;
using VL.Model;
using static Microsoft.CodeAnalysis.CSharp.SyntaxFactory;
using VL.Lang.Platforms;
using VL.Lang.Platforms.Roslyn;
using System;
using VL.Lang;

namespace VL.Lib.Primitive
{
    public class IfRegion : NodePluginBase, IRegionPlugin
    {
        /// <summary>
        /// Cached patch layout shared by every call to GetPatchDescription; it is filled once
        /// through InterlockedHelper.Init.
        /// </summary>
        private IPatch FPatchDescription;

        public IfRegion(IPlatformTypes platformTypes)
        {
            PlatformTypes = platformTypes;
        }

        public IPlatformTypes PlatformTypes { get; }

        public override NameAndVersion Name => new NameAndVersion("If", null);
        public override string Category => "Primitive";
        public override ElementKind Kind => ChoiceBasedNodeReference.IfRegionRef.Kind;
        public IEnumerable<ElementKind> ApplicationKinds => new ElementKind[] { ElementKind.RegionInstruction };
        public override string Summary => @"Operate when condition is true, otherwise return the default";

        public bool IsSynchronous => true;
        public bool IsAtomic => true;
        public bool ExecutesOnlyOnce => true;
        public bool SupportsPins => false;
        public ControlPointKind SupportedBorderControlPoints => ControlPointKind.Input | ControlPointKind.Output;

        public override IEnumerable<IPinDescription> Inputs
        {
            get
            {
                yield return new PinDescription(kind: ElementKind.RegularBorder, name: "Condition", PlatformTypes.Boolean);
            }
        }

        public bool IsCached(IBorderControlPointSymbol cp)
        {
            // No border control point of this region is treated as cached.
            return false;
        }

        /// <summary>
        /// Left empty, so the pin lists pass through unchanged.
        /// </summary>
        public void FilterPins(INodeSymbol node, ref ImmutableArray<IPinDefinitionSymbol> inputs, ref ImmutableArray<IPinDefinitionSymbol> outputs)
        {
        }

        public IPatch GetPatchDescription(INode node)
        {
            // Compute runs only while no description is cached yet.
            return FPatchDescription ?? InterlockedHelper.Init(ref FPatchDescription, Compute());

            IPatch Compute()
            {
                var patch = new MutableModel.Patch(ElementKind.Patch);
                patch.Children.Add(new MutableModel.Patch(ElementKind.OperationPatch, patch, "Create") { IsOptional = true });
                // Then is mandatory and the default, while Create may be absent; Emit finds both
                // by name.
                patch.Children.Add(new MutableModel.Patch(ElementKind.OperationPatch, patch, "Then") { IsOptional = false, IsDefault = true });

                return patch;
            }
        }
        public void Emit(IRoslynPatchCompiler compiler, IPatchSymbol patch, INodeSymbol node, List<StatementSyntax> syntaxNodes, IBorderControlPointSymbol cp = null)
        {
            // Single throws unless the node has exactly one patch.
            var parentPatch = node.Patches.Single();
            var patches = parentPatch.Patches;

            // createPatch may be null and is then skipped, but thenPatch is always compiled.
            var createPatch = patches.FirstOrDefault(p => p.Name == NameAndVersion.Create);
            var thenPatch = patches.FirstOrDefault(p => p.Name == NameAndVersion.Then);

            ExpressionSyntax condition = null;
            var conditionInput = node.Inputs.FirstOrDefault(p => p.Name == "Condition");
            if (conditionInput != null)
            {
                condition = compiler.GetExpression(conditionInput);

            }
            else
            {
                // With no Condition pin the test is the literal false, so only the else branch can
                // run.
                condition = SyntaxFactoryUtils.LiteralExpression(false);
            }

            using (var regionOutputs = Pooled.GetDictionary<IBorderControlPointSymbol, ExpressionSyntax>())
            {
                // Unused outputs get no local and no assignment in either branch.
                foreach (var outputCp in node.OutputControlPoints.Where(p => !p.IsUnused))
                {
                    // An existing local is reused; otherwise a new local is declared ahead of the
                    // if, so it stays in scope after both branches.
                    if (compiler.Locals.TryGetValue(outputCp, out var regionOutput))
                        regionOutputs.Add(outputCp, regionOutput.Identifier);
                    else
                    {
                        var type = compiler.GetTypeExpression(outputCp.OuterType);
                        var outputName = compiler.GenerateLocalName(outputCp);
                        regionOutputs.Add(outputCp, compiler.IdentifierName(outputName));
                            var outputLocal = SyntaxFactoryUtils.LocalDeclarationStatement(type, outputName);
                            syntaxNodes.Add(outputLocal);
                    }
                }

                var state = compiler.CurrentState;
                // A state already on the stack yields another stack state; otherwise a heap state
                // is made for the parent patch.
                var stateOnHeap = state.IsOnStack ? state.NewStateOnStack() : state.NewStateOnHeap(parentPatch, false);

                using (var ifStatements = Pooled.GetList<StatementSyntax>())
                using (var createStatements = Pooled.GetList<StatementSyntax>())
                using (var thenStatements = Pooled.GetList<StatementSyntax>())
                {
                    // Create is compiled as a loop, inside a SaveBindings scope that ends right
                    // after it.
                    if (createPatch != null)
                        using (compiler.SaveBindings())
                            compiler.Compile(createStatements.Value, createPatch, stateOnHeap, isLoop: true);

                    compiler.Compile(thenStatements.Value, thenPatch, stateOnHeap);

                    // Persistent state is only set up when the compiled Create or Then code needs
                    // it.
                    if (stateOnHeap.IsNeeded)
                    {
                        // The slot name includes the node's persistent id, so each If node gets
                        // its own static slot.
                        var stateSlot = state.GetOrCreateSlot("__if_" + node.PersistentId, PlatformTypes.Object, isStatic: true);
                        // Each run restores the instance from the slot into a local before the
                        // condition is tested.
                        syntaxNodes.Add(SyntaxFactoryUtils.LocalDeclarationStatement(stateOnHeap.LocalName, stateOnHeap.Restore(state.ReadSlot(stateSlot))));

                        // Create runs only while the restored instance is null: the new instance
                        // is assigned first, then the Create statements follow.
                        ifStatements.Value.Add(
                            IfStatement(
                                BinaryExpression(SyntaxKind.EqualsExpression, stateOnHeap.Instance, LiteralExpression(SyntaxKind.NullLiteralExpression)),
                                Block(createStatements.Value.StartWith(SyntaxFactoryUtils.AssignmentStatement(stateOnHeap.Instance, stateOnHeap.CreateInstance(createStatements.Value))))
                            )
                        );

                        ifStatements.Value.AddRange(thenStatements.Value);


                        // The state is written back to its slot, updated if compiling Create or Then
                        // left assignments pending; otherwise the instance itself is written back,
                        // so a newly created one is kept.
                        if (stateOnHeap.HasPendingAssignments)
                        {
                            compiler.WriteSlot(ifStatements.Value, stateSlot, stateOnHeap.UpdateInstance(ifStatements.Value));
                        }
                        else
                        {
                            compiler.WriteSlot(ifStatements.Value, stateSlot, stateOnHeap.Instance);
                        }
                    }
                    else
                    {
                        // With no persistent state, slots become plain locals, Create and Then
                        // both run on every true condition, and managed slots are disposed
                        // afterwards.
                        stateOnHeap.DeclareSlotsAsLocals(ifStatements.Value);
                        ifStatements.Value.AddRange(createStatements.Value);
                        ifStatements.Value.AddRange(thenStatements.Value);
                        stateOnHeap.DisposeManagedSlots(ifStatements.Value);
                    }

                    using (var elseStatements = Pooled.GetList<StatementSyntax>())
                    {
                        foreach (var outputPair in regionOutputs.Value)
                        {
                            var outputCp = outputPair.Key;
                            var outputTarget = outputPair.Value;
                            // An output with no binding inside the region takes its type's default
                            // value.
                            var outputSource = compiler.GetExpression(outputCp) ?? compiler.Default(outputCp.OuterType);

                            // if binding is not the same - assign
                            if (outputSource.ToString() != outputTarget.ToString())
                                ifStatements.Value.Add(SyntaxFactoryUtils.AssignmentStatement(outputTarget, outputSource));

                            var outputDefault = (ExpressionSyntax)null;
                            var counterPart = outputCp.CounterPart;
                            // In the else branch an output takes its counterpart's value when one
                            // exists, otherwise its type's default.
                            if (counterPart != null)
                                outputDefault = compiler.GetExpression(counterPart);

                            if (outputDefault == null)
                                outputDefault = compiler.Default(outputCp.OuterType);

                            elseStatements.Value.Add(SyntaxFactoryUtils.AssignmentStatement(outputTarget, outputDefault));
                            // Rebinding makes code after the region read the output's local
                            // instead of the inner expression.
                            compiler.Bind(outputCp, outputTarget);
                        }

                        // The else clause is left out when no output needs a value.
                        syntaxNodes.Add(IfStatement(condition,
                            Block(ifStatements.Value),
                            elseStatements.Value.Any() ? ElseClause(Block(elseStatements.Value)) : null));
                    }
                }
            }

        }

    }
}
