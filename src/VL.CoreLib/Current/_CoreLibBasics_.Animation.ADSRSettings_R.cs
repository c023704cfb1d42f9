using VL.Core;
using VL.Lib.Mathematics;

namespace _CoreLibBasics_.Animation
{
    /// <summary>
    /// The settings of an ADSR envelope: the attack and decay times, the sustain level, the level an attack starts
    /// from, the release time and the level a release ends at, and the easing curve of each of the three ramps.
    /// </summary>
    public sealed class ADSRSettings_R
    {
        public float Attack { get; private set; }
        public float Decay { get; private set; }
        public float Sustain { get; private set; }
        public float Start_Level { get; private set; }
        public float Release { get; private set; }
        public float End_Level { get; private set; }
        public TweenerTransition Attack_Transition { get; private set; }
        public TweenerMode Attack_Mode { get; private set; }
        public TweenerTransition Decay_Transition { get; private set; }
        public TweenerMode Decay_Mode { get; private set; }
        public TweenerTransition Release_Transition { get; private set; }
        public TweenerMode Release_Mode { get; private set; }

        public static ADSRSettings_R Create(NodeContext Node_Context, float Attack, float Decay, float Sustain, float Start_Level, float Release, float End_Level,
            TweenerTransition Attack_Transition, TweenerMode Attack_Mode, TweenerTransition Decay_Transition, TweenerMode Decay_Mode,
            TweenerTransition Release_Transition, TweenerMode Release_Mode)
        {
            return new ADSRSettings_R
            {
                Attack = Attack,
                Decay = Decay,
                Sustain = Sustain,
                Start_Level = Start_Level,
                Release = Release,
                End_Level = End_Level,
                Attack_Transition = Attack_Transition,
                Attack_Mode = Attack_Mode,
                Decay_Transition = Decay_Transition,
                Decay_Mode = Decay_Mode,
                Release_Transition = Release_Transition,
                Release_Mode = Release_Mode,
            };
        }

        public static ADSRSettings_R CreateDefault() => Create(null, 0.1f, 0.1f, 0.5f, 0f, 0.5f, 0f, TweenerTransition.Linear, TweenerMode.In,
            TweenerTransition.Linear, TweenerMode.In, TweenerTransition.Linear, TweenerMode.In);
    }
}
