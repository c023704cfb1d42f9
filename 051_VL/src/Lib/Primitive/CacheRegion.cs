/*
 * Generates C# for a Cache region that runs its body only when Force is set or its inputs differ
 * from the last run, and otherwise hands on the outputs it cached before. Each node has its own
 * thread-static slot holding a CacheManager, typed by a tuple of the node's used input types and a
 * tuple of its used output types. Compile reads that slot and creates the manager when it is null.
 * It then builds the current input tuple, checks for a change and compiles the Create and Then
 * sub-patches into the branch that runs on a change. After calling Update on the manager it writes
 * the slot back. Output control points are unpacked from the manager's Outputs tuple into fresh
 * locals and bound to them; a request for a bound cached output emits only that unpacking.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Core;
using VL.Model;
using VL.Core.Utils;
using VL.Lang.Symbols;
using VL.Lang.Symbols.Mutable;
using VL.Lang.Platforms;
using VL.Lang.Platforms.Roslyn;
using VL.AppServices.CompilerServices.Intrinsics;
using Slot = VL.Lang.Platforms.Roslyn.Slot;

namespace VL.Lib.Primitive
{
    /// <summary>
    /// The region's inner layout reuses the If region's patch description, so its sub-patches are
    /// the Create and Then patches that Compile looks up by name.
    /// </summary>
    class CacheRegion : IntrinsicRegionDefinition
    {
        const string ForceInputName = "Force";
        const string DisposeOldInstancesName = "Dispose Cached Outputs";
        const string HasChangedOutputName = "Has Changed";

        /// <summary>
        /// Built on first request and then shared by every node of this definition, since it is the
        /// first description the If region produces.
        /// </summary>
        IPatch? FPatchDescription;

        public CacheRegion(ISymbolSource symbolSource, IPlatformTypes platformTypes)
            : base(symbolSource, platformTypes, new NameAndVersion("Cache"))
        {
        }

        public override bool RegionExecutesOnlyOnce => true;

        public override bool IsAtomic => true;

        public override bool RegionIsSynchronous => true;

        public bool SupportsPins => false;

        public override ElementKind Kind => ChoiceBasedNodeReference.CacheRegionRef.Kind;

        protected override IEnumerable<ElementKind> GetApplicationKinds()
        {
            yield return ElementKind.ProcessStatefulRegion;
        }

        /// <summary>
        /// Compile reads these pins by position (Force as Inputs[0], Dispose Cached Outputs as
        /// Inputs[1], Has Changed as Outputs[0]), so the yield order here and in GetOutputs must
        /// stay in step with it.
        /// </summary>
        protected override IEnumerable<IPinDefinitionSymbol> GetInputs()
        {
            yield return new PinDefinitionSymbol(this, ElementKind.InputPin, ForceInputName, PlatformTypes.Boolean);
            yield return new PinDefinitionSymbol(this, ElementKind.InputPin, DisposeOldInstancesName, PlatformTypes.Boolean);
        }

        protected override IEnumerable<IPinDefinitionSymbol> GetOutputs()
        {
            yield return new PinDefinitionSymbol(this, ElementKind.OutputPin, HasChangedOutputName, PlatformTypes.Boolean);
        }

        public override IEnumerable<IPatch> GetPatchDescriptions(INode node)
        {
            // The field is filled through InterlockedHelper.Init on the first request and returned
            // as is afterwards, so the node passed on that first call decides the shared
            // description.
            yield return FPatchDescription ?? (FPatchDescription = InterlockedHelper.Init(ref FPatchDescription, CreatePatchDescription()));

            IPatch CreatePatchDescription() => new IfRegion(SymbolSource, PlatformTypes).GetPatchDescriptions(node).First();
        }

        public override ControlPointKind SupportedBorderControlPoints => ControlPointKind.Border;

        public override string Summary => "Whenever an input value changes the region executes and caches the output values.";

        public override ImmutableArray<string> Tags
        {
            get
            {
                return ImmutableArray.Create("changed");
            }
        }

        /// <summary>
        /// Only control points on the bottom border are reported as cached; every other alignment
        /// returns false.
        /// </summary>
        public override bool IsCached(IBorderControlPointSymbol cp)
        {
            return cp.Alignment == VL.Model.Alignment.Bottom;
        }

        /// <summary>
        /// Leaves both pin arrays unchanged, so every Cache node keeps its three fixed pins.
        /// </summary>
        public override void FilterPins(INodeSymbol node, ref ImmutableArray<IPinDefinitionSymbol> inputs, ref ImmutableArray<IPinDefinitionSymbol> outputs)
        {
        }

        /// <summary>
        /// Every place that builds or reads a tuple applies this same filter. The manager's type
        /// arguments, the input tuple, the default outputs and the deconstruction therefore agree
        /// on the same members in the same order.
        /// </summary>
        static IEnumerable<IBorderControlPointSymbol> GetControlPoints(IEnumerable<IBorderControlPointSymbol> controlPoints)
        {
            return controlPoints.Where(cp => !cp.OuterType.IsUnused);
        }

        /// <summary>
        /// A non-null bcp means only a cached output has to be bound, so only the manager lookup
        /// and the output unpacking are emitted. Otherwise the change check, the conditional body
        /// run and the write-back are generated.
        /// </summary>
        public override void Compile(PatchCompiler compiler, IPatchSymbol patch, INodeSymbol node, IndentingStringBuilder syntaxNodes, IBorderControlPointSymbol? bcp)
        {
            var platformTypes = compiler.PlatformTypes;

            var currentState = compiler.CurrentState;
            // The slot key includes the node's element id, giving each Cache node its own manager.
            // For example, two used inputs of types A and B and one used output of type C give a
            // CacheManager over a tuple of A and B and a one-element tuple of C.
            var slot = currentState.EnsureSlot("__cache_" + node.UniqueId.ElementId, name =>
            {
                var cacheManagerType = (IConcreteTypeSymbol)platformTypes.GetTypeSymbol(typeof(CacheManager<,>));
                var valueTupleType = platformTypes.GetValueTupleType(GetControlPoints(node.InputControlPoints).Select(cp => cp.OuterType));
                var outputTupleType = platformTypes.GetValueTupleType(GetControlPoints(node.OutputControlPoints).Select(cp => cp.OuterType));
                var cacheManagerInstance = cacheManagerType.CreateInstance(valueTupleType, outputTupleType);

                // The slot is thread-static with a null initializer, so each thread starts without
                // a manager and the null check below creates one for that thread.
                return new Slot(compiler.NameGenerator, name, cacheManagerInstance, isThreadStatic: true, symbol: node, initializer: () => SyntaxFactoryUtils.NullLiteralExpression());
            });

            var manager = compiler.GenerateLocalName("manager");
            // The manager is read into a local and may be replaced by Update; it is stored again
            // only by WriteSlot at the end.
            syntaxNodes.AppendLocalDeclarationStatement(manager, currentState.ReadSlot(slot));

            // The new manager starts with the default value of every used output, so there are
            // outputs to unpack even before the body has run once.
            using var isNullStatements = IndentingStringBuilderPool.Rent();

            // Assign a new instance on first usage
            isNullStatements.Value.AppendAssignmentStatement(manager, SyntaxFactoryUtils.ObjectCreationExpression
                (
                    compiler.GetTypeExpression(slot.Type),
                    SyntaxFactoryUtils.Argument
                    (
                        ToTupleExpression(
                            GetControlPoints(node.OutputControlPoints)
                            .Select(c => SyntaxFactoryUtils.Argument(compiler.Default(c.OuterType, isNullStatements.Value)))
                        )
                    )
                ));

            using (syntaxNodes.BeginIfStatement($"{manager} is null"))
            {
                syntaxNodes.AppendContent(isNullStatements.Value);
            }

            // Deconstruct outputs if cached output is binding
            if (bcp != null)
            {
                // Returns before the change check and the write-back, so this path neither runs
                // the body nor stores the manager.
                BindOutputControlPoints(compiler, node, syntaxNodes, manager);
                return;
            }

            var patchSymbol = node.Patches.Single();
            var patches = patchSymbol.Patches;
            // Create may be missing and is then skipped; Then is always compiled.
            var createPatch = patches.FirstOrDefault(p => p.Name == NameAndVersion.Create);
            var updatePatch = patches.FirstOrDefault(p => p.Name == NameAndVersion.Then);

            var inputs = compiler.GenerateLocalName("inputs");
            // An input without an expression falls back to its type's default, so the tuple has
            // one element for each used input control point.
            syntaxNodes.AppendLocalDeclarationStatement(inputs, 
                ToTupleExpression(
                    GetControlPoints(node.InputControlPoints)
                    .Select(cp => SyntaxFactoryUtils.Argument(
                        compiler.GetExpression(cp) ?? compiler.Default(cp.OuterType)))
                ));
            var inputsRef = compiler.IdentifierName(inputs);

            var outputs = compiler.GenerateLocalName("outputs");
            // This local holds the last cached tuple. Only the changed branch overwrites it, so
            // when nothing changed the previous values are unpacked again.
            syntaxNodes.AppendLocalDeclarationStatement(outputs, SyntaxFactoryUtils.MemberAccessExpression(manager, "Outputs"));
            var outputsRef = compiler.IdentifierName(outputs);

            // Find out if something has changed
            var forceInput = node.Inputs[0];
            var disposeInput = node.Inputs[1];
            var output = node.Outputs[0];

            const string updateName = "Update";
            var hasChanged = compiler.GenerateLocalName(output);
            var forceHasChanged = compiler.GetExpression(forceInput);
            // Force short-circuits the comparison, so InputsChanged is not called when Force is
            // true, and Has Changed is true on every forced run.
            syntaxNodes.AppendLine($"var {hasChanged} = {forceHasChanged} || {manager}.{nameof(CacheManager<ValueTuple, ValueTuple>.InputsChanged)}({inputsRef});");
            var outputHasChanged = compiler.IdentifierName(hasChanged);
            compiler.Bind(output, outputHasChanged);

            using var thenStatements = IndentingStringBuilderPool.Rent();
            using var noThenStatements = IndentingStringBuilderPool.Rent();

            // Dispose if requested
            var disposeInputExpression = compiler.GetExpressionOrDefault(disposeInput);
            // Old outputs are disposed only inside the changed branch and before the body runs, so
            // they are released only when new ones are about to be computed.
            using (thenStatements.Value.BeginIfStatement(disposeInputExpression))
            {
                thenStatements.Value.AppendLine($"{manager}.{nameof(CacheManager<ValueTuple, ValueTuple>.DisposeOutputs)}();");
            }

            // The node context's IsImmutable flag is passed to both Update calls below.
            var IsImmutable = SyntaxFactoryUtils.MemberAccessExpression(compiler.NodeContext, nameof(NodeContext.IsImmutable));

            // Call Create and Update
            var createState = currentState.IsOnStack
                ? currentState.NewStateOnStack()
                : currentState.NewStateOnHeap(patchSymbol, false);

            // The Create patch is compiled into updateStatements and the Then patch into
            // calcStatements. Where they are emitted depends on whether the body keeps state
            // between runs.
            using var updateStatements = IndentingStringBuilderPool.Rent();
            using var calcStatements = IndentingStringBuilderPool.Rent();

            // Bindings are saved around the Create compile, so what it binds is scoped to that
            // step.
            if (createPatch != null)
                using (compiler.SaveBindings())
                    compiler.Compile(updateStatements.Value, createPatch, createState, true, false);
            compiler.Compile(calcStatements.Value, updatePatch, createState, false, false);

            // Stays a default literal when the body has no state, so Update then receives no
            // state.
            var createState_State = SyntaxFactoryUtils.DefaultLiteralExpression();

            // With persistent state, the instance is restored from manager.State. Create runs only
            // while that instance is still null, which is on the first change, and Then runs on
            // every change. The updated instance is passed to Update for the next run.
            if (createState.IsNeeded)
            {
                thenStatements.Value.AppendLocalDeclarationStatement(createState.LocalName, createState.Restore(SyntaxFactoryUtils.MemberAccessExpression(manager, nameof(CacheManager<ValueTuple, ValueTuple>.State))));

                using (thenStatements.Value.BeginIfStatement($"{createState.Instance} is null"))
                {
                    thenStatements.Value.AppendLine($"{createState.Instance} = {createState.CreateInstance(thenStatements.Value)};");
                    thenStatements.Value.AppendContent(updateStatements.Value);
                }

                thenStatements.Value.AppendContent(calcStatements.Value);

                createState_State = createState.UpdateInstance(thenStatements.Value);
            }
            else
            {
                // Without persistent state, the body's slots are locals inside the changed branch.
                // Create and Then both run on every change, and managed slots are disposed at the
                // end of the branch.
                createState.DeclareSlotsAsLocals(thenStatements.Value);
                thenStatements.Value.AppendContent(updateStatements.Value);
                thenStatements.Value.AppendContent(calcStatements.Value);
                createState.DisposeManagedSlots(thenStatements.Value);
            }

            // Update manager
            thenStatements.Value.AppendAssignmentStatement(outputsRef, ToTupleExpression(GetControlPoints(node.OutputControlPoints)
                        .Select(cp => SyntaxFactoryUtils.Argument(
                        compiler.GetExpression(cp) ?? compiler.Default(cp.OuterType) ))));
            // The result of Update replaces the local manager, so a different instance returned by
            // Update is the one written back.
            thenStatements.Value.AppendAssignmentStatement(manager, SyntaxFactoryUtils.InvocationExpression(SyntaxFactoryUtils.MemberAccessExpression(manager, updateName),
                SyntaxFactoryUtils.Argument(inputsRef),
                SyntaxFactoryUtils.Argument(IsImmutable),
                SyntaxFactoryUtils.Argument(disposeInputExpression),
                SyntaxFactoryUtils.Argument(createState_State),
                SyntaxFactoryUtils.Argument(outputsRef)));

            // Otherwise only update the manager; under copy-on-write a changed flag gives a new one
            noThenStatements.Value.AppendAssignmentStatement(manager, SyntaxFactoryUtils.InvocationExpression(SyntaxFactoryUtils.MemberAccessExpression(manager, updateName),
               SyntaxFactoryUtils.Argument(inputsRef),
               SyntaxFactoryUtils.Argument(IsImmutable),
               SyntaxFactoryUtils.Argument(disposeInputExpression)));

            // Has Changed chooses between the full run and the three-argument Update, which passes
            // no state or outputs.
            using (syntaxNodes.BeginIfStatement(outputHasChanged))
            {
                syntaxNodes.AppendContent(thenStatements.Value);
            }
            using (syntaxNodes.BeginElseStatement())
            {
                syntaxNodes.AppendContent(noThenStatements.Value);
            }

            // Assign outputs
            DeconstructOutputs(compiler, node, syntaxNodes, outputsRef);

            // Write back
            compiler.WriteSlot(syntaxNodes, slot, manager);

            // C# tuple literals need at least two elements, so zero or one arguments go through
            // ValueTuple.Create instead. For example, one argument x gives ValueTuple.Create(x),
            // and x and y give (x, y).
            string ToTupleExpression(IEnumerable<string> arguments)
            {
                using var argumentList = arguments.ToPooledList();
                switch (argumentList.Value.Count)
                {
                    case 0:
                        return SyntaxFactoryUtils.InvocationExpression(SyntaxFactoryUtils.MemberAccessExpression(compiler.GetTypeExpression(typeof(ValueTuple)), "Create"));
                    case 1:
                        return SyntaxFactoryUtils.InvocationExpression(SyntaxFactoryUtils.MemberAccessExpression(compiler.GetTypeExpression(typeof(ValueTuple)), "Create"), argumentList.Value[0]);
                    default:
                        return SyntaxFactoryUtils.TupleExpression(argumentList.Value);
                }
            }
        }

        /// <summary>
        /// Emits nothing when the compiler has no current state.
        /// </summary>
        void BindOutputControlPoints(PatchCompiler compiler, INodeSymbol node, IndentingStringBuilder syntaxNodes, string manager)
        {
            if (compiler.CurrentState is null)
            {
                return;
            }
            
            var outputs = SyntaxFactoryUtils.MemberAccessExpression(manager, "Outputs");
            DeconstructOutputs(compiler, node, syntaxNodes, outputs);
        }

        void DeconstructOutputs(PatchCompiler compiler, INodeSymbol node, IndentingStringBuilder syntaxNodes, string outputs)
        {
            using (var controlPoints = GetControlPoints(node.OutputControlPoints).ToPooledList())
            using (var outputNames = Pooled.GetList<string>())
            {
                foreach (var c in controlPoints.Value)
                {
                    // Each used output gets a fresh local named after its metadata name. The
                    // control point is bound to that local, so code downstream reads the local.
                    var cpName = compiler.GenerateLocalName(c.MetadataName);
                    outputNames.Add(cpName);
                    compiler.Bind(c, compiler.IdentifierName(cpName));
                }

                // Mirrors ToTupleExpression: no outputs emit nothing, one output reads Item1
                // because a one-element deconstruction is not valid C#, and two or more use var
                // (a, b) = outputs.
                switch (outputNames.Value.Count)
                {
                    case 0:
                        break;
                    case 1:
                        syntaxNodes.AppendLocalDeclarationStatement(outputNames.Value[0], SyntaxFactoryUtils.MemberAccessExpression(outputs, "Item1"));
                        break;
                    default:
                        syntaxNodes.AppendLine($"var ({String.Join(", ", outputNames.Value)}) = {outputs};");
                        break;
                }
            }
        }
    }
}
