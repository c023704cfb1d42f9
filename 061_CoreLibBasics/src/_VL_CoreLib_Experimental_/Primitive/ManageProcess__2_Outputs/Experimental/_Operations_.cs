/*
 * Creates a ManageProcess2, the two-output form over state TState and values T1 and T2, after
 * checking that enough stack is left. The object comes from its parameterless constructor, so the
 * node context does not reach it.
 */
using System.Reactive;
using System.Runtime.CompilerServices;
using VL.Core;
using _CoreLibBasics_.Primitive;
using _CoreLibBasics_;
using _VL_CoreLib_Experimental_.Primitive.Experimental;
using _VL_CoreLib_Experimental_.Primitive.ManageProcess__2_Outputs.Experimental;
using _VL_CoreLib_Experimental_.Primitive.ManageProcess.Experimental;
using System;
namespace _VL_CoreLib_Experimental_.Primitive.ManageProcess__2_Outputs.Experimental
{
    [System.Serializable]
    [VL.Core.ElementAttribute(TracingId=40571)]
    public static class _Operations_ 
    {
        [VL.Core.CompilerServices.CreateNewAttribute]
        public static VL.Lib.ManageProcess2<TState, T1, T2> Create<TState, T1, T2>(VL.Core.NodeContext Node_Context)
        {
            RuntimeHelpers.EnsureSufficientExecutionStack();
            Node_Context = Node_Context.WithIsImmutable(false);
            
            return new VL.Lib.ManageProcess2<TState, T1, T2>          ();
        }
    }
}
