/*
 * Defines a stateless application object derived from VLObject. Instances are built from either a
 * supplied node context or the default one, each with a fresh identity from NewIdentity. Running
 * it only calls Update, which returns the same instance.
 */
namespace _VL_CoreLib_ {
    [System.Serializable()]
    [VL.Core.ElementAttribute(TracingId=9448u, PersistentId="HOXmgyFb22hNHgiGpPvAIF")]
    public class VL_CoreLibApplication_HOXmgyFb22hNHgiGpPvAIF : VL.Core.VLObject {
        
        public VL_CoreLibApplication_HOXmgyFb22hNHgiGpPvAIF(VL.Core.NodeContext context, uint identity) : 
                base(context, identity) {
        }
        
        public VL_CoreLibApplication_HOXmgyFb22hNHgiGpPvAIF __With__() {
            // No fields are declared here, so both branches return the same instance and immutable
            // and mutable contexts behave alike.
            if ( Context.IsImmutable) {
                return this;
            }
            else {
                return this;
            }
        }
        
        [VL.Core.CompilerServices.CreateNewAttribute()]
        public static VL_CoreLibApplication_HOXmgyFb22hNHgiGpPvAIF Create(VL.Core.NodeContext Node_Context) {
            // Throws if the thread's stack is nearly exhausted, so running out of stack surfaces
            // here before construction.
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            return new VL_CoreLibApplication_HOXmgyFb22hNHgiGpPvAIF(Node_Context, VL.Core.VLObject.NewIdentity());
        }
        
        public VL_CoreLibApplication_HOXmgyFb22hNHgiGpPvAIF Update() {
            return this;
        }
        
        [VL.Core.CompilerServices.CreateDefaultAttribute()]
        public static VL_CoreLibApplication_HOXmgyFb22hNHgiGpPvAIF CreateDefault() {
            return new VL_CoreLibApplication_HOXmgyFb22hNHgiGpPvAIF(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity());
        }
        
        public static VL_CoreLibApplication_HOXmgyFb22hNHgiGpPvAIF __RunVL_CoreLibApplication(VL_CoreLibApplication_HOXmgyFb22hNHgiGpPvAIF Input_In) {
            VL_CoreLibApplication_HOXmgyFb22hNHgiGpPvAIF Output_Out = default(VL_CoreLibApplication_HOXmgyFb22hNHgiGpPvAIF);
            // Input_In must be non-null. The output is the very object passed in, because Update
            // returns this.
            Output_Out = Input_In.Update();
            return Output_Out;
        }
    }
}
