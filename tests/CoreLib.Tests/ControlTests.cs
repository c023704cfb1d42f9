/*
 * Tests for the control nodes: Changed, FlipFlop, Toggle, MonoFlop, sample and hold, TogEdge and
 * Metronome. Each node is made through its Create factory with a sub-context of the default node
 * context. Tests drive it by calls that return the instance to use for the next step. Outputs come
 * back through out parameters at each step, and the tests check them at the end.
 */
using _CoreLibBasics_.Control;
using VL.Core;
using Xunit;

namespace CoreLib.Tests
{
    public class ControlTests
    {
        /// <summary>
        /// Each test passes its own id, so every node gets a distinct sub-context.
        /// </summary>
        static NodeContext Context(uint id) => NodeContext.Default.CreateSubContext(id);

        [Fact]
        public void Changed_ReportsChangeAgainstThePreviousUpdate()
        {
            // The false create flag makes the first update a baseline and not a change.
            var changed = Changed_A8JGbead2bxNdnPybiEqVS<int>.Create<IntWitness>(Context(1), false);
            // The first update with 0 is expected to report no change and "unchanged"; from here
            // on each update is compared with the one before.
            changed = changed.Update(0, out var first, out var firstUnchanged);
            changed = changed.Update(5, out var second, out _);
            changed = changed.Update(5, out var third, out var thirdUnchanged);
            Assert.False(first);
            Assert.True(firstUnchanged);
            Assert.True(second);
            Assert.False(third);
            Assert.True(thirdUnchanged);
        }

        [Fact]
        public void Changed_OnCreate_ReportsTheFirstUpdateAsChange()
        {
            // With the create flag true, even the very first update is expected to count as a
            // change. The test above uses false.
            var changed = Changed_A8JGbead2bxNdnPybiEqVS<string>.Create<IntWitness>(Context(2), true);
            changed.Update("", out var first, out _);
            Assert.True(first);
        }

        [Fact]
        public void Changed_InImmutableContext_LeavesTheOldInstanceAsItWas()
        {
            // In an immutable context, Update returns a new instance and leaves the one it was
            // called on as it was. The test then updates both with 7 to show that each kept its
            // own state.
            var old = Changed_A8JGbead2bxNdnPybiEqVS<int>.Create<IntWitness>(Context(3).WithIsImmutable(true), false);
            var updated = old.Update(7, out _, out _);
            Assert.NotSame(old, updated);
            old.Update(7, out var changedAgainstOld, out _);
            updated.Update(7, out var changedAgainstNew, out _);
            Assert.False(changedAgainstOld); // the old instance is still on its first update
            Assert.False(changedAgainstNew);
        }

        [Fact]
        public void FlipFlop_SetAndReset()
        {
            // The flip-flop starts off. Set turns it on and Reset turns it off, and each returns
            // the instance that GetState then reads.
            var flipFlop = FlipFlop_CJjTkCTbntqL2s5d9CL0vC.Create(Context(4));
            flipFlop.GetState(out var initial);
            flipFlop = flipFlop.Set().GetState(out var afterSet);
            flipFlop = flipFlop.Reset().GetState(out var afterReset);
            Assert.False(initial);
            Assert.True(afterSet);
            Assert.False(afterReset);
        }

        [Fact]
        public void Toggle_FlipsAndResets()
        {
            var toggle = Toggle_NRtjXBFlZv8LkW1dAEOgnz.Create(Context(7));
            toggle = toggle.Flip().GetValue(out var once);
            toggle = toggle.Flip().GetValue(out var twice);
            // A third flip would give true, but the Reset that follows in the same chain brings it
            // back to false.
            toggle = toggle.Flip().Reset().GetValue(out var reset);
            Assert.True(once);
            Assert.False(twice);
            Assert.False(reset);
        }

        [Fact]
        public void MonoFlop_StaysOnForTheTimeAfterASet()
        {
            // A FrameClock lets the test set the time of each frame by hand.
            var clock = new VL.Lib.Animation.FrameClock();
            var monoFlop = MonoFlop_GeOV3KtNF5BPYMkYFPPAst.Create(Context(8), clock);
            // One frame sets the clock to the given seconds, then updates with the set flag and a
            // time of 1 second, and returns the output.
            bool Frame(double seconds, bool set)
            {
                clock.SetFrameTime(System.TimeSpan.FromSeconds(seconds));
                monoFlop = monoFlop.Update(set, 1f, false, false, out var value, out _);
                return value;
            }
            Assert.True(Frame(0, true));
            Assert.True(Frame(0.5, false));
            Assert.True(Frame(1.1, false)); // the time is reached here, the output turns off a frame later
            // At 1.2 s the 1 second time has passed, so the output is off.
            Assert.False(Frame(1.2, false));
        }

        [Fact]
        public void SampleAndHold_TakesTheValueOnlyWhenSampling()
        {
            var hold = SPH_RESwCzqU3iTMc4Ig82Av03<string>.Create(Context(5), "");
            // Only the update with the sample flag true takes its value, so "b" is ignored and "a"
            // stays held.
            hold = hold.SetValue("a", true).SetValue("b", false).GetValue(out var held);
            Assert.Equal("a", held);
        }

        [Fact]
        public void TogEdge_ReportsUpAndDownEdges()
        {
            // Up is expected only on a false-to-true step and down only on a true-to-false step. A
            // repeated true gives no up.
            var edge = TogEdge_GJoUlOOEtqiM4g67HVecyr.Create(Context(6));
            edge = edge.Update(true, out var up1, out var down1);
            edge = edge.Update(true, out var up2, out _);
            edge = edge.Update(false, out _, out var down3);
            Assert.True(up1);
            Assert.False(down1);
            Assert.False(up2);
            Assert.True(down3);
        }

        [Fact]
        public void Metronome_FirstTapKeepsANumberAsPeriod()
        {
            // A single tap with a period of 1 is only checked for giving numbers, not NaN, and for
            // reporting that it records.
            var metronome = Metronome_HTX1jRPLocoMLbSqZXzVK8.Create(Context(9));
            metronome.Update(true, 1f, out _, out var position, out var period, out var recording);
            Assert.True(recording);
            Assert.False(float.IsNaN(period));
            Assert.False(float.IsNaN(position));
        }
    }
}
