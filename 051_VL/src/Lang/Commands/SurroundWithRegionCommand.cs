/*
 * Builds a compound command that creates a region of the given kind and bounds and moves the
 * selected patch casts into it. With nothing selected, the empty region is simply added to
 * outerBody. Otherwise the region joins the body of the first outermost cast, and
 * MovePatchCastsCommand moves the casts into it. For regions without static pads, an outlet is
 * made for each hub that fed links out of the selection.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using VL.Core;
using VL.Core.Commands;
using VL.Lang.Model;

namespace VL.Lang.Commands
{
    public class SurroundWithRegionCommand : CompoundCommand
    {
        public SurroundWithRegionCommand(VLBody outerBody, IEnumerable<VLPatchCast> patchCasts, RectangleF bounds, VLRegionKind regionkind)
        {
            // The region is built without history; only the appended add commands are undoable.
            var region = VLRegion.CreateNoHistory(bounds, regionkind);
            var body = region.Body;

            if (patchCasts.Any())
            {
                // The default pads are removed so that the outlets created below are the region's
                // only pads.
                if (!region.HasStaticPads)
                {
                    region.Body.Inlets.Clear();
                    region.Body.Outlets.Clear();
                }

                // Only outermost casts are moved; nested ones travel with their parents.
                var selectedPatchCasts = CommandHelper.GetOuterMostPatchCasts(patchCasts);

                var addRegionCommand = selectedPatchCasts.Select(pc => pc.ContainingBody).First().GetAddPatchCastCommand(region);
                Append(addRegionCommand);

                var moveCommand = new MovePatchCastsCommand(selectedPatchCasts, body);
                Append(moveCommand);

                if (!region.HasStaticPads)
                {
                    var uniqueNameProvider = new UniqueNameProvider();

                    // Computed during construction while these links still exist. ToList fixes the
                    // set that the Contains test below checks against.
                    var outgoingLinks = CommandHelper.GetOutgoingLinks(selectedPatchCasts).ToList();
                    var outgoingHubs = outgoingLinks.Select(l => l.Source).Distinct();
                    foreach (var pc in outgoingHubs)
                    {
                        var patchCast = pc.PatchCast;
                        if (patchCast != null)
                        {
                            var patchCastCenter = patchCast.Position.Value;
                            var nextCenter = pc.Links.Where(l => l.SinkPatchCast != null).Select(l => l.SinkPatchCast.Position.Value).GetBounds().GetCenter();
                            // The outlet sits a quarter of the way from the cast toward the centre
                            // of its sinks: a cast at (0, 0) with a centre at (100, 40) gives (25,
                            // 10).
                            var pad = VLPad.CreateOutlet(
                                new PointF(patchCastCenter.X + (nextCenter.X - patchCastCenter.X) / 4, patchCastCenter.Y + (nextCenter.Y - patchCastCenter.Y) / 4),
                                uniqueNameProvider.GetUniqueName(pc.Name),
                                null,
                                null
                                );

                            // In loop regions the outlet becomes a LoopState pad.
                            if (region.IsLoopRegion())
                                pad.PadTypeProperty.SetValueNoHistory(VLPadType.LoopState);

                            Append(Command.Add(body.Outlets, pad));
                            var link = new VLLink(pc, pad, new PointF[0]);
                            Append(Command.Add(body.Links, link));

                            // Deal with staticpins
                            if (!region.HasStaticPins)
                            {
                                // The output pin is added to region.Outputs directly rather than
                                // through a command. Each outgoing link's sink is reconnected to
                                // this pin in outerBody.
                                var pin = new VLPin(pad.Name, false);
                                region.Outputs.Add(pin);
                                foreach (var outLink in pc.Links.Where(l => outgoingLinks.Contains(l)))
                                {
                                    var targetPad = outLink.Sink;
                                    if (targetPad != null)
                                    {
                                        var linkFromPin = new VLLink(pin, targetPad, new PointF[0]);
                                        // The link is added to the pin's Links directly, and its
                                        // addition to outerBody.Links goes through an appended
                                        // command.
                                        pin.Links.Add(linkFromPin);
                                        Append(Command.Add(outerBody.Links, linkFromPin));
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
                Append(outerBody.GetAddPatchCastCommand(region));
        }
    }
}
