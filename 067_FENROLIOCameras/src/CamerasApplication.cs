/*
 * Registers the camera and camera-controls node types and an application type with a VL factory,
 * after first initializing two library initializers whose node types these wrappers hold. Each
 * wrapper keeps one inner node in a single slot field. Its Create builds that inner node under a
 * sub-context numbered like the slot's TracingId. Update forwards every input to the inner node's
 * Update or Join, passes the inner out value straight through, and stores the returned inner
 * instance through __With__. The static __Run methods call Update once with fixed default inputs.
 */
using System;
using System.Runtime.CompilerServices;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Lib.Basics.Imaging;
using VL.Lib.Basics.Resources;
using VL.Lib.Collections;
using VL.Lib.IO;
using VL.Model;
using Xenko.Core.Mathematics;
using _CoreLibBasics_;
using _CoreLibBasics_._2D;
using _CoreLibBasics_._3D;
using _CoreLibBasics_.IO.Keyboard;
using _CoreLibBasics_.IO.Mouse;
using _VL_Cameras_.Editors._3D.Advanced.Experimental;
using _VL_Cameras_.Editors._2D.Advanced;

[assembly: VL.Core.CompilerServices.AssemblyInitializer(typeof(_FENROLIO_Cameras_.T8MC1UqlraROvwGFbgPIQKInitializer))]

namespace _FENROLIO_Cameras_
{
    /// <summary>
    /// The assembly-level AssemblyInitializer attribute above names this type, so RegisterServices
    /// is where the factory learns every node type declared here.
    /// </summary>
    public sealed class T8MC1UqlraROvwGFbgPIQKInitializer : AssemblyInitializer<T8MC1UqlraROvwGFbgPIQKInitializer>
    {
        protected override sealed void RegisterServices(IVLFactory factory)
        {
            // The core library and camera library initializers run before this assembly's own
            // registrations, since the wrappers below hold node types from those libraries.
            global::_VL_CoreLib_.LMFQrbYrtQvO4pn4vSywS3Initializer.Default.Init(factory);
            global::_VL_Cameras_.USVpn2wMsrSLK5oj1XAsi5Initializer.Default.Init(factory);
            // Each RegisterType call maps a CLR type to its display name and category; the last
            // argument is null for every registration.
            factory.RegisterType(typeof(global::_FENROLIO_Cameras_.FENROLIO.EditingFramework.Camera__3d_VxNNxRsPCy2Pj20GJ0m0YD), "Camera (3d)", "FENROLIO.EditingFramework", null);
            factory.RegisterType(typeof(global::_FENROLIO_Cameras_.FENROLIO.EditingFramework.Camera__2d_B8k3Hcnda4AMydMP0UbCjK), "Camera (2d)", "FENROLIO.EditingFramework", null);
            factory.RegisterType(typeof(global::_FENROLIO_Cameras_.FENROLIO.EditingFramework.FlatCameraControls_Grt8xT2ZquAM12V8vA57IY), "FlatCameraControls", "FENROLIO.EditingFramework", null);
            factory.RegisterType(typeof(global::_FENROLIO_Cameras_.FENROLIO.EditingFramework.OrbitCameraControls_UMkGeBCrxu4MlqrxGQmLrw), "OrbitCameraControls", "FENROLIO.EditingFramework", null);
            factory.RegisterType(typeof(global::_FENROLIO_Cameras_.FENROLIO.EditingFramework.SoftimageCameraControls_MOLlLjwjArPMgHDgFCAear), "SoftimageCameraControls", "FENROLIO.EditingFramework", null);
            // The application type is registered with an empty category, which keeps it apart from
            // the camera nodes under FENROLIO.EditingFramework.
            factory.RegisterType(typeof(global::_FENROLIO_Cameras_.FENROLIO_CamerasApplication_KVIjqz94gQ2NmDir9X372Q), "FENROLIO.CamerasApplication", "", null);
        }
    }
    /// <summary>
    /// Has no slots, so it carries no state beyond the context and identity passed to VLObject.
    /// </summary>
    [VL.Core.ElementAttribute(PersistentId = "KVIjqz94gQ2NmDir9X372Q", TracingId = 9430)]
    [System.Serializable]
    public class FENROLIO_CamerasApplication_KVIjqz94gQ2NmDir9X372Q : VLObject
    {
        //Type ctor
        public FENROLIO_CamerasApplication_KVIjqz94gQ2NmDir9X372Q(NodeContext context, uint identity) : base(context, identity)
        {
        }
        
