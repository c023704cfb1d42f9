// Stands for 061's ADSR_BZ5u9107sGjOAQJcxj525u, not joined: that is the frame-counted envelope of Animation.FrameBased over ADSRData_R and a FrameBased ADSRSettings_R (not in the tree), where `System` names _CoreLibBasics_.System; its callers use this clock-timed one.
using System;
using VL.Core;
using VL.Lib.Animation;
using VL.Lib.Mathematics;

namespace _CoreLibBasics_.Animation
{
    /// <summary>
    /// ADSR: an envelope over the clock's time. Set starts the attack (from the start level up to 1), the decay
    /// follows (down to the sustain level), which holds until Reset starts the release (from the current value down
    /// to the end level). Each ramp eases with its transition and mode. Step gives the value and stage now.
    /// </summary>
    public sealed class ADSR_P
    {
        readonly VL.Lib.Animation.IClock clock;
        ADSRSettings_R settings = ADSRSettings_R.CreateDefault();
        ADSRStage stage = ADSRStage.Idle;
        double stageStart;
        float releaseFrom;
        float value;

        ADSR_P(VL.Lib.Animation.IClock clock) => this.clock = clock;

        public static ADSR_P Create(NodeContext Node_Context, VL.Lib.Animation.IClock Clock) => new ADSR_P(Clock);

        public static ADSR_P CreateDefault() => new ADSR_P(IClock._Operations_.CreateDefault());

        double Now => clock.Time.Seconds;

        public ADSR_P SetParams(ADSRSettings_R Settings)
        {
            settings = Settings ?? ADSRSettings_R.CreateDefault();
            return this;
        }

        public ADSR_P Set()
        {
            stage = ADSRStage.Attack;
            stageStart = Now;
            return this;
        }

        public ADSR_P Reset()
        {
            if (stage != ADSRStage.Idle)
            {
                releaseFrom = value;
                stage = ADSRStage.Release;
                stageStart = Now;
            }
            return this;
        }

        public ADSR_P Step(out float Value, out ADSRStage Stage)
        {
            var now = Now;
            var s = settings;
            for (var advanced = true; advanced;)
            {
                advanced = false;
                var elapsed = (float)(now - stageStart);
                switch (stage)
                {
                    case ADSRStage.Attack:
                        if (elapsed >= s.Attack) { stage = ADSRStage.Decay; stageStart += s.Attack; advanced = true; }
                        else value = Lerp(s.Start_Level, 1f, Ease(elapsed / s.Attack, s.Attack_Transition, s.Attack_Mode));
                        break;
                    case ADSRStage.Decay:
                        if (elapsed >= s.Decay) { stage = ADSRStage.Sustain; advanced = true; }
                        else value = Lerp(1f, s.Sustain, Ease(elapsed / s.Decay, s.Decay_Transition, s.Decay_Mode));
                        break;
                    case ADSRStage.Sustain:
                        value = s.Sustain;
                        break;
                    case ADSRStage.Release:
                        if (elapsed >= s.Release) { stage = ADSRStage.Idle; advanced = true; }
                        else value = Lerp(releaseFrom, s.End_Level, Ease(elapsed / s.Release, s.Release_Transition, s.Release_Mode));
                        break;
                    default:
                        value = s.End_Level;
                        break;
                }
            }
            Value = value;
            Stage = stage;
            return this;
        }

        static float Lerp(float a, float b, float t) => a + (b - a) * t;

        /// <summary>The easing of a tween: the transition's curve eased in, out, in and out, or out and in.</summary>
        static float Ease(float t, TweenerTransition transition, TweenerMode mode)
        {
            t = global::System.Math.Max(0f, global::System.Math.Min(1f, t));
            switch (mode)
            {
                case TweenerMode.Out:
                    return 1f - In(1f - t, transition);
                case TweenerMode.InOut:
                    return t < 0.5f ? In(2f * t, transition) / 2f : 1f - In(2f - 2f * t, transition) / 2f;
                case TweenerMode.OutIn:
                    return t < 0.5f ? (1f - In(1f - 2f * t, transition)) / 2f : 0.5f + In(2f * t - 1f, transition) / 2f;
                default:
                    return In(t, transition);
            }
        }

        static float In(float t, TweenerTransition transition)
        {
            switch (transition)
            {
                case TweenerTransition.Sine: return 1f - (float)global::System.Math.Cos(t * global::System.Math.PI / 2);
                case TweenerTransition.Quad: return t * t;
                case TweenerTransition.Cubic: return t * t * t;
                case TweenerTransition.Quart: return t * t * t * t;
                case TweenerTransition.Quint: return t * t * t * t * t;
                case TweenerTransition.Expo: return t <= 0f ? 0f : (float)global::System.Math.Pow(2, 10 * (t - 1));
                case TweenerTransition.Circular: return 1f - (float)global::System.Math.Sqrt(1 - t * t);
                case TweenerTransition.Elastic: return t <= 0f || t >= 1f ? t : -(float)(global::System.Math.Pow(2, 10 * (t - 1)) * global::System.Math.Sin((t - 1.075) * 2 * global::System.Math.PI / 0.3));
                case TweenerTransition.Back: return t * t * (2.70158f * t - 1.70158f);
                case TweenerTransition.Bounce: return 1f - BounceOut(1f - t);
                default: return t;
            }
        }

        static float BounceOut(float t)
        {
            if (t < 1 / 2.75f) return 7.5625f * t * t;
            if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5 / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}
