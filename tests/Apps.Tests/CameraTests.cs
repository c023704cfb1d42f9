/*
 * Checks that orbit camera controls and a camera, driven by a scripted mouse, turn the eye around
 * its interest and that a reset brings it back. A Subject feeds notifications to the mouse. Each
 * Frame call updates the controls, passes their output camera controls to the camera and returns
 * the camera's state.
 */
using System.Reactive.Subjects;
using VL.Lib.IO;
using VL.Lib.IO.Notifications;
using Xenko.Core.Mathematics;
using Xunit;
using _FENROLIO_Cameras_.FENROLIO.EditingFramework;
using CameraControls = _VL_Cameras_.Editors._3D.Advanced.Experimental.CameraControls_R;
using CameraState = _VL_Cameras_.Editors._3D.Advanced.Experimental.CameraState_R;

namespace Apps.Tests
{
    public class CameraTests
    {
        [Fact]
        public void OrbitCameraTurnsAroundItsInterestWhileDraggedWithTheLeftButtonAndResetReturnsIt()
        {
            var notifications = new Subject<MouseNotification>();
            var mouse = new Mouse(notifications);
            var controls = OrbitCameraControls_UMkGeBCrxu4MlqrxGQmLrw.CreateDefault();
            var camera = Camera__3d_VxNNxRsPCy2Pj20GJ0m0YD.CreateDefault();
            var area = new Vector2(200, 200);

            // Each Update returns the instance to use next, which the closure stores back into the
            // captured locals so state carries from one frame to the next.
            CameraState Frame(bool reset = false)
            {
                controls = controls.Update(CameraControls.CreateDefault(), mouse, Keyboard.Empty, 0f, true, out var cameraControls);
                camera = camera.Update(Vector3.Zero, 0f, 0f, 4f, 0.2f, 0.1f, 100f, cameraControls, true, reset, out var state);
                return state;
            }

            Frame();
            notifications.OnNext(new MouseDownNotification(new Vector2(100, 100), area, System.Windows.Forms.MouseButtons.Left));
            var start = Frame();
            // 50 of the area's 200 pixels of width is a quarter of it, and y stays at 100, so only
            // a sideways turn is expected.
            notifications.OnNext(new MouseMoveNotification(new Vector2(150, 100), area));
            var turned = Frame();
            var reset = Frame(reset: true);

            // The eye starts 4 units out on +z from the interest at the origin, and the turned
            // position keeps that distance on +x.
            Assert.Equal(new Vector3(0, 0, 4), start.Position);
            // A drag over a quarter of the window's width turns the eye by a quarter turn around the interest.
            Assert.Equal(new Vector3(4, 0, 0), turned.Position);
            Assert.Equal(start.Position, reset.Position);
        }
    }
}