        /// <summary>
        /// Both branches return this: with no slot to replace, an immutable context has nothing to
        /// copy.
        /// </summary>
        public FENROLIO_CamerasApplication_KVIjqz94gQ2NmDir9X372Q __With__()
        {
            if (Context.IsImmutable)
            {
                return this;
            }
            else
            {
                return this;
            }
        }
        
        /// <summary>
        /// EnsureSufficientExecutionStack throws InsufficientExecutionStackException when the stack
        /// is nearly exhausted, so deeply nested creation fails with that exception rather than
        /// overflowing the stack.
        /// </summary>
        [CreateNewAttribute()]
        public static FENROLIO_CamerasApplication_KVIjqz94gQ2NmDir9X372Q Create(NodeContext Node_Context)
        {
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            return new FENROLIO_CamerasApplication_KVIjqz94gQ2NmDir9X372Q(Node_Context, NewIdentity());
        }
        
        /// <summary>
        /// Performs no work and returns the same instance, so each step leaves the object
        /// unchanged.
        /// </summary>
        public FENROLIO_CamerasApplication_KVIjqz94gQ2NmDir9X372Q Update()
        {
            return this;
        }
        
        /// <summary>
        /// Uses NodeContext.Default instead of a caller's context, with a fresh identity from
        /// NewIdentity.
        /// </summary>
        [CreateDefaultAttribute()]
        public static FENROLIO_CamerasApplication_KVIjqz94gQ2NmDir9X372Q CreateDefault()
        {
            return new FENROLIO_CamerasApplication_KVIjqz94gQ2NmDir9X372Q(NodeContext.Default, NewIdentity());
        }
        
        /// <summary>
        /// Runs one step by calling Update; Program hands this method to the host as the per-step
        /// delegate.
        /// </summary>
        public static FENROLIO_CamerasApplication_KVIjqz94gQ2NmDir9X372Q __RunFENROLIO_CamerasApplication(global::_FENROLIO_Cameras_.FENROLIO_CamerasApplication_KVIjqz94gQ2NmDir9X372Q Input_In) 
        {
            global::_FENROLIO_Cameras_.FENROLIO_CamerasApplication_KVIjqz94gQ2NmDir9X372Q Output_Out;
            Output_Out = Input_In.Update();
            return Output_Out;
        }
    }
}
namespace _FENROLIO_Cameras_.FENROLIO.EditingFramework
{
    /// <summary>
    /// Wraps one 3D camera node, and its Update forwards all camera inputs to that node.
    /// </summary>
    [VL.Core.ElementAttribute(PersistentId = "VxNNxRsPCy2Pj20GJ0m0YD", TracingId = 8998)]
    [System.Serializable]
    public class Camera__3d_VxNNxRsPCy2Pj20GJ0m0YD : VLObject
    {
        /// <summary>
        /// The inner camera is this wrapper's only state; Update replaces it with whatever the
        /// inner Update returns.
        /// </summary>
        [VL.Core.ElementAttribute(IsAutoGenerated = true, IsManaged = true, PersistentId = "Q2bMwHacCmmMnchvDn02xx", TracingId = 9014)]
        public global::_VL_Cameras_.Editors._3D.Advanced.Experimental.Camera_HKLB3PgmAVIMC1vhgpaagj  __slot_Q2bMwHacCmmMnchvDn02xx;
        //Type ctor
        public Camera__3d_VxNNxRsPCy2Pj20GJ0m0YD(NodeContext context, uint identity, global::_VL_Cameras_.Editors._3D.Advanced.Experimental.Camera_HKLB3PgmAVIMC1vhgpaagj __slot_Q2bMwHacCmmMnchvDn02xx) : base(context, identity)
        {
            this.__slot_Q2bMwHacCmmMnchvDn02xx = __slot_Q2bMwHacCmmMnchvDn02xx;
        }
        
