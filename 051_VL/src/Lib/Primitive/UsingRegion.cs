/*
 * Implements the "Using" region, which runs its content once and then disposes the values passed
 * in through its border. Type constraints keep each border control point's inner and outer types
 * equal and require top ones to be Disposable. Compile first declares locals for the used outputs.
 * It compiles the optional Create and the default Update patch into separate buffers that share
 * one state object. It then wraps the generated block in a using statement per used input. When
 * the state must persist, it is kept in a slot so that Create runs only while the instance is
 * still null. Inside the block, each output local is assigned and bound.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using VL.Core;
using VL.Model;
using VL.Lang.Symbols;
using VL.Lang.Symbols.Mutable;
using VL.Lang.Platforms;
using VL.Lang.Platforms.Roslyn;
using VL.AppServices.CompilerServices;
using VL.Core.Utils;
using Slot = VL.Lang.Platforms.Roslyn.Slot;

namespace VL.Lib.Primitive
{
    class UsingRegion : IntrinsicRegionDefinition
    {
        /// <summary>
        /// Patch description built on the first GetPatchDescriptions call and reused afterwards.
        /// </summary>
        IPatch? FPatchDescription;

        public UsingRegion(ISymbolSource symbolSource, IPlatformTypes platformTypes)
            : base(symbolSource, platformTypes, new NameAndVersion("Using"))
        {

        }

        public override ElementKind Kind => ChoiceBasedNodeReference.UsingRegionRef.Kind;

        protected override IEnumerable<ElementKind> GetApplicationKinds()
        {
            yield return ElementKind.ApplicationStatefulRegion;
        }

        public override string? Summary => "Ensures disposal of the inputs after the region executed";

        /// <summary>
        /// Synchronous, atomic, and executed once each time the surrounding code runs.
        /// </summary>
        public override bool RegionIsSynchronous => true;
        public override bool IsAtomic => true;
        public override bool RegionExecutesOnlyOnce => true;

        /// <summary>
        /// Not an override; region pins are not offered.
        /// </summary>
        public bool SupportsPins => false;

        public override ControlPointKind SupportedBorderControlPoints => ControlPointKind.Border;

        public override IEnumerable<TypeConstraint> GetConstraints(IBuildContext buildContext, INodeSymbol node)
        {
            var platformTypes = buildContext.PlatformTypes;
            foreach (var cp in node.ControlPoints)
            {
                yield return new TypeConstraint(cp.OuterType, cp.InnerType, TypeConstraintRelation.Equal, cp, ConstraintReason.BorderCP);
                // Only top-aligned points must be Disposable subtypes, since only inputs are
                // wrapped in using statements.
                if (cp.Alignment == Alignment.Top)
                    yield return new TypeConstraint(cp.OuterType, platformTypes.Disposable, TypeConstraintRelation.Subtype, cp, ConstraintReason.BorderCP);
            }
        }

        public override IEnumerable<IPatch> GetPatchDescriptions(INode node)
        {
            yield return FPatchDescription ?? InterlockedHelper.Init(ref FPatchDescription, GetPatchDescription());
        }

        internal static IPatch GetPatchDescription()
        {
            // Master patch with an optional "Create" subpatch and a mandatory, default "Update"
            // subpatch.
            var def = new MutableModel.Patch(ElementKind.MasterPatchFlag, null);
            def.Children.Add(new MutableModel.Patch(ElementKind.SubPatchFlag, def, "Create")
            {
                IsOptional = true,
            });
            def.Children.Add(new MutableModel.Patch(ElementKind.SubPatchFlag, def, "Update")
            {
                IsOptional = false,
                IsDefault = true
            });
            return def;
        }

        //create code for the using region
		public override void Compile(PatchCompiler compiler, IPatchSymbol patch, INodeSymbol node, IndentingStringBuilder syntaxNodes, IBorderControlPointSymbol? cp = null)
		{
			// Single throws unless the region holds exactly one child patch.
			var childPatch = ((ICompoundSymbol)node).Patches.Single();
			var childPatches = childPatch.Patches;
			var create = childPatches.FirstOrDefault(p => p.Name == NameAndVersion.Create);
			var update = childPatches.FirstOrDefault(p => p.Name == NameAndVersion.Update);

			// make Pooled<...>
			using var usedInputs = Pooled.GetDictionary<IBorderControlPointSymbol, string>();

			// Each used output gets a local declared before the using block, so it stays visible
			// after the block; an existing compiler local is reused instead of declaring a new
			// one.
			foreach (var cPoint in node.OutputControlPoints.Where(p => !p.IsUnused))
			{
				if (compiler.Locals.TryGetValue(cPoint, out var local))
				{
					Pooled.Add(usedInputs, cPoint, local.Identifier);
					continue;
				}

				var type = compiler.GetTypeExpression(cPoint.OuterType);
				var localName = compiler.GenerateLocalName(cPoint);
				Pooled.Add(usedInputs, cPoint, compiler.IdentifierName(localName));

				syntaxNodes.AppendLocalDeclarationStatement2(type, localName);
			}

			var ps = compiler.CurrentState;
			// The region state lives on the stack when the parent state does, otherwise on the
			// heap keyed by the child patch.
			var s = ps.IsOnStack
				? ps.NewStateOnStack()
				: ps.NewStateOnHeap(childPatch, false);

			using var createCode = IndentingStringBuilderPool.Rent();
			if (create != null)
			{
				// Bindings made while compiling Create are restored at the end of this block,
				// before Update is compiled.
				using var __ = compiler.SaveBindings();
				compiler.Compile(createCode.Value, create, s);
			}
			using var updateCode = IndentingStringBuilderPool.Rent();
			compiler.Compile(updateCode.Value, update, s);

            Slot? slot = null;
            // Only persistent state gets a slot named after the node's element id, and its local
            // is restored from that slot.
            if (s.IsNeeded)
            {
                slot = ps.GetOrCreateSlot("__using_" + node.UniqueId.ElementId, compiler.PlatformTypes.Object, true);
                syntaxNodes.AppendLocalDeclarationStatement(s.LocalName, s.Restore(ps.ReadSlot(slot)));
               
            }

			// Emitting usings in reverse makes the last input the outermost, so after the block
			// the first input is disposed first and the last one last; inputs without an
			// expression get no using.
			foreach (var inputPoint in node.InputControlPoints.Reverse())
				if (!inputPoint.IsUnused)
				{
					var pointExpr = compiler.GetExpression(inputPoint);
					if (pointExpr != null)
						syntaxNodes.AppendLine($"using ({pointExpr})");
				}

			using (var b = syntaxNodes.BeginCodeBlock())
			{
                // With a slot, Create runs only while the restored instance is null, Update runs
                // every time, and the updated instance is written back to the slot.
                if (slot != null)
                {
                    // We have previous state - execute the Update only
                    using (syntaxNodes.BeginIfStatement(s.Instance + " == null"))
                    {
                        syntaxNodes.AppendAssignmentStatement(s.Instance, s.CreateInstance(syntaxNodes));
                        syntaxNodes.AppendContent(createCode.Value);
                    }
                    syntaxNodes.AppendContent(updateCode.Value);
                    compiler.WriteSlot(syntaxNodes, slot, s.UpdateInstance(syntaxNodes));
                }
                else
                {
                    // First frame - or state isn't kept - always execute the full block
                    s.DeclareSlotsAsLocals(syntaxNodes);
                    // Without persistent state, slots become locals, Create and Update both run,
                    // and managed slots are disposed at the end.
                    syntaxNodes.AppendContent(createCode.Value);
                    syntaxNodes.AppendContent(updateCode.Value);
                    s.DisposeManagedSlots(syntaxNodes);
                }

				foreach (var pair in usedInputs.Value)
				{
					// bind local to output pin of compoundnode
					var controlPoint = pair.Key;
					var local = pair.Value;

					// Assigned inside the block, before the usings dispose the inputs; an
					// unconnected point falls back to the default of its outer type.
					var expr = compiler.GetExpression(controlPoint) ?? compiler.Default(controlPoint.OuterType);
					syntaxNodes.AppendAssignmentStatement(local, expr);
					// From here on, reads of the output control point resolve to the local
					// declared before the block.
					compiler.Bind(controlPoint, local);
				}
			}
		}
    }
}
