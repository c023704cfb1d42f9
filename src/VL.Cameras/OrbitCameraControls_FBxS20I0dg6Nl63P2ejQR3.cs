/*
 * Each Join runs the keyboard, key match, mouse and frame-difference sub-nodes in that order and
 * stores each returned instance back into its field. It then uses the frame's position delta
 * according to which buttons are held. The raw rotation, pan and zoom are eased into the Rotation,
 * Pan and Zoom fields, which carry over between frames. An idle flag is derived from the buttons,
 * the wheel and those eased values, and the result is merged into the incoming controls only when
 * enabled.
 */
using System;
using VL.Core;
using VL.Lib.IO;
using _CoreLibBasics_.Math.Adaptive;
using _CoreLibBasics_.Primitive.Advanced.Adaptive;
using Vector2 = Xenko.Core.Mathematics.Vector2;

namespace _VL_Cameras_.Editors._3D.Advanced.Experimental
{
    /// <summary>
    /// The node "OrbitCameraControls" of VL.Cameras (its class is not in the tree; FENROLIO.Cameras'
    /// OrbitCameraControls calls it): turns mouse and keyboard into the deltas of an orbiting 3D
    /// camera, built like its sibling SoftimageCameraControls. Left drag orbits (longitude, latitude),
    /// middle drag pans the interest, right drag and the wheel change the distance, R resets. The
    /// deltas are smoothed over Filter Time (seconds of the frame clock; 0 passes them straight on).
    /// While not enabled the incoming controls are passed on untouched.
    /// </summary>
    [Serializable]
    [VL.Core.ElementAttribute(PersistentId = "FBxS20I0dg6Nl63P2ejQR3")]
    public class OrbitCameraControls_FBxS20I0dg6Nl63P2ejQR3 : VLObject, IDisposable
    {
        /// <summary>
        /// These are shared by every instance, so changing one of them tunes all these controls at
        /// once.
        /// </summary>
        public static string RKeyName = "R";
        public static float RotateGain = 0.5f;
        public static float PanFactor = 1f;
        public static float ZoomFactor = 2f;
        public static float WheelFactor = 0.001f;

        public _CoreLibBasics_.IO.Mouse.MouseState_H8nQUStSPY0PHLzPVNFw47 MouseInput;
        public _CoreLibBasics_.IO.Keyboard.KeyboardState_SviFlITr1s2OCewyeeGcuS KeyboardInput;
        public _CoreLibBasics_.IO.Keyboard.KeyMatch_S3DNPY0BHLMPwGqMsNq2IZ RKey;
        public _CoreLibBasics_.Animation.FrameBased.FrameDifference_UGiMzXJ8Pe3NmV2nXH2LpH<Vector2> PositionDelta;

        // The smoothed deltas of the last frame.
        public Vector2 Rotation;
        public Vector2 Pan;
        public float Zoom;

        public OrbitCameraControls_FBxS20I0dg6Nl63P2ejQR3(NodeContext context, uint identity,
            _CoreLibBasics_.IO.Mouse.MouseState_H8nQUStSPY0PHLzPVNFw47 MouseInput,
            _CoreLibBasics_.IO.Keyboard.KeyboardState_SviFlITr1s2OCewyeeGcuS KeyboardInput,
            _CoreLibBasics_.IO.Keyboard.KeyMatch_S3DNPY0BHLMPwGqMsNq2IZ RKey,
            _CoreLibBasics_.Animation.FrameBased.FrameDifference_UGiMzXJ8Pe3NmV2nXH2LpH<Vector2> PositionDelta)
            : base(context, identity)
        {
            this.MouseInput = MouseInput;
            this.KeyboardInput = KeyboardInput;
            this.RKey = RKey;
            this.PositionDelta = PositionDelta;
        }

        [VL.Core.CompilerServices.CreateNew]
        public static OrbitCameraControls_FBxS20I0dg6Nl63P2ejQR3 Create(NodeContext Node_Context)
        {
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            // Each sub-node gets its own sub-context of the node's context, numbered 1 to 4.
            return new OrbitCameraControls_FBxS20I0dg6Nl63P2ejQR3(Node_Context, NewIdentity(),
                _CoreLibBasics_.IO.Mouse.MouseState_H8nQUStSPY0PHLzPVNFw47.Create(Node_Context.CreateSubContext(1u)),
                _CoreLibBasics_.IO.Keyboard.KeyboardState_SviFlITr1s2OCewyeeGcuS.Create(Node_Context.CreateSubContext(2u)),
                _CoreLibBasics_.IO.Keyboard.KeyMatch_S3DNPY0BHLMPwGqMsNq2IZ.Create(Node_Context.CreateSubContext(3u)),
                _CoreLibBasics_.Animation.FrameBased.FrameDifference_UGiMzXJ8Pe3NmV2nXH2LpH<Vector2>.Create<__WITNESS__>(Node_Context.CreateSubContext(4u)));
        }