        /// <summary>
        /// In an immutable context, an unchanged slot (same reference) returns this, and a changed
        /// one yields a new wrapper with the same Context and Identity, so the identity survives
        /// the copy; in a mutable context the field is overwritten in place.
        /// </summary>
        public Camera__3d_VxNNxRsPCy2Pj20GJ0m0YD __With__(global::_VL_Cameras_.Editors._3D.Advanced.Experimental.Camera_HKLB3PgmAVIMC1vhgpaagj __slot_Q2bMwHacCmmMnchvDn02xx)
        {
            if (Context.IsImmutable)
            {
                return ReferenceEquals(__slot_Q2bMwHacCmmMnchvDn02xx, this.__slot_Q2bMwHacCmmMnchvDn02xx) ? this : new Camera__3d_VxNNxRsPCy2Pj20GJ0m0YD(Context, Identity, __slot_Q2bMwHacCmmMnchvDn02xx);
            }
            else
            {
                this.__slot_Q2bMwHacCmmMnchvDn02xx = __slot_Q2bMwHacCmmMnchvDn02xx;
                return this;
            }
        }
        
        [CreateNewAttribute()]
        public static Camera__3d_VxNNxRsPCy2Pj20GJ0m0YD Create(NodeContext Node_Context)
        {
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            // The sub-context id 9014 equals the slot field's TracingId, tying the inner camera's
            // context to that slot.
            var __slot_Q2bMwHacCmmMnchvDn02xx = global::_VL_Cameras_.Editors._3D.Advanced.Experimental.Camera_HKLB3PgmAVIMC1vhgpaagj.Create(Node_Context.CreateSubContext(9014));
            return new Camera__3d_VxNNxRsPCy2Pj20GJ0m0YD(Node_Context, NewIdentity(), __slot_Q2bMwHacCmmMnchvDn02xx);
        }
        
        /// <summary>
        /// Inputs are passed to the inner camera in the same order, positionally, so reordering
        /// parameters here without reordering the call would silently swap values of the same type,
        /// such as the five floats.
        /// </summary>
        public Camera__3d_VxNNxRsPCy2Pj20GJ0m0YD Update(global::Xenko.Core.Mathematics.Vector3 Initial_Interest_In, float Initial_Longitude_In, float Initial_Latitude_In, float Initial_Distance_In, float Initial_FOV_In, float Near_Plane_In, float Far_Plane_In, global::_VL_Cameras_.Editors._3D.Advanced.Experimental.CameraControls_R CameraControls3d_In, bool Renderer_Hovered_In, bool Reset_In, out global::_VL_Cameras_.Editors._3D.Advanced.Experimental.CameraState_R Camera_State_Out)
        {
            var  __Temp0 = this.__slot_Q2bMwHacCmmMnchvDn02xx.Update(Initial_Interest_In, Initial_Longitude_In, Initial_Latitude_In, Initial_Distance_In, Initial_FOV_In, Near_Plane_In, Far_Plane_In, CameraControls3d_In, Renderer_Hovered_In, Reset_In, out var __temp_op1);
            // The camera state comes only from the inner camera; this wrapper does not alter it.
            Camera_State_Out = __temp_op1;
            // Routing through __With__ keeps the immutable or mutable rule in one place.
            return this.__With__(__Temp0);
        }
        
        /// <summary>
        /// The inner camera is built by its own CreateDefault, not under a sub-context.
        /// </summary>
        [CreateDefaultAttribute()]
        public static Camera__3d_VxNNxRsPCy2Pj20GJ0m0YD CreateDefault()
        {
            return new Camera__3d_VxNNxRsPCy2Pj20GJ0m0YD(NodeContext.Default, NewIdentity(), global::_VL_Cameras_.Editors._3D.Advanced.Experimental.Camera_HKLB3PgmAVIMC1vhgpaagj.CreateDefault());
        }
        /// <summary>
        /// Static, so it is computed once at type initialization and the same value feeds every
        /// __RunCamera__3d call.
        /// </summary>
        private static global::Xenko.Core.Mathematics.Vector3 __Initial_Interest1 = global::_CoreLibBasics_._3D.Vector3._Operations_.CreateDefault();
        
        /// <summary>
        /// Created once and passed to every __RunCamera__3d call, whatever the instance.
        /// </summary>
        private static global::_VL_Cameras_.Editors._3D.Advanced.Experimental.CameraControls_R __CameraControls3d2 = global::_VL_Cameras_.Editors._3D.Advanced.Experimental.CameraControls_R.CreateDefault();
        
