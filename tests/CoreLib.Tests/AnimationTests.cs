/*
 * Drives the frame-based animation nodes by setting a FrameClock to chosen times before each
 * update, so results follow those times and not wall time. Each node gets its own sub-context of
 * the default node context. The tests cover an LFO's phase, cycles, pause and reset, a timer that
 * turns on after set is held, a counter, and a per-frame difference.
 */
using System;
using _CoreLibBasics_.Animation;
using _CoreLibBasics_.Animation.FrameBased;
using _CoreLibBasics_.Control;
using VL.Core;
using VL.Lib.Animation;
using Xunit;

namespace CoreLib.Tests
{
    public class AnimationTests
    {
        /// <summary>
        /// Each test passes a different id, so every node gets a distinct sub-context.
        /// </summary>
        static NodeContext Context(uint id) => NodeContext.Default.CreateSubContext(id);

        [Fact]
        public void LFO_RampsOncePerPeriodAndCountsCycles()
        {
            var clock = new FrameClock();
            var lfo = LFO_F48sA9CC7kzM1Y1LIpWRrD.Create(Context(10), clock);
            clock.SetFrameTime(TimeSpan.FromSeconds(0));
            lfo = lfo.Update(2f, false).GetValues(out var phase0, out _, out _);
            clock.SetFrameTime(TimeSpan.FromSeconds(1));
            lfo = lfo.Update(2f, false).GetValues(out var phase1, out var newCycle1, out _);
            clock.SetFrameTime(TimeSpan.FromSeconds(2.5));
            // With a period of 2 s, t = 1 gives phase 1/2 = 0.5 and no new cycle. At t = 2.5 the
            // ratio 1.25 has wrapped once, giving phase 0.25, a new cycle and a count of 1.
            lfo = lfo.Update(2f, false).GetValues(out var phase2, out var newCycle2, out var cycles2);
            Assert.Equal(0f, phase0);
            Assert.Equal(0.5f, phase1, 4);
            Assert.False(newCycle1);
            Assert.Equal(0.25f, phase2, 4);
            Assert.True(newCycle2);
            Assert.Equal(1, cycles2);
        }

        [Fact]
        public void LFO_PauseHoldsAndResetRestarts()
        {
            var clock = new FrameClock();
            var lfo = LFO_F48sA9CC7kzM1Y1LIpWRrD.Create(Context(11), clock);
            clock.SetFrameTime(TimeSpan.FromSeconds(0));
            clock.SetFrameTime(TimeSpan.FromSeconds(0.5));
            lfo = lfo.Update(1f, false);
            clock.SetFrameTime(TimeSpan.FromSeconds(0.75));
            // With a period of 1, the first update at t = 0.5 gives phase 0.5. The paused update
            // at 0.75 still reports 0.5, and Reset brings the phase back to 0.
            lfo = lfo.Update(1f, true).GetValues(out var paused, out _, out _);
            lfo = lfo.Reset().GetValues(out var reset, out _, out _);
            Assert.Equal(0.5f, paused, 4);
            Assert.Equal(0f, reset);
        }

        [Fact]
        public void TimerFlop_TurnsOnAfterTheTimeWhileSetIsHeld()
        {
            var clock = new FrameClock();
            var timer = TimerFlop_FdX7N0Rk7AuQXGSKZzxW0H.Create(Context(12), clock);
            clock.SetFrameTime(TimeSpan.FromSeconds(0));
            // The time is 1 s and set is held from t = 0. At 0.5 the output is off with progress
            // 0.5/1. At 1.2 it is on with progress capped at 1. Releasing set at 1.3 turns it off.
            timer = timer.Update(true, false, 1f, out var atStart, out _);
            clock.SetFrameTime(TimeSpan.FromSeconds(0.5));
            timer = timer.Update(true, false, 1f, out var halfWay, out var progress);
            clock.SetFrameTime(TimeSpan.FromSeconds(1.2));
            timer = timer.Update(true, false, 1f, out var after, out var full);
            clock.SetFrameTime(TimeSpan.FromSeconds(1.3));
            timer = timer.Update(false, false, 1f, out var released, out _);
            Assert.False(atStart);
            Assert.False(halfWay);
            Assert.Equal(0.5f, progress, 4);
            Assert.True(after);
            Assert.Equal(1f, full);
            Assert.False(released);
        }

        [Fact]
        public void Counter_CountsUpDownAndResets()
        {
            var counter = _CoreLibBasics_.Animation.FrameBased.Counter_UIay2coHW4dO2NuoNnTZ3G.Create(Context(13));
            // Reset, Up, Up, Down ends one step above the reset value, so with 2 and 10 the
            // expected value is 12.
            counter = counter.Update(2, 10).Reset().Up().Up().Down().GetValue(out var value);
            Assert.Equal(12, value);
        }

        [Fact]
        public void FrameDifference_IsTheChangeSinceThePreviousFrame()
        {
            var difference = FrameDifference_UGiMzXJ8Pe3NmV2nXH2LpH<int>.Create<IntWitness>(Context(14));
            // The first update has no previous frame and yields the value itself, 3. The second
            // yields 10 - 3 = 7.
            difference = difference.Update<IntWitness>(3, out var first);
            difference = difference.Update<IntWitness>(10, out var second);
            Assert.Equal(3, first);
            Assert.Equal(7, second);
        }
    }
}
