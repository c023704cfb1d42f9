/*
 * Creates a new synchronizer over VL-object inputs for a node. It first guards the stack depth and
 * marks the node context as mutable, then returns the synchronizer without further setup.
 */
using System;

namespace _VL_CoreLib_Experimental_.Control.Synchronizer_VLObjectInput.Experimental {
    [System.Serializable]
    [VL.Core.ElementAttribute(TracingId = 40571u)]
    public static class _Operations_ {
    
        [VL.Core.CompilerServices.CreateNewAttribute]
        public static VL.Lib.Control.SynchronizerVLObjectInput<TState, T2, T1> Create<TState, T2, T1>(VL.Core.NodeContext Node_Context) where T2 : VL.Core.IVLObject {
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            Node_Context = Node_Context.WithIsImmutable(false);
            // It is built with no arguments; inputs and delegates are supplied later through
            // Update.
            VL.Lib.Control.SynchronizerVLObjectInput<TState, T2, T1> synchronizer = new VL.Lib.Control.SynchronizerVLObjectInput<TState, T2, T1>();
            return synchronizer;
        }
    }
}