        /// <summary>
        /// Steps the camera once with fixed inputs: default interest, longitude, latitude, distance
        /// and FOV all 0, near plane 0.01, far plane 100, no hover and no reset.
        /// </summary>
        public static Camera__3d_VxNNxRsPCy2Pj20GJ0m0YD __RunCamera__3d(global::_FENROLIO_Cameras_.FENROLIO.EditingFramework.Camera__3d_VxNNxRsPCy2Pj20GJ0m0YD Input_In) 
        {
            var __temp_input0_op0 = __Initial_Interest1;
            var __temp_input1_op0 = (float)(0F);
            var __temp_input2_op0 = (float)(0F);
            var __temp_input3_op0 = (float)(0F);
            var __temp_input4_op0 = (float)(0F);
            var __temp_input5_op0 = (float)(0.01F);
            var __temp_input6_op0 = (float)(100F);
            var __temp_input7_op0 = __CameraControls3d2;
            var __temp_input8_op0 = (bool)(false);
            var __temp_input9_op0 = (bool)(false);
            
            // The camera state out value is received but not used; only the wrapper is returned.
            var __temp_output_op0 = Input_In.Update(__temp_input0_op0, __temp_input1_op0, __temp_input2_op0, __temp_input3_op0, __temp_input4_op0, __temp_input5_op0, __temp_input6_op0, __temp_input7_op0, __temp_input8_op0, __temp_input9_op0, out var __temp_outpin0_op0);
            
            global::_FENROLIO_Cameras_.FENROLIO.EditingFramework.Camera__3d_VxNNxRsPCy2Pj20GJ0m0YD Output_Out;
            Output_Out = __temp_output_op0;
            return Output_Out;
        }
    }
}
namespace _FENROLIO_Cameras_.FENROLIO.EditingFramework
{
    /// <summary>
    /// Wraps one 2D camera node, and its Update forwards all 2D camera inputs to that node.
    /// </summary>
    [VL.Core.ElementAttribute(PersistentId = "B8k3Hcnda4AMydMP0UbCjK", TracingId = 9062)]
    [System.Serializable]
    public class Camera__2d_B8k3Hcnda4AMydMP0UbCjK : VLObject
    {
        /// <summary>
        /// The inner 2D camera is the only state and is replaced on every Update.
        /// </summary>
        [VL.Core.ElementAttribute(IsAutoGenerated = true, IsManaged = true, PersistentId = "NrHEcvTkIlDPb8Dg6EYXfW", TracingId = 9075)]
        public global::_VL_Cameras_.Editors._2D.Advanced.Camera2d  __slot_NrHEcvTkIlDPb8Dg6EYXfW;
        //Type ctor
        public Camera__2d_B8k3Hcnda4AMydMP0UbCjK(NodeContext context, uint identity, global::_VL_Cameras_.Editors._2D.Advanced.Camera2d __slot_NrHEcvTkIlDPb8Dg6EYXfW) : base(context, identity)
        {
            this.__slot_NrHEcvTkIlDPb8Dg6EYXfW = __slot_NrHEcvTkIlDPb8Dg6EYXfW;
        }
        
        public Camera__2d_B8k3Hcnda4AMydMP0UbCjK __With__(global::_VL_Cameras_.Editors._2D.Advanced.Camera2d __slot_NrHEcvTkIlDPb8Dg6EYXfW)
        {
            if (Context.IsImmutable)
            {
                // Same rule as the 3D wrapper: an unchanged slot returns this, and a changed one
                // yields a copy that keeps Context and Identity.
                return ReferenceEquals(__slot_NrHEcvTkIlDPb8Dg6EYXfW, this.__slot_NrHEcvTkIlDPb8Dg6EYXfW) ? this : new Camera__2d_B8k3Hcnda4AMydMP0UbCjK(Context, Identity, __slot_NrHEcvTkIlDPb8Dg6EYXfW);
            }
            else
            {
                this.__slot_NrHEcvTkIlDPb8Dg6EYXfW = __slot_NrHEcvTkIlDPb8Dg6EYXfW;
                return this;
            }
        }
        
        [CreateNewAttribute()]
        public static Camera__2d_B8k3Hcnda4AMydMP0UbCjK Create(NodeContext Node_Context)
        {
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            // The sub-context id 9075 equals the slot field's TracingId.
            var __slot_NrHEcvTkIlDPb8Dg6EYXfW = global::_VL_Cameras_.Editors._2D.Advanced.Camera2d.Create(Node_Context.CreateSubContext(9075));
            return new Camera__2d_B8k3Hcnda4AMydMP0UbCjK(Node_Context, NewIdentity(), __slot_NrHEcvTkIlDPb8Dg6EYXfW);
        }
        
