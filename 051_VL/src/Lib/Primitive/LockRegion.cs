/*
 * Defines intrinsic lock regions that compile to C# text running their body only after
 * ThreadingUtils.TryEnter succeeds for a key within a timeout. AbstractLockRegion holds the shared
 * compile logic, and each subclass supplies the main Key pin and the key expression through
 * GetKeyInput. LocalLockRegion passes the Key value straight through. InterProcessLockRegion
 * instead passes the result of ThreadingUtils.EnsureMutex over a per-node MutexManager slot.
 * Compile declares outputs, compiles the optional Create and the Update patches, and wraps them in
 * an if that holds the lock handle in a using declaration, with an else branch setting outputs to
 * default.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using ImmutableObjectGraph;
using VL.Core;
using VL.Core.Utils;
using VL.Lang.Symbols;
using VL.Lang.Symbols.Mutable;
using VL.Lang.Platforms;
using VL.Lang.Platforms.Roslyn;
using VL.Model;
using VL.MutableModel;
using VL.AppServices.CompilerServices.Intrinsics;
using Patch = VL.MutableModel.Patch;
using Pin = VL.MutableModel.Pin;
using Slot = VL.Lang.Platforms.Roslyn.Slot;
using CompileTimeValue = VL.Model.CompileTimeValue;

namespace VL.Lib.Primitive
{
    /// <summary>
    /// Subclasses must supply Summary, GetMainInput and GetKeyInput; everything else, including
    /// code generation, is shared here.
    /// </summary>
    abstract class AbstractLockRegion : IntrinsicRegionDefinition
    {
        public AbstractLockRegion(ISymbolSource symbolSource, IPlatformTypes platformTypes, NameAndVersion name)
            : base(symbolSource, platformTypes, name)
        {
            // Every lock region is filed under the System.Threading.Advanced category.
            ParentCategory = Category.GetCategoryAndSmellForFullName("System.Threading.Advanced");
        }

        public abstract override string Summary { get; }

        public override ElementKind Kind => ChoiceBasedNodeReference.LockRegionRef.Kind;

        protected override IEnumerable<ElementKind> GetApplicationKinds()
        {
            yield return ElementKind.ApplicationStatefulRegion;
        }

        public sealed override CategoryAndSmell ParentCategory { get; }

        public override bool RegionIsSynchronous => true;

        public override bool IsAtomic => true;

        public override bool RegionExecutesOnlyOnce => true;

        public bool SupportsPins => false;

        /// <summary>
        /// Plain border points, not accumulators, so outputs need no counterpart to reset to.
        /// </summary>
        public override ControlPointKind SupportedBorderControlPoints => ControlPointKind.Border;

        protected abstract IPinDefinitionSymbol GetMainInput();

        protected override IEnumerable<IPinDefinitionSymbol> GetInputs()
        {
            yield return GetMainInput();
            // Compile reads node.Inputs[1] as this pin, which holds only while GetMainInput is
            // yielded first and Timeout second.
            yield return new PinDefinitionSymbol(this, ElementKind.InputPin, "Timeout", PlatformTypes.Float64)
            {
                Value = new CompileTimeValue("-1")
            };
        }

        /// <summary>
        /// One equality constraint per control point forces each value to keep the same type inside
        /// and outside the region.
        /// </summary>
        public override IEnumerable<TypeConstraint> GetConstraints(IBuildContext buildContext, INodeSymbol node)
        {
            var types = buildContext.PlatformTypes;
            foreach (var cp in node.ControlPoints)
            {
                yield return new TypeConstraint(cp.OuterType, cp.InnerType, TypeConstraintRelation.Equal, cp, ConstraintReason.BorderCP);
            }
        }

        IPatch FPatchDescription;

        public override IEnumerable<IPatch> GetPatchDescriptions(INode node)
        {
            yield return FPatchDescription ?? InterlockedHelper.Init(ref FPatchDescription, app());
        }

        /// <summary>
        /// Same shape as the If region's description, but the default required sub-patch is named
        /// "Update".
        /// </summary>
        internal static IPatch app()
        {
            var app = new Patch(ElementKind.MasterPatchFlag);
            app.Children.Add(new Patch(ElementKind.SubPatchFlag, app, "Create") { IsOptional = true });
            app.Children.Add(new Patch(ElementKind.SubPatchFlag, app, "Update") { IsOptional = false, IsDefault = true });
            return app;
        }
        
        /// <summary>
        /// Returns the C# expression text passed as the first argument to TryEnter.
        /// </summary>
        protected abstract string GetKeyInput(PatchCompiler compiler, IPatchSymbol patch, INodeSymbol node, IndentingStringBuilder syntaxNodes);
        
        public override void Compile(PatchCompiler compiler, IPatchSymbol patch, INodeSymbol node, IndentingStringBuilder syntaxNodes, IBorderControlPointSymbol cp = null)
        {
            var regionPatch = node.Patches.Single();

            // Avoid allocations in Body method below
            var subPatches = regionPatch.Patches;
            var creatorPatch = subPatches.FirstOrDefault(p => p.Name == NameAndVersion.Create);
            var updaterPatch = subPatches.FirstOrDefault(p => p.Name == NameAndVersion.Update);

            // Execute Functions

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
            var state = currentState.IsOnStack ? currentState.NewStateOnStack() : currentState.NewStateOnHeap(regionPatch, false);
            
            using var bodyInit = IndentingStringBuilderPool.Rent();
            using var bodyUpdate = IndentingStringBuilderPool.Rent();

            if (creatorPatch != null)
            {
                using (compiler.SaveBindings())
                    compiler.Compile(bodyInit.Value, creatorPatch, state, true);
            }
            compiler.Compile(bodyUpdate.Value, updaterPatch, state);

            // lockVar receives TryEnter's out value; lockVarUsingName holds it in a using
            // declaration.
            var lockVar = compiler.GenerateLocalName("lock");
            var lockVarUsingName = compiler.GenerateLocalName("__");
            
            // Create body
            using (var usingTryEnter = IndentingStringBuilderPool.Rent())
            {
                // As the first statement of the if body, the using declaration disposes the lock
                // handle on every exit from that block, including exceptions.
                usingTryEnter.Value.AppendLine($"using var {lockVarUsingName} = {lockVar};");
                
                Slot stateStorageSlot = null;
                if (state.IsNeeded)
                {
                    // The restored state local is written to syntaxNodes, ahead of the if, so the
                    // lock body can read and assign it.
                    stateStorageSlot = currentState.GetOrCreateSlot("__lock_" + node.UniqueId.ElementId, compiler.PlatformTypes.Object);
                    SyntaxFactoryUtils.AppendLocalDeclarationStatement(syntaxNodes, state.LocalName,
                        state.Restore(currentState.ReadSlot(stateStorageSlot)));
                    // Create runs only on a successful entry that finds no state instance yet.
                    using (usingTryEnter.Value.BeginIfStatement($"{state.Instance} is null"))
                    {
                        usingTryEnter.Value.AppendLine($"{state.Instance} = {state.CreateInstance(usingTryEnter.Value)};");
                        usingTryEnter.Value.AppendContent(bodyInit.Value);
                    }
                 
                    usingTryEnter.Value.AppendContent(bodyUpdate.Value);
                    // State is saved back only when the lock was taken; a timed-out attempt leaves
                    // the slot unchanged.
                    compiler.WriteSlot(usingTryEnter.Value, stateStorageSlot, state.UpdateInstance(usingTryEnter.Value));
                }
                else
                {
                    state.DeclareSlotsAsLocals(usingTryEnter.Value);
                    
                    // Write update body
                    usingTryEnter.Value.AppendContent(bodyInit.Value);
                    usingTryEnter.Value.AppendContent(bodyUpdate.Value);
                    
                    // Disposed because their lifetime ended
                    state.DisposeManagedSlots(usingTryEnter.Value);
                }

                using var elseBody = IndentingStringBuilderPool.Rent();
                foreach (var item in outputs.Value)
                {
                    var controlPoint = item.Key;
                    var outputName = item.Value;
                    var borderType = controlPoint.OuterType;
                    var borderValue = compiler.GetExpression(controlPoint) ?? compiler.Default(borderType);

                    // Outputs are always assigned in the lock body, while the else branch sets
                    // each one to the type's default.
                    SyntaxFactoryUtils.AppendAssignmentStatement(usingTryEnter.Value, outputName, borderValue);
                    compiler.Bind(controlPoint, outputName);
                    SyntaxFactoryUtils.AppendAssignmentStatement(elseBody.Value, outputName, compiler.Default(borderType));
                }

                // The key expression is built here, after the body text, but it is emitted ahead
                // of the body as part of the if condition.
                var key = GetKeyInput(compiler, patch, node, syntaxNodes);

                // An unconnected Timeout falls back to a default literal instead of the pin's
                // compile-time value.
                var timeout = compiler.GetExpression(node.Inputs[1]) ?? SyntaxFactoryUtils.DefaultLiteralExpression();
                
                // The generated condition declares the out lock variable, which the using
                // declaration inside the body then takes over.
                using (syntaxNodes.BeginIfStatement($"{compiler.GetTypeExpression(typeof(ThreadingUtils))}.{nameof(ThreadingUtils.TryEnter)}({key}, {timeout}, out var {lockVar})"))
                {
                    syntaxNodes.AppendContent(usingTryEnter.Value);
                }
            
                using (syntaxNodes.BeginElseStatement())
                {
                    syntaxNodes.AppendContent(elseBody.Value);
                } 
            }
        }
    }

    /// <summary>
    /// Uses the Key object itself as the lock key within the current process.
    /// </summary>
    sealed class LocalLockRegion : AbstractLockRegion
    {
        public LocalLockRegion(ISymbolSource symbolSource, IPlatformTypes platformTypes)
            : base(symbolSource, platformTypes, new NameAndVersion("Lock"))
        {
        }

        public override string Summary => "Synchronizes access to a shared resource.";

        protected override string GetKeyInput(PatchCompiler compiler, IPatchSymbol patch, INodeSymbol node, IndentingStringBuilder syntaxNodes)
        {
            // An unconnected Key yields default of type Mutex as the key expression.
            return compiler.GetExpression(node.Inputs[0]) ?? SyntaxFactoryUtils.DefaultExpression(compiler.GetTypeExpression(typeof(Mutex)));
        }

        protected override IPinDefinitionSymbol GetMainInput() => new PinDefinitionSymbol(this, ElementKind.InputPin, "Key", PlatformTypes.Object);
    }

    /// <summary>
    /// Keys the lock by a String name that ThreadingUtils.EnsureMutex turns into the object passed
    /// to TryEnter.
    /// </summary>
    sealed class InterProcessLockRegion : AbstractLockRegion
    {
        public InterProcessLockRegion(ISymbolSource symbolSource, IPlatformTypes platformTypes)
            : base(symbolSource, platformTypes, new NameAndVersion("Lock", "Inter-process"))
        {
        }

        public override string Summary => "Synchronizes access to a shared resource across process boundaries";

        public override ImmutableArray<string> Tags => ImmutableCollectionsMarshal.AsImmutableArray(new[] { "mutex" });

        protected override string GetKeyInput(PatchCompiler compiler, IPatchSymbol patch, INodeSymbol node, IndentingStringBuilder syntaxNodes)
        {
            // The element id makes the MutexManager slot unique per node; EnsureSlot creates it
            // through the factory when absent.
            var mutexSlotName = "__mutex_" + node.UniqueId.ElementId;
            var mutexManagerSlot = compiler.CurrentState.EnsureSlot(mutexSlotName, (n) => new Slot(compiler.NameGenerator, n, compiler.PlatformTypes.GetTypeSymbol(typeof(ThreadingUtils.MutexManager)), false, false, true, true, false, false, null, null, false, null, default((string, string)), null));

            // Generates EnsureMutex(ref slot, key); passing the slot by ref lets EnsureMutex
            // replace the manager stored there.
            return SyntaxFactoryUtils.InvocationExpression(
                SyntaxFactoryUtils.MemberAccessExpression(compiler.GetTypeExpression(typeof(ThreadingUtils)), nameof(ThreadingUtils.EnsureMutex)),
                SyntaxFactoryUtils.Argument(Microsoft.CodeAnalysis.RefKind.Ref, compiler.CurrentState.ReadSlot(mutexManagerSlot)),
                SyntaxFactoryUtils.Argument(compiler.GetExpression(node.Inputs[0]) ?? SyntaxFactoryUtils.DefaultExpression(compiler.GetTypeExpression(typeof(Mutex)))));
        }

        /// <summary>
        /// The Key pin defaults to "GlobalResource" when no other value is given.
        /// </summary>
        protected override IPinDefinitionSymbol GetMainInput() => new PinDefinitionSymbol(this, ElementKind.InputPin, "Key", PlatformTypes.String) { Value = new CompileTimeValue("GlobalResource") };
    }
}
