using System.Collections.Generic;

namespace VL.Audio
{
    /// <summary>
    /// A node output that carries several audio signals at once (one per channel); viewers show each
    /// of its outputs.
    /// </summary>
    public class MultiChannelSignal
    {
        public MultiChannelSignal(IReadOnlyList<AudioSignal> outputs)
        {
            Outputs = outputs ?? new AudioSignal[0];
        }

        public IReadOnlyList<AudioSignal> Outputs { get; }
    }
}