        /// <summary>
        /// Forwards the seven inputs positionally; the three floats sit next to each other, so
        /// their order matters.
        /// </summary>
        public Camera__2d_B8k3Hcnda4AMydMP0UbCjK Update(global::Xenko.Core.Mathematics.Vector2 Initial_Interest_In, float Initial_Zoom_In, float Minimum_Zoom_In, float Maximum_Zoom_In, global::_VL_Cameras_.Editors._2D.Advanced.CameraControls_R Camera_Controls_In, bool Renderer_Hovered_In, bool Reset_In, out global::_VL_Cameras_.Editors._2D.Advanced.CameraState_R Camera_State_Out)
        {
            var  __Temp0 = this.__slot_NrHEcvTkIlDPb8Dg6EYXfW.Update(Initial_Interest_In, Initial_Zoom_In, Minimum_Zoom_In, Maximum_Zoom_In, Camera_Controls_In, Renderer_Hovered_In, Reset_In, out var __temp_op1);
            // The camera state comes unchanged from the inner 2D camera.
            Camera_State_Out = __temp_op1;
            return this.__With__(__Temp0);
        }
        
        [CreateDefaultAttribute()]
        public static Camera__2d_B8k3Hcnda4AMydMP0UbCjK CreateDefault()
        {
            // The inner camera comes from its own CreateDefault.
            return new Camera__2d_B8k3Hcnda4AMydMP0UbCjK(NodeContext.Default, NewIdentity(), global::_VL_Cameras_.Editors._2D.Advanced.Camera2d.CreateDefault());
        }
        /// <summary>
        /// Computed once and shared by every __RunCamera__2d call.
        /// </summary>
        private static global::Xenko.Core.Mathematics.Vector2 __Initial_Interest1 = global::_CoreLibBasics_._2D.Vector2._Operations_.CreateDefault();
        
        private static global::_VL_Cameras_.Editors._2D.Advanced.CameraControls_R __Camera_Controls2 = global::_VL_Cameras_.Editors._2D.Advanced.CameraControls_R.CreateDefault();
        
        /// <summary>
        /// Steps the 2D camera once with default interest, initial zoom 0, minimum zoom 0, maximum
        /// zoom 4, default controls, no hover and no reset.
        /// </summary>
        public static Camera__2d_B8k3Hcnda4AMydMP0UbCjK __RunCamera__2d(global::_FENROLIO_Cameras_.FENROLIO.EditingFramework.Camera__2d_B8k3Hcnda4AMydMP0UbCjK Input_In) 
        {
            var __temp_input0_op0 = __Initial_Interest1;
            var __temp_input1_op0 = (float)(0F);
            var __temp_input2_op0 = (float)(0F);
            var __temp_input3_op0 = (float)(4F);
            var __temp_input4_op0 = __Camera_Controls2;
            var __temp_input5_op0 = (bool)(false);
            var __temp_input6_op0 = (bool)(false);
            
            // The camera state out value is not used; only the wrapper is returned.
            var __temp_output_op0 = Input_In.Update(__temp_input0_op0, __temp_input1_op0, __temp_input2_op0, __temp_input3_op0, __temp_input4_op0, __temp_input5_op0, __temp_input6_op0, out var __temp_outpin0_op0);
            
            global::_FENROLIO_Cameras_.FENROLIO.EditingFramework.Camera__2d_B8k3Hcnda4AMydMP0UbCjK Output_Out;
            Output_Out = __temp_output_op0;
            return Output_Out;
        }
    }
}
namespace _FENROLIO_Cameras_.FENROLIO.EditingFramework
{
    /// <summary>
    /// Turns mouse and keyboard input into 2D camera controls, and owns its inner controls node,
    /// which it disposes.
    /// </summary>
    [VL.Core.ElementAttribute(PersistentId = "Grt8xT2ZquAM12V8vA57IY", TracingId = 9318)]
    [System.Serializable]
    public class FlatCameraControls_Grt8xT2ZquAM12V8vA57IY : VLObject, IDisposable
    {
        /// <summary>
        /// The inner controls node is both the state and the disposable resource of this wrapper.
        /// </summary>
        [VL.Core.ElementAttribute(IsAutoGenerated = true, IsManaged = true, PersistentId = "SKAJcWKRukGNB7fggoTgl7", TracingId = 9329)]
        public global::_VL_Cameras_.Editors._2D.Advanced.FlatCameraControls_A4gAuKiKvazMyBQuk926iQ  __slot_SKAJcWKRukGNB7fggoTgl7;
        //Type ctor
        public FlatCameraControls_Grt8xT2ZquAM12V8vA57IY(NodeContext context, uint identity, global::_VL_Cameras_.Editors._2D.Advanced.FlatCameraControls_A4gAuKiKvazMyBQuk926iQ __slot_SKAJcWKRukGNB7fggoTgl7) : base(context, identity)
        {
            this.__slot_SKAJcWKRukGNB7fggoTgl7 = __slot_SKAJcWKRukGNB7fggoTgl7;
        }
        
