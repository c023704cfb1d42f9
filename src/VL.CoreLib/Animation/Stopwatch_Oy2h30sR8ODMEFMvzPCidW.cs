/*
 * Adds up the time a clock advances while running. Each Update reads the clock's time in seconds
 * and takes the difference to the time stored by the previous Update. It adds that difference to
 * Elapsed when Run is set, and stores the current time whether running or not, so time spent
 * paused is never added later. Last_Time is null until the first Update and after a clock change,
 * which makes that Update add nothing.
 */
namespace _CoreLibBasics_.Animation
{
    /// <summary>
    /// Stopwatch on a clock: while Run is set the elapsed time grows by the time the clock advanced
    /// since the previous update; Reset sets it back to 0.
    /// </summary>
    [global::System.Serializable]
    [VL.Core.ElementAttribute(PersistentId = "Oy2h30sR8ODMEFMvzPCidW")]
    public class Stopwatch_Oy2h30sR8ODMEFMvzPCidW : global::VL.Core.VLObject
    {
        [VL.Core.ElementAttribute(Name = "Clock")]
        public global::VL.Lib.Animation.IClock Clock;

        [VL.Core.ElementAttribute(Name = "Last Time")]
        public double? Last_Time;

        [VL.Core.ElementAttribute(Name = "Elapsed")]
        public double Elapsed;

        public Stopwatch_Oy2h30sR8ODMEFMvzPCidW(global::VL.Core.NodeContext context, uint identity, global::VL.Lib.Animation.IClock Clock, double? Last_Time, double Elapsed) :
                base(context, identity)
        {
            this.Clock = Clock;
            this.Last_Time = Last_Time;
            this.Elapsed = Elapsed;
        }

        public Stopwatch_Oy2h30sR8ODMEFMvzPCidW __With__(global::VL.Lib.Animation.IClock Clock, double? Last_Time, double Elapsed)
        {
            if (Context.IsImmutable)
            {
                // Last_Time compares as a nullable, so two nulls count as equal.
                return (Clock != this.Clock || Last_Time != this.Last_Time || Elapsed != this.Elapsed)
                    ? new Stopwatch_Oy2h30sR8ODMEFMvzPCidW(Context, Identity, Clock, Last_Time, Elapsed) : this;
            }
            else
            {
                this.Clock = Clock;
                this.Last_Time = Last_Time;
                this.Elapsed = Elapsed;
                return this;
            }
        }

        [VL.Core.CompilerServices.CreateNewAttribute()]
        public static Stopwatch_Oy2h30sR8ODMEFMvzPCidW Create(global::VL.Core.NodeContext Node_Context, global::VL.Lib.Animation.IClock Clock)
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            return new Stopwatch_Oy2h30sR8ODMEFMvzPCidW(Node_Context, VL.Core.VLObject.NewIdentity(), Clock, null, 0);
        }

        public Stopwatch_Oy2h30sR8ODMEFMvzPCidW Update(bool Run_In, bool Reset_In, out float Time_Out)
        {
            var now = Clock.Time.Seconds;
            // For example, Last_Time 10.0 and a clock at 10.25, with Elapsed 1.5 and Run set, give
            // 1.75.
            var delta = Last_Time.HasValue ? now - Last_Time.Value : 0;
            // Reset wins over Run: that update reports 0, and counting resumes from the next
            // update.
            var elapsed = Reset_In ? 0 : (Run_In ? Elapsed + delta : Elapsed);
            // Elapsed stays a double in the state; only the output is narrowed to float.
            Time_Out = (float)elapsed;
            return this.__With__(Clock, now, elapsed);
        }

        /// <summary>
        /// Takes another clock; the time it shows now is where the next update measures from.
        /// </summary>
        public Stopwatch_Oy2h30sR8ODMEFMvzPCidW SetClock(global::VL.Lib.Animation.IClock Clock_In)
        {
            // A different clock clears Last_Time and keeps Elapsed, so the next Update adds
            // nothing and measures onward from the time it reads.
            return ReferenceEquals(Clock_In, Clock) ? this : this.__With__(Clock_In, null, Elapsed);
        }

        [VL.Core.CompilerServices.CreateDefaultAttribute()]
        public static Stopwatch_Oy2h30sR8ODMEFMvzPCidW CreateDefault()
        {
            return new Stopwatch_Oy2h30sR8ODMEFMvzPCidW(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity(), global::VL.Lib.Animation.Clocks.DefaultClock, null, 0);
        }
    }
}
