/*
 * Models a patch body that owns lists of inlets, outlets, constants, node applications, regions,
 * links and layers and derives filtered views from them. Child* properties cover only this body,
 * while All* properties and InnerRegions also recurse into the body of every region. Upward
 * navigation goes from a body to its owning region through Owner, then from that region to its
 * ContainingBody; OuterBodies, OutermostBody and Depth repeat that climb. The enumerable views are
 * deferred LINQ queries, so they reflect the lists at the moment they are enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VL.Core;
using VL.Core.Collections;
using VL.Lang.Symbols;

namespace VL.Lang.Model
{
    public abstract class VLNamedCodeElement : VLCodeElement
    {
        public VLNamedCodeElement(string name) : base(name)
        {
        }

        public abstract string FullName { get; }
    }

    public class VLBody : VLNamedCodeElement
    {
        /// <summary>
        /// Each list is constructed and passed to Add in the order inlets, outlets, constants,
        /// nodes, regions, links, layers. sortInletsAndOutletsByXPos reaches only the two pad
        /// lists.
        /// </summary>
        public VLBody(string name, bool sortInletsAndOutletsByXPos)
            : base(name)
        {
            Inlets = new VLPadList<VLPad>("Inlets", sortInletsAndOutletsByXPos);
            Add(Inlets);
            Outlets = new VLPadList<VLPad>("Outlets", sortInletsAndOutletsByXPos);
            Add(Outlets);
            Constants = new EditableIDList<VLConstant>("Constants");
            Add(Constants);
            NodeApplications = new EditableIDList<VLNodeApplication>("Nodes");
            Add(NodeApplications);
            Regions = new EditableIDList<VLRegion>("Regions");
            Add(Regions);
            Links = new EditableIDList<VLLink>("Links");
            Add(Links);
            Layers = new EditableIDList<VLLayer>("Layers");
            Add(Layers);
        }
        // pads representing a parameter to the body. Input plugs of the body.
        public IEnumerable<VLPad> RegularInlets => Inlets.Where(pad => pad.PadType == VLPadType.Default);
        public IEnumerable<VLPad> RegularOutlets => Outlets.Where(pad => pad.PadType == VLPadType.Default);
        public IEnumerable<VLPad> FieldReaders => Inlets.Where(pad => pad.PadType == VLPadType.Field);
        public IEnumerable<VLPad> FieldWriters => Outlets.Where(pad => pad.PadType == VLPadType.Field);
        /// <summary>
        /// Accumulator inlets always count as local readers. Default inlets are added only when
        /// this body sits in a region whose IsIfRegion is true, and the == true comparison makes a
        /// body with no containing region add none.
        /// </summary>
        public IEnumerable<VLPad> LocalReaders => Inlets.Where(pad => pad.PadType == VLPadType.Accumulator)
            .Concat(Inlets.Where(pad => pad.PadType == VLPadType.Default && ContainingRegion?.IsIfRegion() == true));
        public IEnumerable<VLPad> LocalWriters => Outlets.Where(pad => pad.PadType == VLPadType.Accumulator)
            .Concat(Outlets.Where(pad => pad.PadType == VLPadType.Default && ContainingRegion?.IsIfRegion() == true));
        public IEnumerable<VLPad> BreakPads => Outlets.Where(pad => pad.PadType == VLPadType.Break);

        public IEnumerable<VLPad> IterationPads => Inlets.Where(pad => pad.PadType == VLPadType.Iteration);
        public IEnumerable<VLPad> AlivePads => Inlets.Where(pad => pad.PadType == VLPadType.Alive);

        /// <summary>
        /// Searches inlets before outlets, so matching inlets come first in the result.
        /// </summary>
        public IEnumerable<VLPad> GetPads(VLPadType padType)
        {
            return Inlets.Concat(Outlets).Where(p => p.PadType == padType);
        }

        /// <summary>
        /// Pads of the given type that share a name form one group; for example, an accumulator
        /// inlet and an accumulator outlet both named Acc form a group of two.
        /// </summary>
        public IEnumerable<IGrouping<string, VLPad>> GetPadGroups(VLPadType padType)
        {
            return GetPads(padType).GroupBy(p => p.Name);
        }

        // the inlet and outlet patchcasts
        public IEnumerable<VLPad> ChildPads => Inlets.Concat(Outlets).Concat(Constants);

        public IEnumerable<VLNodeInPatch> ChildNodes => NodeApplications.Concat<VLNodeInPatch>(Regions);
        public IEnumerable<VLPatchCast> ChildPatchCasts => ChildNodes.Concat<VLPatchCast>(ChildPads);
        /// <summary>
        /// Takes the inputs and then the outputs of every child node; regions are included because
        /// ChildNodes contains them.
        /// </summary>
        public IEnumerable<VLPin> ChildPins => ChildNodes.SelectMany(n => n.Inputs.Concat(n.Outputs));
        public IEnumerable<IVLDataHub> ChildDataHubs => ChildPads.Concat<IVLDataHub>(ChildPins);
        public IEnumerable<VLProcessApplication> ChildProcesses => ChildNodes.OfType<VLProcessApplication>();
        public IEnumerable<VLFragment> ChildFragments => ChildProcesses.SelectMany(p => p.Fragments);

        /// <summary>
        /// Concatenates the patch casts, pins and process fragments of this body only; nested
        /// regions are covered by AllCodeElements.
        /// </summary>
        public IEnumerable<VLCodeElement> ChildCodeElements => ChildPatchCasts.Concat<VLCodeElement>(ChildPins).Concat(ChildFragments);

        /// <summary>
        /// Each All* property adds the same property of every region's body, so the recursion stops
        /// at bodies without regions. For example, a body holding a region whose body holds another
        /// region is walked across three levels.
        /// </summary>
        public IEnumerable<VLPatchCast> AllPatchCasts => ChildPatchCasts.Concat(Regions.SelectMany(r => r.Body.AllPatchCasts));
        public IEnumerable<VLPin> AllPins => ChildPins.Concat(Regions.SelectMany(r => r.Body.AllPins));
        public IEnumerable<VLLink> AllLinks => Links.Concat<VLLink>(Regions.SelectMany(r => r.Body.AllLinks));
        public IEnumerable<IVLDataHub> AllDataHubs => ChildDataHubs.Concat(Regions.SelectMany(r => r.Body.AllDataHubs));
        public IEnumerable<VLNodeApplication> AllNodeApplications => NodeApplications.Concat(Regions.SelectMany(r => r.Body.AllNodeApplications));
        public IEnumerable<VLCodeElement> AllCodeElements => ChildCodeElements.Concat(Regions.SelectMany(r => r.Body.AllCodeElements));

        // only the child regions
        public IEnumerable<VLRegion> ChildRegions => Regions;
        // the child regions and the child regions of those
        public IEnumerable<VLRegion> InnerRegions => Regions.Concat(Regions.SelectMany(r => r.Body.InnerRegions));

        // regions
        public IEditableIDList<VLRegion> Regions { get; private set; }
        /// <summary>
        /// Null when the owner is not a region, for example a body owned by a patch, which
        /// ContainingPatch returns instead.
        /// </summary>
        public VLRegion ContainingRegion => Owner as VLRegion;
        public VLPatch ContainingPatch => Owner as VLPatch;

        public VLLayer DefaultLayer
        {
            get
            {
                // With no layers the result is null, and with one layer it is that layer. With
                // several, the layer named Update wins, and otherwise the first layer is used.
                switch(Layers.Count)
                {
                    case 0: return null;
                    case 1: return Layers[0];
                    default:
                        return Layers.FirstOrDefault(l => l.Name == "Update")
                            ?? Layers.FirstOrDefault();
                }
            }
        }

        // all node applications
        public EditableIDList<VLNodeApplication> NodeApplications { get; private set; }
        public IEditableIDList<VLConstant> Constants { get; private set; }

        public override string FullName => Name;

        public IEditableIDList<VLPad> Inlets { get; private set; } // all input plugs
        public IEditableIDList<VLPad> Outlets { get; private set; } // all output plugs

        public IEditableIDList<VLLink> Links { get; private set; }
        public EditableIDList<VLLayer> Layers { get; private set; }

        public IEnumerable<VLBody> OuterBodies
        {
            get
            {
                var region = this.ContainingRegion;
                // Yields the body around each enclosing region, innermost first, and stops at a
                // body with no containing region; a body two regions deep yields two bodies.
                while (region != null)
                {
                    yield return region.ContainingBody;
                    region = region.ContainingBody.ContainingRegion;
                }
            }
        }

        public IEnumerable<VLBody> InnerBodies => InnerRegions.Select(r => r.Body);

        /// <summary>
        /// Returns the outermost body. If the body is already the outermost the body itself is returned
        /// </summary>
        public VLBody OutermostBody => OuterBodies.LastOrDefault() ?? this;

        /// <summary>
        /// Number of regions containing this body
        /// </summary>
        public int Depth
        {
            get
            {
                var counter = 0;
                var t = ContainingRegion;
                // Makes the same climb as OuterBodies but counts the steps, so a body with no
                // containing region has depth 0.
                while (t != null)
                {
                    counter++;
                    t = t.ContainingBody.ContainingRegion;
                }
                return counter;
            }
        }
    }
}