        public FlatCameraControls_Grt8xT2ZquAM12V8vA57IY __With__(global::_VL_Cameras_.Editors._2D.Advanced.FlatCameraControls_A4gAuKiKvazMyBQuk926iQ __slot_SKAJcWKRukGNB7fggoTgl7)
        {
            if (Context.IsImmutable)
            {
                // An unchanged slot returns this, and a changed one yields a copy with the same
                // Context and Identity.
                return ReferenceEquals(__slot_SKAJcWKRukGNB7fggoTgl7, this.__slot_SKAJcWKRukGNB7fggoTgl7) ? this : new FlatCameraControls_Grt8xT2ZquAM12V8vA57IY(Context, Identity, __slot_SKAJcWKRukGNB7fggoTgl7);
            }
            else
            {
                this.__slot_SKAJcWKRukGNB7fggoTgl7 = __slot_SKAJcWKRukGNB7fggoTgl7;
                return this;
            }
        }
        
        [CreateNewAttribute()]
        public static FlatCameraControls_Grt8xT2ZquAM12V8vA57IY Create(NodeContext Node_Context)
        {
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            // The sub-context id 9329 equals the slot field's TracingId.
            var __slot_SKAJcWKRukGNB7fggoTgl7 = global::_VL_Cameras_.Editors._2D.Advanced.FlatCameraControls_A4gAuKiKvazMyBQuk926iQ.Create(Node_Context.CreateSubContext(9329));
            return new FlatCameraControls_Grt8xT2ZquAM12V8vA57IY(Node_Context, NewIdentity(), __slot_SKAJcWKRukGNB7fggoTgl7);
        }
        
        /// <summary>
        /// Calls Join on the inner node, not Update; the inner node returns the controls value
        /// through its out parameter, and that value becomes this method's output as-is.
        /// </summary>
        public FlatCameraControls_Grt8xT2ZquAM12V8vA57IY Update(global::_VL_Cameras_.Editors._2D.Advanced.CameraControls_R Camera_Controls_In, global::VL.Lib.IO.IMouse Mouse_Device_In, global::VL.Lib.IO.IKeyboard Keyboard_Device_In, float Zoom_Speed_In, bool Enabled_In, out global::_VL_Cameras_.Editors._2D.Advanced.CameraControls_R Camera_Controls_Out)
        {
            var  __Temp0 = this.__slot_SKAJcWKRukGNB7fggoTgl7.Join(Camera_Controls_In, Mouse_Device_In, Keyboard_Device_In, Zoom_Speed_In, Enabled_In, out var __temp_op1);
            Camera_Controls_Out = __temp_op1;
            // The node returned by Join becomes the new slot through __With__.
            return this.__With__(__Temp0);
        }
        
        [CreateDefaultAttribute()]
        public static FlatCameraControls_Grt8xT2ZquAM12V8vA57IY CreateDefault()
        {
            // Builds the inner node through its own CreateDefault.
            return new FlatCameraControls_Grt8xT2ZquAM12V8vA57IY(NodeContext.Default, NewIdentity(), global::_VL_Cameras_.Editors._2D.Advanced.FlatCameraControls_A4gAuKiKvazMyBQuk926iQ.CreateDefault());
        }
        /// <summary>
        /// Built once and reused as the controls input of every __RunFlatCameraControls call.
        /// </summary>
        private static global::_VL_Cameras_.Editors._2D.Advanced.CameraControls_R __Camera_Controls1 = global::_VL_Cameras_.Editors._2D.Advanced.CameraControls_R.CreateDefault();
        
