using System.Linq;
using VL.Model;

namespace VL.Lang.View
{
    public static class NodeRefHelpers
    {
        /// <summary>
        /// Makes sure a node reference starts with a fixed Node or Region choice. Null is returned
        /// unchanged, and the reference is modified in place.
        /// </summary>
        public static ChoiceBasedNodeReference NormalizeNodeReference(this ChoiceBasedNodeReference nr, bool region)
        {
            if (nr is null)
                return nr;

            var nrChoice = nr.Choices.FirstOrDefault(c => NodeKindHelper.IncludesNodeOrRegionDecision(c.Kind)) as Choice;

            // therefore we delete it and append a Node choice
            if (nrChoice != null && (NodeKindHelper.IsAnyApplication(nrChoice.Kind) || NodeKindHelper.IsAnyDefinition(nrChoice.Kind)))
            {
                // When an application or definition choice is found, it decides between Region and
                // Node, overriding the region argument. A new leading choice is then inserted.
                region = NodeKindHelper.IsAnyRegion(nrChoice.Kind); // get region info from NodeReference
                nrChoice = null;
            }
            else if (nrChoice != null)
            {
                // Any other node or region decision is kept and made fixed so it cannot be
                // changed.
                nrChoice.Fixed = true; // lock choices like ZZZ.Region(?)
            }

            if (nrChoice is null)
            {
                // insert "Region"/"Node" at index 0, before nr choice
                nr.InsertChoice(0, new Choice(
                        region ? ElementKind.Region : ElementKind.Node,
                        region ? "Region" : "Node",
                        null,
                        true,
                        null));
            }

            return nr;
        }
    }
}