        [VL.Core.CompilerServices.CreateDefault]
        public static OrbitCameraControls_FBxS20I0dg6Nl63P2ejQR3 CreateDefault()
        {
            return new OrbitCameraControls_FBxS20I0dg6Nl63P2ejQR3(NodeContext.Default, NewIdentity(),
                _CoreLibBasics_.IO.Mouse.MouseState_H8nQUStSPY0PHLzPVNFw47.CreateDefault(),
                _CoreLibBasics_.IO.Keyboard.KeyboardState_SviFlITr1s2OCewyeeGcuS.CreateDefault(),
                _CoreLibBasics_.IO.Keyboard.KeyMatch_S3DNPY0BHLMPwGqMsNq2IZ.CreateDefault(),
                _CoreLibBasics_.Animation.FrameBased.FrameDifference_UGiMzXJ8Pe3NmV2nXH2LpH<Vector2>.CreateDefault<__WITNESS__>());
        }

        /// <summary>
        /// Join is expected once per frame, because the smoothing uses the frame clock's time step
        /// and not the time since the last call.
        /// </summary>
        public OrbitCameraControls_FBxS20I0dg6Nl63P2ejQR3 Join(CameraControls_R Camera_Controls_In, IMouse Mouse_Device_In, IKeyboard Keyboard_Device_In, float Filter_Time_In, bool Enabled_In, out CameraControls_R Camera_Controls_Out)
        {
            // The key matched is R by default; reset goes into the output as it is and is not
            // smoothed.
            KeyboardInput = KeyboardInput.Update(Keyboard_Device_In, out var keys);
            RKey = RKey.Update(keys, RKeyName, out var reset);
            MouseInput = MouseInput.Update(Mouse_Device_In, out _, out var position, out _, out var left, out var middle, out var right, out _, out var wheel, out _, out _);
            PositionDelta = PositionDelta.Update<__WITNESS__>(position, out var delta);

            // Left drag drives rotation and middle drag drives pan from the same delta, so holding
            // both does both.
            var rotation = left ? delta * RotateGain : Vector2.Zero;
            var pan = middle ? delta * PanFactor : Vector2.Zero;
            // Right drag and the wheel add up: delta.Y 0.01 with right held gives 0.02, and a
            // wheel step of 120 subtracts 0.12.
            var zoom = (right ? delta.Y * ZoomFactor : 0f) - wheel * WheelFactor;

            // Exponential smoothing over the filter time: a share of the way to the new delta each frame.
            var dt = (float)VL.Lib.Animation.Clocks.FrameClock.TimeDifference;
            // A dt of 1/60 s with Filter Time 0.1 gives about 0.17 per frame; a frame longer than
            // the filter time, or a filter time of 0 or less, jumps straight to the new value.
            var amount = Filter_Time_In > 0f ? Math.Min(1f, dt / Filter_Time_In) : 1f;
            Rotation = Vector2.Lerp(Rotation, rotation, amount);
            Pan = Vector2.Lerp(Pan, pan, amount);
            Zoom += (zoom - Zoom) * amount;

            // Idle needs no button, no wheel and eased values that have died down, so it stays
            // false while a smoothed motion is still fading out.
            var idle = !(left || middle || right) && wheel == 0 && Rotation.LengthSquared() < 1e-8f && Pan.LengthSquared() < 1e-8f && Math.Abs(Zoom) < 1e-4f;
            // The eased state above is updated even while disabled, so re-enabling goes on from
            // the current values rather than from zero.
            Camera_Controls_Out = Enabled_In
                ? Camera_Controls_In.Combine(Rotation.X, Rotation.Y, 0f, Pan, Zoom, reset, idle)
                : Camera_Controls_In;
            return this;
        }

        void IDisposable.Dispose()
        {
            VL.Core.CompilationHelper.SafeDispose((IDisposable)MouseInput);
            VL.Core.CompilationHelper.SafeDispose((IDisposable)KeyboardInput);
        }

        /// <summary>
        /// Gives the generic frame-difference sub-node the zero vector and the vector subtraction
        /// it needs to work on Vector2.
        /// </summary>
        struct __WITNESS__ : IAdaptiveCreateDefault<Vector2>, IAdaptiveOperatorMinus<Vector2>
        {
            public void CreateDefault(out Vector2 Output) => Output = Vector2.Zero;

            public Vector2 OperatorMinus(Vector2 Input, Vector2 Input_2) => Input - Input_2;
        }
    }
}