        /// <summary>
        /// An explicit interface implementation, so Dispose is reachable only through an
        /// IDisposable reference; SafeDispose is handed the current slot.
        /// </summary>
        void IDisposable.Dispose()
        {
            CompilationHelper.SafeDispose(__slot_SKAJcWKRukGNB7fggoTgl7);
        }
        public static FlatCameraControls_Grt8xT2ZquAM12V8vA57IY __RunFlatCameraControls(global::_FENROLIO_Cameras_.FENROLIO.EditingFramework.FlatCameraControls_Grt8xT2ZquAM12V8vA57IY Input_In) 
        {
            var __temp_input0_op0 = __Camera_Controls1;
            // The mouse and keyboard devices are created fresh on each call, unlike the cached
            // controls value.
            var __temp_input1_op0 = global::_CoreLibBasics_.IO.Mouse.MouseDevice.Advanced._Operations_.CreateDefault();
            var __temp_input2_op0 = global::_CoreLibBasics_.IO.Keyboard.KeyboardDevice.Advanced._Operations_.CreateDefault();
            // Zoom speed 0 with Enabled true.
            var __temp_input3_op0 = (float)(0F);
            var __temp_input4_op0 = (bool)(true);
            
            // The controls out value is not used here.
            var __temp_output_op0 = Input_In.Update(__temp_input0_op0, __temp_input1_op0, __temp_input2_op0, __temp_input3_op0, __temp_input4_op0, out var __temp_outpin0_op0);
            
            global::_FENROLIO_Cameras_.FENROLIO.EditingFramework.FlatCameraControls_Grt8xT2ZquAM12V8vA57IY Output_Out;
            Output_Out = __temp_output_op0;
            return Output_Out;
        }
    }
}
namespace _FENROLIO_Cameras_.FENROLIO.EditingFramework
{
    /// <summary>
    /// Turns mouse and keyboard input into 3D camera controls, with a filter time input, and
    /// disposes its inner controls node.
    /// </summary>
    [VL.Core.ElementAttribute(PersistentId = "UMkGeBCrxu4MlqrxGQmLrw", TracingId = 9357)]
    [System.Serializable]
    public class OrbitCameraControls_UMkGeBCrxu4MlqrxGQmLrw : VLObject, IDisposable
    {
        /// <summary>
        /// The inner orbit controls node is both the state and the disposable resource.
        /// </summary>
        [VL.Core.ElementAttribute(IsAutoGenerated = true, IsManaged = true, PersistentId = "FJMWcndYK1XNloTxtnL5nT", TracingId = 9368)]
        public global::_VL_Cameras_.Editors._3D.Advanced.Experimental.OrbitCameraControls_FBxS20I0dg6Nl63P2ejQR3  __slot_FJMWcndYK1XNloTxtnL5nT;
        //Type ctor
        public OrbitCameraControls_UMkGeBCrxu4MlqrxGQmLrw(NodeContext context, uint identity, global::_VL_Cameras_.Editors._3D.Advanced.Experimental.OrbitCameraControls_FBxS20I0dg6Nl63P2ejQR3 __slot_FJMWcndYK1XNloTxtnL5nT) : base(context, identity)
        {
            this.__slot_FJMWcndYK1XNloTxtnL5nT = __slot_FJMWcndYK1XNloTxtnL5nT;
        }
        
        public OrbitCameraControls_UMkGeBCrxu4MlqrxGQmLrw __With__(global::_VL_Cameras_.Editors._3D.Advanced.Experimental.OrbitCameraControls_FBxS20I0dg6Nl63P2ejQR3 __slot_FJMWcndYK1XNloTxtnL5nT)
        {
            if (Context.IsImmutable)
            {
                // An unchanged slot returns this, and a changed one yields a copy with the same
                // Context and Identity.
                return ReferenceEquals(__slot_FJMWcndYK1XNloTxtnL5nT, this.__slot_FJMWcndYK1XNloTxtnL5nT) ? this : new OrbitCameraControls_UMkGeBCrxu4MlqrxGQmLrw(Context, Identity, __slot_FJMWcndYK1XNloTxtnL5nT);
            }
            else
            {
                this.__slot_FJMWcndYK1XNloTxtnL5nT = __slot_FJMWcndYK1XNloTxtnL5nT;
                return this;
            }
        }
        
