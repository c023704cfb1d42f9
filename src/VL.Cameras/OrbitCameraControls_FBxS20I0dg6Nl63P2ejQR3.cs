using System;
using VL.Core;

namespace _VL_Cameras_.Editors._3D.Advanced.Experimental
{
    /// <summary>
    /// The node "OrbitCameraControls" of VL.Cameras: its class is not in the tree, the library's initializer
    /// registers it by type (nothing else uses it).
    /// </summary>
    [Serializable]
    [VL.Core.ElementAttribute(PersistentId = "FBxS20I0dg6Nl63P2ejQR3")]
    public class OrbitCameraControls_FBxS20I0dg6Nl63P2ejQR3 : VLObject
    {
        public OrbitCameraControls_FBxS20I0dg6Nl63P2ejQR3(NodeContext context, uint identity) : base(context, identity)
        {
        }
    }
}
