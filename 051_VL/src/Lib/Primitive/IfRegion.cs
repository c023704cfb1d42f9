/*
 * Defines an intrinsic "If" region that, at patch compile time, emits C# source text running its
 * inner patches only while a boolean Condition expression is true. Compile first declares an outer
 * local for each used output control point. It then compiles the optional Create patch and the
 * Then patch into separate rented builders. Last, it places them inside an if statement whose else
 * branch resets every output. When the compiled state is needed, it is restored from a per-node
 * object slot before the if and written back inside it, and Create runs only while the state
 * instance is null.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using ImmutableObjectGraph;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using VL.Lang.Symbols;
using VL.Lang.Symbols.Mutable;
using VL.Lang.Platforms;
using VL.Lang.Platforms.Roslyn;
using VL.Model;
using VL.MutableModel;
using VL.Core;
using VL.Core.Utils;
using Patch = VL.MutableModel.Patch;
using Pin = VL.MutableModel.Pin;
using Slot = VL.Lang.Platforms.Roslyn.Slot;

namespace VL.Lib.Primitive
{
    internal class IfRegion : IntrinsicRegionDefinition
    {
        public IfRegion(ISymbolSource symbolSource, IPlatformTypes platformTypes)
            : base(symbolSource, platformTypes, new NameAndVersion("If"))
        {
        }

        public override ElementKind Kind => ChoiceBasedNodeReference.IfRegionRef.Kind;
        
        protected override IEnumerable<ElementKind> GetApplicationKinds()
        {
            yield return ElementKind.ApplicationStatefulRegion;
        }


        public override string Summary => "Operate when condition is true, otherwise return the default";

        public override bool RegionIsSynchronous => true;
        
        public override bool IsAtomic => true;

        public override bool RegionExecutesOnlyOnce => true;

        public bool SupportsPins => false;

        /// <summary>
        /// Only accumulator control points are allowed; Compile uses each output's CounterPart to
        /// choose the value written in the else branch.
        /// </summary>
        public override ControlPointKind SupportedBorderControlPoints => ControlPointKind.Accumulator;

        protected override IEnumerable<IPinDefinitionSymbol> GetInputs()
        {
            yield return new PinDefinitionSymbol(this, ElementKind.InputPin, "Condition", PlatformTypes.Boolean);
        }

        /// <summary>
        /// Returns false for every control point, so none of this region's border points is treated
        /// as cached.
        /// </summary>
        public override bool IsCached(IBorderControlPointSymbol cp)
        {
            return false;
        }

        public override void FilterPins(INodeSymbol node, ref ImmutableArray<IPinDefinitionSymbol> inputs, ref ImmutableArray<IPinDefinitionSymbol> outputs)
        {
        }

        /// <summary>
        /// Built on first use through InterlockedHelper.Init and then reused from this field on
        /// later calls.
        /// </summary>
        IPatch FPatchDescription;

        public override IEnumerable<IPatch> GetPatchDescriptions(INode node)
        {
            yield return FPatchDescription ?? InterlockedHelper.Init(ref FPatchDescription, app());
        }

        /// <summary>
        /// Master patch with an optional "Create" and a required default "Then" sub-patch; Compile
        /// finds both again by name.
        /// </summary>
        internal static IPatch app()
        {
            var app = new Patch(ElementKind.MasterPatchFlag);
            app.Children.Add(new Patch(ElementKind.SubPatchFlag, app, "Create") { IsOptional = true });
            app.Children.Add(new Patch(ElementKind.SubPatchFlag, app, "Then") { IsOptional = false, IsDefault = true });
            return app;
        }
        
        public override void Compile(PatchCompiler compiler, IPatchSymbol patch, INodeSymbol node, IndentingStringBuilder syntaxNodes, IBorderControlPointSymbol cp = null)
        {
            // Single throws unless the node has exactly one region patch.
            var regionPatch = node.Patches.Single();

            // Avoid allocations in Body method below
            var subPatches = regionPatch.Patches;
            var creatorPatch = subPatches.FirstOrDefault(p => p.Name == NameAndVersion.Create);
            var updaterPatch = subPatches.FirstOrDefault(p => p.Name == NameAndVersion.Then);

            // Execute Functions
            string condExpr = null;
            var condPin = node.Inputs.FirstOrDefault(p => p.Name == "Condition");
            // Without a Condition input the test becomes literal false, so only the else-branch
            // resets ever run.
            if (condPin != null)
            {
                condExpr = compiler.GetExpression(condPin);
            }
            else
            {
                condExpr = SyntaxFactoryUtils.LiteralExpression(false);
            }

            // Maps each used output point to the identifier that later code reads; pooled and
            // released when the method returns.
            using var outputs = Pooled.GetDictionary<IBorderControlPointSymbol, string>();
            foreach (var borderCP in node.OutputControlPoints.Where(p => !p.IsUnused))
            {
                // Can the local variable of an inner patch used?
                if (compiler.Locals.TryGetValue(borderCP, out var innerLocal))
                {
                    outputs.Add(borderCP, innerLocal.Identifier);
                    continue;
                }

                var outputBorderType = compiler.GetTypeExpression(borderCP.OuterType);
                var outputName = compiler.GenerateLocalName(borderCP);
                outputs.Add(borderCP, compiler.IdentifierName(outputName));

                // Declare outer variable of subpatch
                SyntaxFactoryUtils
                    .AppendLocalDeclarationStatement2(syntaxNodes, outputBorderType, outputName);
            }

            var currentState = compiler.CurrentState;
            // Stays on the stack when the enclosing state does; otherwise a heap state tied to
            // regionPatch is created.
            var state = currentState.IsOnStack ? currentState.NewStateOnStack() : currentState.NewStateOnHeap(regionPatch, false);
            
            using var bodyInit = IndentingStringBuilderPool.Rent();
            using var bodyUpdate = IndentingStringBuilderPool.Rent();
            if (creatorPatch != null)
            {
                using (compiler.SaveBindings())
                    compiler.Compile(bodyInit.Value, creatorPatch, state, true);
            }
            // Both bodies are compiled before any text is emitted, so the branch below can choose
            // between slot-backed state and plain locals from state.IsNeeded.
            compiler.Compile(bodyUpdate.Value, updaterPatch, state);

            Slot stateStorageSlot = null;
            if (state.IsNeeded)
            {
                // The element id in the slot name gives each If node its own object slot; the
                // restored local is declared before the if so both branches can see it.
                stateStorageSlot = currentState.GetOrCreateSlot("__if_" + node.UniqueId.ElementId, compiler.PlatformTypes.Object);
                SyntaxFactoryUtils.AppendLocalDeclarationStatement(syntaxNodes, state.LocalName, state.Restore(currentState.ReadSlot(stateStorageSlot)));
            }
            
            using var elseBody = IndentingStringBuilderPool.Rent();
            
            using (syntaxNodes.BeginIfStatement(condExpr))
            {
                if (stateStorageSlot != null)
                {
                    // Create runs only on a true evaluation that finds no instance yet; later true
                    // evaluations run only Then.
                    using (syntaxNodes.BeginIfStatement($"{state.Instance} == null"))
                    {
                        SyntaxFactoryUtils.AppendAssignmentStatement(syntaxNodes, state.Instance, state.CreateInstance(syntaxNodes));
                        syntaxNodes.AppendContent(bodyInit.Value);
                    }
                 
                    syntaxNodes.AppendContent(bodyUpdate.Value);

                    // The updated instance is stored back only inside the true branch, so a false
                    // condition leaves the saved state untouched.
                    compiler.WriteSlot(syntaxNodes, stateStorageSlot, state.UpdateInstance(syntaxNodes));
                }
                else
                {
                    // No persistent state: slots become locals, Create and Then run back to back
                    // on every true evaluation, and managed slots are disposed before the branch
                    // closes.
                    state.DeclareSlotsAsLocals(syntaxNodes);
                    
                    // Write update body
                    syntaxNodes.AppendContent(bodyInit.Value);
                    syntaxNodes.AppendContent(bodyUpdate.Value);
                    
                    // Disposed because their lifetime ended
                    state.DisposeManagedSlots(syntaxNodes);
                }

                foreach (var item in outputs.Value)
                {
                    var controlPoint = item.Key;
                    var outputName = item.Value;
                    var borderType = controlPoint.OuterType;
                    var borderValue = compiler.GetExpression(controlPoint) ?? compiler.Default(borderType);

                    // Skips a self-assignment when the output reuses the inner local's identifier.
                    if (borderValue != outputName)
                    {
                        SyntaxFactoryUtils.AppendAssignmentStatement(syntaxNodes, outputName, borderValue);
                    }
                    
                    // Reset acc
                    string resetExpr = null;
                    // Example: an accumulator whose counterpart input is x resets its output to x
                    // when the condition is false; without a counterpart expression it gets the
                    // type's default.
                    var counterPart = controlPoint.CounterPart;
                    if (counterPart != null)
                    {
                        resetExpr = compiler.GetExpression(counterPart);
                    }

                    resetExpr = resetExpr ?? compiler.Default(borderType);
                    // Resets collect in elseBody and are emitted only after the if block closes.
                    SyntaxFactoryUtils.AppendAssignmentStatement(elseBody.Value, outputName, resetExpr);
                    
                    compiler.Bind(controlPoint, outputName);
                }
            }
            
            // With no used outputs there are no resets, so no else branch is written.
            if (elseBody.Value.Length > 0)
            {
                using (syntaxNodes.BeginElseStatement())
                {
                    syntaxNodes.AppendContent(elseBody.Value);
                }
            }
        }
    }
}
