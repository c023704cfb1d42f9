/*
 * Creates a ManageProcess over state type TState and value type T after checking that enough stack
 * is left. It uses the parameterless constructor, so nothing from the node context reaches the new
 * object.
 */
using System.Reactive;
using System.Runtime.CompilerServices;
using VL.Core;
using _CoreLibBasics_.Primitive;
using _CoreLibBasics_;
using _VL_CoreLib_Experimental_.Primitive.Experimental;
using _VL_CoreLib_Experimental_.Primitive.ManageProcess.Experimental;
using System;
namespace _VL_CoreLib_Experimental_.Primitive.ManageProcess.Experimental
{
    [System.Serializable]
    [VL.Core.ElementAttribute(TracingId=40571)]
    public static class _Operations_ 
    {
        [VL.Core.CompilerServices.CreateNewAttribute]
        public static VL.Lib.ManageProcess<TState, T> Create<TState, T>(VL.Core.NodeContext Node_Context)
        {
            RuntimeHelpers.EnsureSufficientExecutionStack();
            Node_Context = Node_Context.WithIsImmutable(false);
            
            return new VL.Lib.ManageProcess<TState, T>          ();
        }
    }
}
