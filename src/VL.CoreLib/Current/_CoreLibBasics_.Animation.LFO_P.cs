/*
 * Wraps one LFO_F48sA9CC7kzM1Y1LIpWRrD and forwards Update, Reset and GetValues to it, storing the
 * instance each call returns so the next call works on that one. Each method returns this same
 * wrapper.
 */
using VL.Core;

namespace _CoreLibBasics_.Animation
{
    /// <summary>
    /// The current generation's LFO node: the same ramp as the older LFO (LFO_F48s…), which it
    /// hands on to.
    /// </summary>
    public sealed class LFO_P
    {
        LFO_F48sA9CC7kzM1Y1LIpWRrD lfo;

        LFO_P(LFO_F48sA9CC7kzM1Y1LIpWRrD lfo) { this.lfo = lfo; }

        /// <summary>
        /// The inner LFO gets the node's context with IsImmutable set to false, along with the
        /// frame clock that was passed in.
        /// </summary>
        public static LFO_P Create(NodeContext Node_Context, global::VL.Lib.Animation.IFrameClock Clock) => new LFO_P(LFO_F48sA9CC7kzM1Y1LIpWRrD.Create(Node_Context.WithIsImmutable(false), Clock));

        public static LFO_P CreateDefault() => new LFO_P(LFO_F48sA9CC7kzM1Y1LIpWRrD.CreateDefault());

        public LFO_P Update(float Period, bool Pause)
        {
            lfo = lfo.Update(Period, Pause);
            return this;
        }

        public LFO_P Reset()
        {
            lfo = lfo.Reset();
            return this;
        }

        public LFO_P GetValues(out float Phase, out bool On_New_Cycle, out int Cycles)
        {
            lfo = lfo.GetValues(out Phase, out On_New_Cycle, out Cycles);
            return this;
        }
    }
}
