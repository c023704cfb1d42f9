/*
 * Moves a float position over a frame clock's time. Step advances it when playing, brings it into
 * the Start..End range by wrapping or clamping, then stores it through __With__. In an immutable
 * context __With__ returns a new instance only when the position changed. SetTime writes a
 * position unchecked, so the range is applied on the next Step.
 */
namespace _CoreLibBasics_.Animation
{
    /// <summary>
    /// Playhead: while Play is set the position moves on by the frame clock's time difference
    /// times Speed, within Start..End: wrapping around when Loop is set, else stopping at the ends.
    /// SetTime jumps to a time when Seek is set.
    /// </summary>
    [global::System.Serializable]
    [VL.Core.ElementAttribute(PersistentId = "EQKfVwGC966NC2YT92PjkJ")]
    public class Playhead_EQKfVwGC966NC2YT92PjkJ : global::VL.Core.VLObject
    {
        [VL.Core.ElementAttribute(Name = "Clock")]
        public global::VL.Lib.Animation.IFrameClock Clock;

        [VL.Core.ElementAttribute(Name = "Position")]
        public float Position;

        public Playhead_EQKfVwGC966NC2YT92PjkJ(global::VL.Core.NodeContext context, uint identity, global::VL.Lib.Animation.IFrameClock Clock, float Position) :
                base(context, identity)
        {
            this.Clock = Clock;
            this.Position = Position;
        }

        public Playhead_EQKfVwGC966NC2YT92PjkJ __With__(float Position)
        {
            if (Context.IsImmutable)
                return Position != this.Position ? new Playhead_EQKfVwGC966NC2YT92PjkJ(Context, Identity, Clock, Position) : this;
            this.Position = Position;
            return this;
        }

        [VL.Core.CompilerServices.CreateNewAttribute()]
        public static Playhead_EQKfVwGC966NC2YT92PjkJ Create(global::VL.Core.NodeContext Node_Context, global::VL.Lib.Animation.IFrameClock Clock)
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            return new Playhead_EQKfVwGC966NC2YT92PjkJ(Node_Context, VL.Core.VLObject.NewIdentity(), Clock, 0f);
        }

        public Playhead_EQKfVwGC966NC2YT92PjkJ Step(bool Play_In, bool Loop_In, float Start_In, float End_In, float Speed_In, out float Position_Out)
        {
            var position = Position;
            // Speed scales the clock's time difference, so a negative speed plays backwards and 0
            // holds still.
            if (Play_In)
                position += (float)Clock.TimeDifference * Speed_In;
            // A range of zero or negative length pins the position to Start, which also keeps the
            // wrap below from dividing by zero.
            var length = End_In - Start_In;
            if (length <= 0f)
                position = Start_In;
            else if (Loop_In)
                position = Start_In + (position - Start_In) - length * (float)global::System.Math.Floor((position - Start_In) / length);
            else
                position = global::System.Math.Max(Start_In, global::System.Math.Min(End_In, position));
            // With Start 0 and End 10 and Loop set, 12 becomes 2, -3 becomes 7 and 10 becomes 0;
            // without Loop they become 10, 0 and 10.
            Position_Out = position;
            return __With__(position);
        }

        public Playhead_EQKfVwGC966NC2YT92PjkJ SetTime(float Time_In, bool Seek_In) => Seek_In ? __With__(Time_In) : this;

        [VL.Core.CompilerServices.CreateDefaultAttribute()]
        public static Playhead_EQKfVwGC966NC2YT92PjkJ CreateDefault()
        {
            return new Playhead_EQKfVwGC966NC2YT92PjkJ(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity(), global::VL.Lib.Animation.Clocks.FrameClock, 0f);
        }
    }
}
