/*
 * Builds undoable compound commands that move patch casts, either by setting only their positions
 * or by reparenting them into another body. Each constructor just appends child commands in the
 * order they must apply and runs nothing itself. A cast therefore has its remove command queued
 * before its add into the new body.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using VL.Core;
using VL.Core.Commands;
using VL.Lang.Model;

namespace VL.Lang.Commands
{
    public class MovePatchCastsCommand : CompoundCommand
    {
        /// <summary>
        /// Positions are paired by Zip, so surplus items in the longer sequence are ignored: three
        /// casts with two positions move only the first two.
        /// </summary>
        public MovePatchCastsCommand(IEnumerable<VLPatchCast> patchCasts, IEnumerable<PointF> positions)
        {
            foreach (var t in patchCasts.Zip(positions, (pc, p) => Tuple.Create(pc, p)))
            {
                var patchCast = t.Item1;
                var newPosition = t.Item2;
                Append(Command.Set(patchCast.Position, newPosition));
            }
        }

        /// <summary>
        /// Moves casts into newBody. Links that GetInvalidLinksInPatch reports for newBody are
        /// deleted first. Then targetLayer is assigned if it is given, and each cast is reparented.
        /// </summary>
        public MovePatchCastsCommand(IEnumerable<VLPatchCast> patchCasts, IEnumerable<PointF> positions, VLBody oldBody, VLBody newBody, VLLayer targetLayer)
        {
            var outgoingLinks = CommandHelper.GetInvalidLinksInPatch(patchCasts, newBody);
            if (outgoingLinks.Any())
                Append(CommandFactory.Delete(outgoingLinks, CommandFactory.SideEffects.All));


            if (targetLayer != null)
            {
                Append(CommandFactory.AssignLayer(patchCasts, targetLayer));
            }

            // Casts inside the bodies of moved regions travel with their region, so they are
            // collected here and skipped when reparenting.
            var addedPatchCasts = patchCasts.OfType<VLRegion>().SelectMany(r => r.Body.AllPatchCasts).ToHashSet();
            
            // Seeded with the deleted links so they are not moved back. A false from Add also
            // keeps a link reached through two casts from being moved twice.
            var fixedLinks = new HashSet<VLLink>(outgoingLinks);
            foreach (var t in patchCasts.Zip(positions, (pc, p) => Tuple.Create(pc, p)))
            {
                var patchCast = t.Item1;
                var newPosition = t.Item2;
                if (patchCast.ContainingBody != newBody && !addedPatchCasts.Contains(patchCast))
                {
                    Append(patchCast.GetRemoveCommand());
                    Append(newBody.GetAddPatchCastCommand(patchCast));
                    foreach (var link in CommandHelper.GetAffectedLinks(patchCast))
                    {
                        // Only links whose source is this cast are transferred from their current
                        // body into newBody.
                        if (link.SourcePatchCast == patchCast && fixedLinks.Add(link))
                        {
                            Append(Command.Remove(link.ContainingBody.Links, link));
                            Append(Command.Add(newBody.Links, link));
                        }
                    }
                }
                // The position is set for every paired cast, including those already in newBody or
                // inside a moved region.
                Append(Command.Set(patchCast.Position, newPosition));
            }
        }


        /// <summary>
        /// The fixed links are deleted here and re-added to newBody only after every cast has been
        /// reparented, so they end up inside the new body.
        /// </summary>
        public MovePatchCastsCommand(IEnumerable<VLPatchCast> patchCasts, VLBody newBody)
        {
            var outgoingLinks = CommandHelper.GetOutgoingLinks(patchCasts);
            Append(CommandFactory.Delete(outgoingLinks, CommandFactory.SideEffects.All));

            var fixedLinks = CommandHelper.GetFixedLinks(patchCasts);
            Append(CommandFactory.Delete(fixedLinks, CommandFactory.SideEffects.All));

            foreach (var p in patchCasts)
            {
                Append(p.GetRemoveCommand());
                Append(newBody.GetAddPatchCastCommand(p));
            }

            foreach (var fixedLink in fixedLinks)
                Append(Command.Add(newBody.Links, fixedLink));
        }
    }
}
