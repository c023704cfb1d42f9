/*
 * Wraps one inner Softimage camera-control instance and forwards each Update to its Join, which
 * passes through the camera controls, mouse, keyboard and enabled flag and yields the controls it
 * produces. Instances come from Create, which builds the inner one on a sub-context, or from
 * CreateDefault. After each Update the wrapper is either reused or, in an immutable context,
 * copied when the inner instance changed. Dispose releases the inner instance.
 */
using System;
using VL.Core;
using VL.Core.CompilerServices;

namespace _FENROLIO_Cameras_.FENROLIO.EditingFramework
{
    /// <summary>
    /// 3D Softimage control node of FENROLIO.Cameras (its class is not in the tree; the initializer
    /// registers it and its evaluator calls it): like OrbitCameraControls, it wraps VL.Cameras'
    /// SoftimageCameraControls, which has no filter time.
    /// </summary>
    [VL.Core.ElementAttribute(PersistentId = "MOLlLjwjArPMgHDgFCAear")]
    [System.Serializable]
    public class SoftimageCameraControls_MOLlLjwjArPMgHDgFCAear : VLObject, IDisposable
    {
        /// <summary>
        /// The inner instance; Update replaces it through __With__ and Dispose releases it.
        /// </summary>
        public global::_VL_Cameras_.Editors._3D.Advanced.Experimental.SoftimageCameraControls_AUeBaqjRxtyMQXqPbXlu4W __slot_Softimage;

        public SoftimageCameraControls_MOLlLjwjArPMgHDgFCAear(NodeContext context, uint identity, global::_VL_Cameras_.Editors._3D.Advanced.Experimental.SoftimageCameraControls_AUeBaqjRxtyMQXqPbXlu4W __slot_Softimage) : base(context, identity)
        {
            this.__slot_Softimage = __slot_Softimage;
        }

        /// <summary>
        /// In an immutable context the object is never mutated: the same inner reference gives back
        /// this, and a different one gives a new wrapper with the same context and identity.
        /// Otherwise the field is overwritten in place and this is returned.
        /// </summary>
        public SoftimageCameraControls_MOLlLjwjArPMgHDgFCAear __With__(global::_VL_Cameras_.Editors._3D.Advanced.Experimental.SoftimageCameraControls_AUeBaqjRxtyMQXqPbXlu4W __slot_Softimage)
        {
            if (Context.IsImmutable)
                return ReferenceEquals(__slot_Softimage, this.__slot_Softimage) ? this : new SoftimageCameraControls_MOLlLjwjArPMgHDgFCAear(Context, Identity, __slot_Softimage);
            this.__slot_Softimage = __slot_Softimage;
            return this;
        }

        [CreateNewAttribute()]
        public static SoftimageCameraControls_MOLlLjwjArPMgHDgFCAear Create(NodeContext Node_Context)
        {
            // Throws InsufficientExecutionStackException when the stack runs low, before the
            // nested instances are built.
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            // The inner instance gets sub-context 1 of the given context, not the wrapper's own
            // context.
            return new SoftimageCameraControls_MOLlLjwjArPMgHDgFCAear(Node_Context, NewIdentity(), global::_VL_Cameras_.Editors._3D.Advanced.Experimental.SoftimageCameraControls_AUeBaqjRxtyMQXqPbXlu4W.Create(Node_Context.CreateSubContext(1u)));
        }

        public SoftimageCameraControls_MOLlLjwjArPMgHDgFCAear Update(global::_VL_Cameras_.Editors._3D.Advanced.Experimental.CameraControls_R Camera_Controls_In, global::VL.Lib.IO.IMouse Mouse_Device_In, global::VL.Lib.IO.IKeyboard Keyboard_Device_In, bool Enabled_In, out global::_VL_Cameras_.Editors._3D.Advanced.Experimental.CameraControls_R Camera_Controls_Out)
        {
            // Join returns the inner instance to keep, which may not be the current one; __With__
            // then decides whether the wrapper is reused.
            var softimage = this.__slot_Softimage.Join(Camera_Controls_In, Mouse_Device_In, Keyboard_Device_In, Enabled_In, out Camera_Controls_Out);
            return this.__With__(softimage);
        }

        [CreateDefaultAttribute()]
        public static SoftimageCameraControls_MOLlLjwjArPMgHDgFCAear CreateDefault()
        {
            // Uses NodeContext.Default and the inner type's CreateDefault rather than a
            // sub-context.
            return new SoftimageCameraControls_MOLlLjwjArPMgHDgFCAear(NodeContext.Default, NewIdentity(), global::_VL_Cameras_.Editors._3D.Advanced.Experimental.SoftimageCameraControls_AUeBaqjRxtyMQXqPbXlu4W.CreateDefault());
        }

        void IDisposable.Dispose()
        {
            // Dispose is an explicit implementation, so it is reachable only through IDisposable.
            VL.Core.CompilationHelper.SafeDispose(__slot_Softimage);
        }
    }
}
