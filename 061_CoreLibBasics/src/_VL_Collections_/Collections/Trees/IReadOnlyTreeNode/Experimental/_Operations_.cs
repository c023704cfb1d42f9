/*
 * Adds two tree-node operations. Flatten passes a node to the library's ReadOnlyTreeNode.Flatten
 * and turns the result into a Spread. CreateDefault returns a DummyTreeNode_C built by its Create
 * method with a sub-context of the default node context.
 */
#pragma warning disable

using VL.Core;
using VL.Lib.Basics;


namespace _VL_Collections_.Collections.Trees.IReadOnlyTreeNode.Experimental
{
    #region static class
    [System.Serializable]
    [VL.Core.ElementAttribute(TracingId = 83089)]
    public static class _Operations_
    {
        public static VL.Lib.Collections.Spread<VL.Lib.Collections.Trees.IReadOnlyTreeNode> Flatten( VL.Lib.Collections.Trees.IReadOnlyTreeNode Input_In)
        {
            var Node_Output = VL.Lib.Collections.Trees.ReadOnlyTreeNode.Flatten(Input_In);
            // Converting here gives callers a Spread rather than the library's return type.
            var Node_ToSpread = VL.Lib.Collections.Spread.ToSpread(Node_Output);
            return Node_ToSpread;
        }

        #region create default
        [VL.Core.CompilerServices.CreateDefault]
        public static VL.Lib.Collections.Trees.IReadOnlyTreeNode CreateDefault()
        {
            var Local_Context = VL.Core.NodeContext.Default.CreateSubContext(95430);
            // Create clears the immutable flag on the sub-context and attaches the IReadOnlyList
            // default as the children.
            var Node_Result = _VL_Collections_.Collections.Trees.Advanced.Experimental.DummyTreeNode_C.Create(Local_Context);
            return Node_Result;
        }
        #endregion create default
    }
    #endregion static class
}
