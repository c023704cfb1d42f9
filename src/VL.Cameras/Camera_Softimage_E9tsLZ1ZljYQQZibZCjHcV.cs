using System;
using VL.Core;

namespace _VL_Cameras_.Editors._3D.Experimental
{
    /// <summary>
    /// The node "Camera (Softimage)" of VL.Cameras: its class is not in the tree, the library's initializer
    /// registers it by type (nothing else uses it).
    /// </summary>
    [Serializable]
    [VL.Core.ElementAttribute(PersistentId = "E9tsLZ1ZljYQQZibZCjHcV")]
    public class Camera_Softimage_E9tsLZ1ZljYQQZibZCjHcV : VLObject
    {
        public Camera_Softimage_E9tsLZ1ZljYQQZibZCjHcV(NodeContext context, uint identity) : base(context, identity)
        {
        }
    }
}
