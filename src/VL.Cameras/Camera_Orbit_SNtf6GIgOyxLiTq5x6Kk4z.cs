using System;
using VL.Core;

namespace _VL_Cameras_.Editors._3D.Experimental
{
    /// <summary>
    /// The node "Camera (Orbit)" of VL.Cameras: its class is not in the tree, the library's initializer
    /// registers it by type (nothing else uses it).
    /// </summary>
    [Serializable]
    [VL.Core.ElementAttribute(PersistentId = "SNtf6GIgOyxLiTq5x6Kk4z")]
    public class Camera_Orbit_SNtf6GIgOyxLiTq5x6Kk4z : VLObject
    {
        public Camera_Orbit_SNtf6GIgOyxLiTq5x6Kk4z(NodeContext context, uint identity) : base(context, identity)
        {
        }
    }
}
