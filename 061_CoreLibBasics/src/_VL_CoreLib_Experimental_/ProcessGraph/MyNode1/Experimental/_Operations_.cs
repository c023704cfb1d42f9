/*
 * Creates a MyNode1 for the experimental process graph through its parameterless constructor,
 * after checking that enough stack is left. No node context data reaches the new node.
 */
using System.Runtime.CompilerServices;
using VL.Core;
using VL.Lang;
using VL.Model;
using _CoreLibBasics_.Primitive;
using _CoreLibBasics_.Primitive.Advanced;
namespace _VL_CoreLib_Experimental_.ProcessGraph.MyNode1.Experimental
{
    [System.Serializable]
    [VL.Core.ElementAttribute(TracingId=40571)]
    public static class _Operations_ 
    {
        [VL.Core.CompilerServices.CreateNewAttribute]
        public static VL.Lib.Experimental.ProcessGraph.MyNode1 Create(VL.Core.NodeContext Node_Context)
        {
            RuntimeHelpers.EnsureSufficientExecutionStack();
            Node_Context = Node_Context.WithIsImmutable(false);
            
            return new VL.Lib.Experimental.ProcessGraph.MyNode1          ();
        }
    }
}
