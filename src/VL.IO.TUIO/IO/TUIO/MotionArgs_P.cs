// Written for the build: the half of the partial MotionArgs_P<T> (012 MotionArgs.vl.cs) that the
// part lacks: __Create__, __CreateDefault__ and Update, from its callers (the cursor, object and
// blob nodes: Update<Ad>(position, out velocity, out acceleration)) and its fields. Motion is
// measured per update ("speeds are in normalized units per update", TuioBlob3DAndApplication.cs).
using VL.Core;

namespace _VL_IO_TUIO_.IO.TUIO
{
    public sealed partial class MotionArgs_P<T>
    {
        delegate void OperatorMinusFunc(T Input, T Input_2, out T Output);
        delegate void LengthFunc(T Input, out float Output);

        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public MotionArgs_P<T> __Create__<AdM>(NodeContext Node_Context) where AdM : struct
        {
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            GenericDifference = _CoreLibBasics_.Animation.FrameBased.FrameDifference_P<T>.Create<AdM>(Node_Context.CreateSubContext("AZ908mWZ2z6L9D48TsQ9JW", "SuOSnH2ECAbMozE3rAXu5s"));
            FloatDifference = _CoreLibBasics_.Animation.FrameBased.FrameDifference_P<float>.Create<AdM>(Node_Context.CreateSubContext("AZ908mWZ2z6L9D48TsQ9JW", "Jz3QinfnHcNNF5jg6iBMdO"));
            return this;
        }

        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public MotionArgs_P<T> __CreateDefault__<AdM>() where AdM : struct
        {
            GenericDifference = _CoreLibBasics_.Animation.FrameBased.FrameDifference_P<T>.CreateDefault<AdM>();
            FloatDifference = _CoreLibBasics_.Animation.FrameBased.FrameDifference_P<float>.CreateDefault<AdM>();
            return this;
        }

        /// <summary>
        /// Velocity is the change of the position since the last update, Scale its length (the
        /// speed) and the acceleration the change of that speed; Acceleration holds the change of
        /// the velocity.
        /// </summary>
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public MotionArgs_P<T> Update<AdM>([VL.Core.Import.PinAttribute(Name = "Position")] T Position_In,
            [VL.Core.Import.PinAttribute(Name = "Velocity")] out T Velocity_Out,
            [VL.Core.Import.PinAttribute(Name = "Acceleration")] out float Acceleration_Out) where AdM : struct
        {
            var genericDifference = GenericDifference.Update<AdM>(Position_In, out var velocity);
            VL.Core.CompilerServices.Witness.Get<LengthFunc>(typeof(AdM), "Length")(velocity, out var speed);
            var floatDifference = FloatDifference.Update<AdM>(speed, out var acceleration);
            VL.Core.CompilerServices.Witness.Get<OperatorMinusFunc>(typeof(AdM), "OperatorMinus")(velocity, Velocity, out var velocityChange);
            Velocity_Out = velocity;
            Acceleration_Out = acceleration;
            return __WITH__(Position_In, speed, velocity, velocityChange, genericDifference, floatDifference);
        }
    }
}