        [CreateNewAttribute()]
        public static OrbitCameraControls_UMkGeBCrxu4MlqrxGQmLrw Create(NodeContext Node_Context)
        {
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            // The sub-context id 9368 equals the slot field's TracingId.
            var __slot_FJMWcndYK1XNloTxtnL5nT = global::_VL_Cameras_.Editors._3D.Advanced.Experimental.OrbitCameraControls_FBxS20I0dg6Nl63P2ejQR3.Create(Node_Context.CreateSubContext(9368));
            return new OrbitCameraControls_UMkGeBCrxu4MlqrxGQmLrw(Node_Context, NewIdentity(), __slot_FJMWcndYK1XNloTxtnL5nT);
        }
        
        /// <summary>
        /// Uses Join on the inner node; Filter_Time_In is the float passed in the same position
        /// where the flat controls pass a zoom speed.
        /// </summary>
        public OrbitCameraControls_UMkGeBCrxu4MlqrxGQmLrw Update(global::_VL_Cameras_.Editors._3D.Advanced.Experimental.CameraControls_R Camera_Controls_In, global::VL.Lib.IO.IMouse Mouse_Device_In, global::VL.Lib.IO.IKeyboard Keyboard_Device_In, float Filter_Time_In, bool Enabled_In, out global::_VL_Cameras_.Editors._3D.Advanced.Experimental.CameraControls_R Camera_Controls_Out)
        {
            var  __Temp0 = this.__slot_FJMWcndYK1XNloTxtnL5nT.Join(Camera_Controls_In, Mouse_Device_In, Keyboard_Device_In, Filter_Time_In, Enabled_In, out var __temp_op1);
            Camera_Controls_Out = __temp_op1;
            // The node returned by Join becomes the new slot.
            return this.__With__(__Temp0);
        }
        
        [CreateDefaultAttribute()]
        public static OrbitCameraControls_UMkGeBCrxu4MlqrxGQmLrw CreateDefault()
        {
            return new OrbitCameraControls_UMkGeBCrxu4MlqrxGQmLrw(NodeContext.Default, NewIdentity(), global::_VL_Cameras_.Editors._3D.Advanced.Experimental.OrbitCameraControls_FBxS20I0dg6Nl63P2ejQR3.CreateDefault());
        }
        /// <summary>
        /// Built once and shared by every __RunOrbitCameraControls call.
        /// </summary>
        private static global::_VL_Cameras_.Editors._3D.Advanced.Experimental.CameraControls_R __Camera_Controls1 = global::_VL_Cameras_.Editors._3D.Advanced.Experimental.CameraControls_R.CreateDefault();
        
        /// <summary>
        /// Reachable only through an IDisposable reference; disposes the current inner node.
        /// </summary>
        void IDisposable.Dispose()
        {
            CompilationHelper.SafeDispose(__slot_FJMWcndYK1XNloTxtnL5nT);
        }
        /// <summary>
        /// Steps once with default controls, default mouse and keyboard devices, filter time 0.5
        /// and Enabled true.
        /// </summary>
        public static OrbitCameraControls_UMkGeBCrxu4MlqrxGQmLrw __RunOrbitCameraControls(global::_FENROLIO_Cameras_.FENROLIO.EditingFramework.OrbitCameraControls_UMkGeBCrxu4MlqrxGQmLrw Input_In) 
        {
            var __temp_input0_op0 = __Camera_Controls1;
            var __temp_input1_op0 = global::_CoreLibBasics_.IO.Mouse.MouseDevice.Advanced._Operations_.CreateDefault();
            var __temp_input2_op0 = global::_CoreLibBasics_.IO.Keyboard.KeyboardDevice.Advanced._Operations_.CreateDefault();
            var __temp_input3_op0 = (float)(0.5F);
            var __temp_input4_op0 = (bool)(true);
            
            // The controls out value is discarded.
            var __temp_output_op0 = Input_In.Update(__temp_input0_op0, __temp_input1_op0, __temp_input2_op0, __temp_input3_op0, __temp_input4_op0, out var __temp_outpin0_op0);
            
            global::_FENROLIO_Cameras_.FENROLIO.EditingFramework.OrbitCameraControls_UMkGeBCrxu4MlqrxGQmLrw Output_Out;
            Output_Out = __temp_output_op0;
            return Output_Out;
        }
    }
}
