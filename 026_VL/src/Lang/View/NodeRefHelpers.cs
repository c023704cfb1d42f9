using System.Linq;
using VL.Model;

namespace VL.Lang.View
{
    /// <summary>
    /// Helpers that bring choice based node references into a single canonical form.
    /// </summary>
    public static class NodeRefHelpers
    {
        /// <summary>
        /// Returns a node reference with at least and only one fixed choice or with no fixed choices.
        /// newchoice: searchstring,fixed -> region->choice newchoice-> node -> fixed oldchoice -> search string
        /// </summary>
        public static ChoiceBasedNodeReference NormalizeNodeReference(this ChoiceBasedNodeReference nr, bool region)
        {
            // A null reference is passed through unchanged.
            if (nr is null)
                return null;

            // The first choice that decides between node and region; it may be a combined choice.
            Choice fixedChoice = nr.Choices.FirstOrDefault(c => c.Kind.IncludesNodeOrRegionDecision()) as Choice;//this may also be a together choice
            if(fixedChoice != null  && (fixedChoice.Kind.IsAnyApplication() || fixedChoice.Kind.IsAnyDefinition()))
            { //choice search string +  region -> choice node + fixed
                // An application or definition choice is replaced by a generic fixed choice, and
                // its kind decides whether that is a region or a node.
                region = fixedChoice.Kind.IsAnyRegion();
                fixedChoice = null;
            }else if(fixedChoice != null) //fixed choice search string -> fix the choice
                fixedChoice.Fixed = true;
            if (fixedChoice is null)
            { //mo fixed choice -> add new fixed
                // A generic choice is only inserted when no choice is fixed yet, so at most one
                // fixed choice is added.
                if (nr.Choices.None(n => n.Fixed))
                    //we don't have a fixed choice. Create a new command with the same type as the old, select the first one.
                    nr.InsertChoice(0, new Choice((region ? ElementKind.Region : ElementKind.Node), region ? "Region" : "Node", null, Fixed: true));
            }
            return nr;
        }
    }
}
