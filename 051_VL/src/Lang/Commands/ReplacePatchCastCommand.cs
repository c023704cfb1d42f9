/*
 * Builds a compound command that deletes one patch cast, adds a replacement to the same body, and
 * rewires the old cast's links to matching hubs on the replacement.
 */
using System.Linq;
using VL.Core;
using VL.Core.Commands;
using VL.Lang.Model;

namespace VL.Lang.Commands
{
    public class ReplacePatchCastCommand : CompoundCommand
    {
        public ReplacePatchCastCommand(VLPatchCast oldPatchCast, VLPatchCast newPatchCast)
        {
            // The body is captured now, before any appended command runs.
            var body = oldPatchCast.ContainingBody;

            var delCommand = CommandFactory.Delete(new VLCodeElement[] { oldPatchCast });
            Append(delCommand);

            // This lazy query is enumerated by the loop below, still during construction, so it
            // sees the old links before the delete executes.
            var affectedLinks = CommandHelper.GetAffectedLinks(oldPatchCast).Where(l => l.SinkPatchCast == oldPatchCast || l.SourcePatchCast == oldPatchCast);

            var addCommand = body.GetAddPatchCastCommand(newPatchCast);
            Append(addCommand);

            foreach (var link in affectedLinks)
            {
                var source = link.SourcePatchCast == oldPatchCast ? GetHubReplacement(link.Source, oldPatchCast, newPatchCast) : link.Source;
                var sink = link.SinkPatchCast == oldPatchCast ? GetHubReplacement(link.Sink, oldPatchCast, newPatchCast) : link.Sink;

                // Links with no matching hub on the replacement are dropped.
                if (source == null || sink == null)
                    continue;

                var newLink = new VLLink(source, sink, link.Segments.Value);
                Append(Command.Add(body.Links, newLink));
            }
        }

        /// <summary>
        /// For a node, pins with the same direction as the original are candidates. A single
        /// candidate is taken regardless of name; otherwise the first candidate with the same name
        /// is taken, or null. Any other cast is used as the hub itself.
        /// </summary>
        private static IVLDataHub GetHubReplacement(IVLDataHub original, VLPatchCast oldPatchCast, VLPatchCast newPatchCast)
        {
            var newNode = newPatchCast as VLNodeInPatch;
            if (newNode != null)
            {
                var possiblePins = newNode.InAndOutputs.Where(p => p.IsSource == original.IsSource).ToArray();
                if (possiblePins.Length == 1)
                    return possiblePins[0];

                return possiblePins.FirstOrDefault(p => p.IsSource == original.IsSource && p.Name == original.Name);
            }

            return (IVLDataHub)newPatchCast;
        }
    }
}
