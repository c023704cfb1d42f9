// Stands for 061's Damper_Qhw7aQNplhrMCum2sxpG8z, not joined: it runs on Oscillator_Generic_VbrPYB0MTDDMEKdVfbV0hS and OscillatorFunction_C, which stand on VL.Lib.Animation's function-sampler interfaces and an OnOpen node not in the tree.
using System;
using VL.Core;
using VL.Lib.Animation;
using _VL_Animation_.Animation.Functions;

namespace _VL_Animation_.Animation
{
    /// <summary>
    /// Damper: moves its position towards the goal over the filter time (a critically damped motion over the clock's
    /// time); Cyclic takes the shorter way round the unit cycle, Jump sets the position to the goal. Gives the
    /// position, velocity and acceleration, the current motion and whether it is still moving.
    /// </summary>
    public sealed class Damper_P
    {
        readonly IClock clock;
        bool started;
        double lastTime;
        float position, velocity;

        Damper_P(IClock clock) => this.clock = clock;

        public static Damper_P Create(NodeContext Node_Context, IClock Clock) => new Damper_P(Clock);

        public static Damper_P CreateDefault() => new Damper_P(_CoreLibBasics_.Animation.IClock._Operations_.CreateDefault());

        sealed class Motion : IOscillatorFunction_I<float>
        {
            public Motion(float position, float velocity, float goal, float filterTime)
            {
                Position = position;
                Velocity = velocity;
                Goal = goal;
                FilterTime = filterTime;
            }

            public float Position { get; }
            public float Velocity { get; }
            public float Goal { get; }
            public float FilterTime { get; }
        }

        public Damper_P Update(float Goto_Position, float Filter_Time, bool Cyclic, bool Jump, bool Force_New_Function, out float Position,
            out float Velocity, out float Acceleration, out IOscillatorFunction_I<float> Function, out bool Is_Running)
        {
            var now = clock.Time.Seconds;
            var dt = started ? (float)(now - lastTime) : 0f;
            lastTime = now;
            var goal = Goto_Position;
            if (Cyclic)
                goal = position + (float)(Goto_Position - position - global::System.Math.Round(Goto_Position - position));
            var acceleration = 0f;
            if (Jump || !started || Filter_Time <= 0f)
            {
                position = goal;
                velocity = 0f;
                started = true;
            }
            else if (dt > 0f)
            {
                // Critically damped spring reaching the goal in about the filter time.
                var omega = 4f / Filter_Time;
                var x = position - goal;
                var exp = (float)global::System.Math.Exp(-omega * dt);
                var temp = (velocity + omega * x) * dt;
                var newVelocity = (velocity - omega * temp) * exp;
                acceleration = (newVelocity - velocity) / dt;
                position = goal + (x + temp) * exp;
                velocity = newVelocity;
            }
            Position = position;
            Velocity = velocity;
            Acceleration = acceleration;
            Function = new Motion(position, velocity, goal, Filter_Time);
            Is_Running = global::System.Math.Abs(position - goal) > 1e-4f || global::System.Math.Abs(velocity) > 1e-4f;
            return this;
        }
    }
}
