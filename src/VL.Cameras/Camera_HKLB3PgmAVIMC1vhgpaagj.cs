using System;
using VL.Core;

namespace _VL_Cameras_.Editors._3D.Advanced.Experimental
{
    /// <summary>
    /// The node "Camera" of VL.Cameras: its class is not in the tree, the library's initializer
    /// registers it by type (nothing else uses it).
    /// </summary>
    [Serializable]
    [VL.Core.ElementAttribute(PersistentId = "HKLB3PgmAVIMC1vhgpaagj")]
    public class Camera_HKLB3PgmAVIMC1vhgpaagj : VLObject
    {
        public Camera_HKLB3PgmAVIMC1vhgpaagj(NodeContext context, uint identity) : base(context, identity)
        {
        }
    }
}
