namespace _CoreLibBasics_.Animation
{
    /// <summary>
    /// Low frequency oscillator: a ramp from 0 to 1 that runs once per Period seconds of the frame
    /// clock. On New Cycle is true on the update a new cycle begins; Cycles counts the completed
    /// cycles. Pause stops the ramp; Reset sets it back to the start.
    /// </summary>
    [global::System.Serializable]
    [VL.Core.ElementAttribute(PersistentId = "F48sA9CC7kzM1Y1LIpWRrD")]
    public class LFO_F48sA9CC7kzM1Y1LIpWRrD : global::VL.Core.VLObject
    {
        [VL.Core.ElementAttribute(Name = "Clock")]
        public global::VL.Lib.Animation.IFrameClock Clock;

        [VL.Core.ElementAttribute(Name = "Phase")]
        public float Phase;

        [VL.Core.ElementAttribute(Name = "On New Cycle")]
        public bool On_New_Cycle;

        [VL.Core.ElementAttribute(Name = "Cycles")]
        public int Cycles;

        public LFO_F48sA9CC7kzM1Y1LIpWRrD(global::VL.Core.NodeContext context, uint identity, global::VL.Lib.Animation.IFrameClock Clock, float Phase, bool On_New_Cycle, int Cycles) :
                base(context, identity)
        {
            this.Clock = Clock;
            this.Phase = Phase;
            this.On_New_Cycle = On_New_Cycle;
            this.Cycles = Cycles;
        }

        public LFO_F48sA9CC7kzM1Y1LIpWRrD __With__(float Phase, bool On_New_Cycle, int Cycles)
        {
            if (Context.IsImmutable)
            {
                return (Phase != this.Phase || On_New_Cycle != this.On_New_Cycle || Cycles != this.Cycles)
                    ? new LFO_F48sA9CC7kzM1Y1LIpWRrD(Context, Identity, Clock, Phase, On_New_Cycle, Cycles) : this;
            }
            else
            {
                this.Phase = Phase;
                this.On_New_Cycle = On_New_Cycle;
                this.Cycles = Cycles;
                return this;
            }
        }

        [VL.Core.CompilerServices.CreateNewAttribute()]
        public static LFO_F48sA9CC7kzM1Y1LIpWRrD Create(global::VL.Core.NodeContext Node_Context, global::VL.Lib.Animation.IFrameClock Clock)
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            return new LFO_F48sA9CC7kzM1Y1LIpWRrD(Node_Context, VL.Core.VLObject.NewIdentity(), Clock, 0f, false, 0);
        }

        /// <summary>
        /// Advances the ramp by the clock's time difference divided by the period (unless paused).
        /// A period of 0 or less leaves the ramp where it is.
        /// </summary>
        public LFO_F48sA9CC7kzM1Y1LIpWRrD Update(float Period_In, bool Pause_In)
        {
            if (Pause_In || Period_In <= 0f)
                return this.__With__(Phase, false, Cycles);
            var phase = Phase + Clock.TimeDifference / Period_In;
            var wraps = (int)global::System.Math.Floor(phase);
            return this.__With__((float)(phase - wraps), wraps > 0, Cycles + wraps);
        }

        public LFO_F48sA9CC7kzM1Y1LIpWRrD Reset()
        {
            return this.__With__(0f, false, 0);
        }

        public LFO_F48sA9CC7kzM1Y1LIpWRrD GetValues(out float Phase_Out, out bool On_New_Cycle_Out, out int Cycles_Out)
        {
            Phase_Out = Phase;
            On_New_Cycle_Out = On_New_Cycle;
            Cycles_Out = Cycles;
            return this;
        }

        [VL.Core.CompilerServices.CreateDefaultAttribute()]
        public static LFO_F48sA9CC7kzM1Y1LIpWRrD CreateDefault()
        {
            return new LFO_F48sA9CC7kzM1Y1LIpWRrD(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity(), global::VL.Lib.Animation.Clocks.FrameClock, 0f, false, 0);
        }
    }
}
