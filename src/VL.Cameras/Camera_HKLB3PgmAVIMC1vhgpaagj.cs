using System;
using VL.Core;
using Xenko.Core.Mathematics;

namespace _VL_Cameras_.Editors._3D.Advanced.Experimental
{
    /// <summary>
    /// The node "Camera" (3D) of VL.Cameras (its class is not in the tree; FENROLIO.Cameras' Camera (3d)
    /// calls it): an orbiting camera. It starts from (and on Reset returns to) the initial interest,
    /// longitude, latitude (both in cycles), distance and field of view (in cycles), and each frame
    /// adds the deltas of the camera controls: longitude and latitude turn the eye around the interest
    /// (latitude stays short of the poles), the distance delta scales the distance, the interest delta
    /// moves the interest in the view plane (relative to the distance). The state holds the right-handed
    /// view and projection matrices (aspect 1) of the eye looking at the interest.
    /// </summary>
    [Serializable]
    [VL.Core.ElementAttribute(PersistentId = "HKLB3PgmAVIMC1vhgpaagj")]
    public class Camera_HKLB3PgmAVIMC1vhgpaagj : VLObject
    {
        public bool Initialized;
        public Vector3 Interest;
        public float Longitude;
        public float Latitude;
        public float Distance;
        public float FOV;

        public Camera_HKLB3PgmAVIMC1vhgpaagj(NodeContext context, uint identity) : base(context, identity)
        {
        }

        [VL.Core.CompilerServices.CreateNew]
        public static Camera_HKLB3PgmAVIMC1vhgpaagj Create(NodeContext Node_Context)
        {
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            return new Camera_HKLB3PgmAVIMC1vhgpaagj(Node_Context, NewIdentity());
        }

        [VL.Core.CompilerServices.CreateDefault]
        public static Camera_HKLB3PgmAVIMC1vhgpaagj CreateDefault() => new Camera_HKLB3PgmAVIMC1vhgpaagj(NodeContext.Default, NewIdentity());

        public Camera_HKLB3PgmAVIMC1vhgpaagj Update(Vector3 Initial_Interest_In, float Initial_Longitude_In, float Initial_Latitude_In, float Initial_Distance_In, float Initial_FOV_In,
            float Near_Plane_In, float Far_Plane_In, CameraControls_R Camera_Controls_In, bool Renderer_Hovered_In, bool Reset_In, out CameraState_R Camera_State_Out)
        {
            Camera_Controls_In.Split(out var longitudeDelta, out var latitudeDelta, out var fovDelta, out var interestDelta, out var distanceDelta, out var reset, out var idle);
            if (!Initialized || reset || Reset_In)
            {
                Initialized = true;
                Interest = Initial_Interest_In;
                Longitude = Initial_Longitude_In;
                Latitude = Initial_Latitude_In;
                Distance = Initial_Distance_In;
                FOV = Initial_FOV_In;
            }
            else
            {
                Longitude += longitudeDelta;
                Latitude = MathUtil.Clamp(Latitude + latitudeDelta, -0.249f, 0.249f);
                Distance = Math.Max(Distance * (1f + distanceDelta), 1e-4f);
                FOV = MathUtil.Clamp(FOV + fovDelta, 0.001f, 0.499f);
            }

            var lon = Longitude * MathUtil.TwoPi;
            var lat = Latitude * MathUtil.TwoPi;
            var direction = new Vector3((float)(Math.Cos(lat) * Math.Sin(lon)), (float)Math.Sin(lat), (float)(Math.Cos(lat) * Math.Cos(lon)));
            var up = Vector3.UnitY;
            // The interest moves in the view plane: right and up as seen from the eye.
            var right = Vector3.Normalize(Vector3.Cross(up, direction));
            var viewUp = Vector3.Cross(direction, right);
            Interest += (right * -interestDelta.X + viewUp * interestDelta.Y) * Distance;

            var position = Interest + direction * Distance;
            var view = Matrix.LookAtRH(position, Interest, up);
            var projection = Matrix.PerspectiveFovRH(FOV * MathUtil.TwoPi, 1f, Near_Plane_In, Far_Plane_In);
            Camera_State_Out = new CameraState_R(Context, NewIdentity(), 0, Distance, false, FOV, Interest, Matrix.Invert(view), !idle,
                position, projection, !Renderer_Hovered_In, view, view * projection);
            return this;
        }
    }
}
