/*
 * Maps an element kind to the fixed ("sticky") choice a choice-based node reference should carry,
 * or to a matching enum value. On creation, a reference with no fixed choice gets one derived from
 * the node definition's application kinds.
 */
using System;
using System.Linq;
using VL.Model;
using static VL.Model.NodeKindHelper;
using VL.Lang.Symbols;
using VL.Lang;

namespace VL.HDE.SymbolBrowsers
{
    public enum StickyChoiceType
    {
        Node,
        MasterRegion,
        IndyRegion
    }

    public static class NodeRefHelpers
    {
        /// <summary>
        /// The master-region test runs before the general region test, so a kind passing both
        /// yields a Master choice labelled stateful. Anything that is no region falls back to Node.
        /// </summary>
        public static Choice GetStickyChoice(this ElementKind k)
        {
            if (k.IsAnyMasterPatchRegion())
                return new Choice(ElementKind.Master, "Region (Stateful)", null, true);
            else if (k.IsAnyRegion())
                return new Choice(ElementKind.Inner, "Region (Stateless)", null, true);
            else
                return new Choice(ElementKind.Node, "Node", null, true);
        }

        /// <summary>
        /// Uses the same check order as GetStickyChoice, so both methods classify any kind alike.
        /// </summary>
        public static StickyChoiceType ToStickyChoiceType(this ElementKind k)
        {
            if (k.IsAnyMasterPatchRegion())
                return StickyChoiceType.MasterRegion;
            else if (k.IsAnyRegion())
                return StickyChoiceType.IndyRegion;
            else
                return StickyChoiceType.Node;
        }

        public static void NormalizeNodeReferenceOnCreation(this ChoiceBasedNodeReference nodeRef, INodeDefinitionSymbol node)
        {
            // SingleOrDefault throws if the reference already holds more than one fixed choice.
            var stickyChoice = nodeRef.Choices.SingleOrDefault(c => c.Fixed);
            // Nothing is changed when a fixed choice already exists, the node is null, or it has
            // no application kinds.
            if (stickyChoice == null && node != null && node.ApplicationKinds.Any())
            {
                // The last application kind of the definition decides which choice gets
                // inserted.
                stickyChoice = node.ApplicationKinds.Last().GetStickyChoice();
                // Insertion at index 0 places the sticky choice ahead of all existing choices.
                nodeRef.InsertChoice(0, stickyChoice);
            }
        }
    }
}
