/*
 * Builds, without executing it, one compound command that removes everything flagged with compiler
 * errors in a patch body, then does the same for each region's body. Links are removed when they
 * are dangling, erroneous, or attached to an erroneous patch cast. Erroneous pads, nodes and
 * regions are removed whole. Nodes and regions without errors keep everything except their
 * erroneous pins and fragments.
 */
using System.Collections.Generic;
using System.Linq;

namespace VL.Lang.Commands
{
	using VL.Core;
	using VL.Core.Commands;
	using VL.Lang.Model;
	using VL.Lang.Symbols;

	public class RemoveErrorsCommand : CompoundCommand
	{
		public RemoveErrorsCommand(VLBody patch)
		{
			// This set is shared across the recursion, so a link found both directly and through
			// an affected node is queued for removal only once.
			var removedElements = new HashSet<VLCodeElement>();
			ComposeCommand(patch, removedElements);
		}

		void ComposeCommand(VLBody patch, HashSet<VLCodeElement> removedElements)
		{
			foreach (var e in patch.Links)
			{
				if (e.Source == null || e.Sink == null || e.HasCompilerErrors)
				{
					if (removedElements.Add(e))
						this.Append(Command.Remove(patch.Links, e));
				}
				else if (e.SourcePatchCast.HasCompilerErrors || e.SinkPatchCast.HasCompilerErrors)
				{
					if (removedElements.Add(e))
						this.Append(Command.Remove(patch.Links, e));
				}
			}
			foreach (var pad in patch.Inlets)
			{
				if (pad.HasCompilerErrors)
					this.Append(Command.Remove(patch.Inlets, pad));
			}
			foreach (var pad in patch.Outlets)
			{
				if (pad.HasCompilerErrors)
					this.Append(Command.Remove(patch.Outlets, pad));
			}
			foreach (var op in patch.NodeApplications.Concat<VLNodeInPatch>(patch.Regions))
			{
				if (op.HasCompilerErrors)
				{
					// Links attached to an erroneous node are removed from their own containing
					// body, which can differ from this patch.
					foreach (var e in op.GetAffectedLinks())
					{
						if (removedElements.Add(e))
							this.Append(Command.Remove(e.ContainingBody.Links, e));
					}
					if (op is VLNodeApplication)
						this.Append(Command.Remove(patch.NodeApplications, op));
					else
						this.Append(Command.Remove(patch.Regions, op));
				}
				else
				{
					foreach (var input in op.Inputs)
					{
						if (input.HasCompilerErrors)
							this.Append(Command.Remove(op.Inputs, input));
					}
					foreach (var output in op.Outputs)
					{
						if (output.HasCompilerErrors)
							this.Append(Command.Remove(op.Outputs, output));
					}
					var procOp = op as VLProcessApplication;
					if (procOp != null)
					{
						foreach (var fragment in procOp.Fragments)
						{
							if (fragment.HasCompilerErrors)
								this.Append(Command.Remove(procOp.Fragments, fragment));
						}
					}
				}
			}

			// The recursion reaches region bodies at any depth, including regions already queued
			// for removal, since nothing has executed yet.
			foreach (var region in patch.Regions)
			{
				ComposeCommand(region.Body, removedElements);
			}
		}
	}
}
