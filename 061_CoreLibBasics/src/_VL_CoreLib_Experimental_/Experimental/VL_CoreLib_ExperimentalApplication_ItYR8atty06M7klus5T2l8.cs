/*
 * An application object with no fields and no behaviour of its own. Create and CreateDefault each
 * make an instance with a fresh identity, one with the given node context and one with
 * NodeContext.Default. Update and __With__ return the instance unchanged, and
 * __RunVL_CoreLib_ExperimentalApplication calls Update on its input.
 */
using VL.Core;
using System.Runtime.CompilerServices;
namespace _VL_CoreLib_Experimental_.Experimental
{
    [VL.Core.ElementAttribute(TracingId=48411, PersistentId="ItYR8atty06M7klus5T2l8"        )]
    [System.SerializableAttribute]
    public class VL_CoreLib_ExperimentalApplication_ItYR8atty06M7klus5T2l8
    : VL.Core.VLObject
    {
        public VL_CoreLib_ExperimentalApplication_ItYR8atty06M7klus5T2l8(VL.Core.NodeContext context, uint identity)
        : base(context, identity)
        {
        }
                
        public VL_CoreLib_ExperimentalApplication_ItYR8atty06M7klus5T2l8        __With__()
        {
            // Both branches return this because there are no fields to copy or change, so
            // immutable and mutable contexts behave the same.
            if (Context.IsImmutable)
            {
                return this;
            }
            else
            {
                return this;
            }
        }
                
        [VL.Core.CompilerServices.CreateNewAttribute]
        public static VL_CoreLib_ExperimentalApplication_ItYR8atty06M7klus5T2l8         Create(VL.Core.NodeContext Node_Context)
        {
            RuntimeHelpers.EnsureSufficientExecutionStack();
            // NewIdentity gives each created instance its own identity, separate from any other
            // instance.
            return new VL_CoreLib_ExperimentalApplication_ItYR8atty06M7klus5T2l8            (Node_Context, VL.Core.VLObject.NewIdentity());
        }
                
        public VL_CoreLib_ExperimentalApplication_ItYR8atty06M7klus5T2l8         Update()
        {
            return this;
        }
                
        [VL.Core.CompilerServices.CreateDefaultAttribute]
        public static VL_CoreLib_ExperimentalApplication_ItYR8atty06M7klus5T2l8         CreateDefault()
        {
            // Unlike Create, this uses NodeContext.Default and does no stack check.
            return new VL_CoreLib_ExperimentalApplication_ItYR8atty06M7klus5T2l8            (VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity());
        }
                
        public static _VL_CoreLib_Experimental_.Experimental.VL_CoreLib_ExperimentalApplication_ItYR8atty06M7klus5T2l8        __RunVL_CoreLib_ExperimentalApplication(_VL_CoreLib_Experimental_.Experimental.VL_CoreLib_ExperimentalApplication_ItYR8atty06M7klus5T2l8 Input_In)
        {
            // Runs one step by calling Update and returns its result, which is the input itself.
            var __result__ = Input_In.Update();
            return __result__;
        }
    } // VL_CoreLib_ExperimentalApplication_ItYR8atty06M7klus5T2l8
    
}
