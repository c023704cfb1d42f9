/*
 * Extension methods that find a node's state pin, meaning the first input or output whose IsState
 * flag is set.
 */
namespace VL.Lang.Symbols
{
    using System.Linq;
    
    
    public static class PatchHelpers
    {
        
        public static VL.Lang.Symbols.Pin GetStateInput(this VL.Lang.Symbols.Node node)
        {
            // Returns null when no input is a state pin; if several are, only the first in order
            // is returned.
            return System.Linq.Enumerable.FirstOrDefault(node.Inputs, delegate (VL.Lang.Symbols.Pin p)
            {
                return p.IsState;
            });
        }
        
        public static VL.Lang.Symbols.Pin GetStateOutput(this VL.Lang.Symbols.Node node)
        {
            return System.Linq.Enumerable.FirstOrDefault(node.Outputs, delegate (VL.Lang.Symbols.Pin p)
            {
                return p.IsState;
            });
        }
    }
}
