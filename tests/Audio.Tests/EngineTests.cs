/*
 * Drives an AudioEngine by hand: each Pull passes its frame count to the registered sinks and
 * advances the engine's timer in seconds and beats. A second test checks the linear rectangle
 * mapping helper.
 */
using System.Collections.Generic;
using Stride.Core.Mathematics;
using VL.Audio;
using Xunit;

namespace Audio.Tests
{
    /// <summary>The audio engine of VL.Audio: pulling the signal graph and its clock.</summary>
    public class EngineTests
    {
        [Fact]
        public void EachPullFeedsTheSinksAndAdvancesTheTimer()
        {
            using (var engine = new AudioEngine(sampleRate: 48000, bufferSize: 480))
            {
                var pulled = new List<int>();
                // Disposing what AddSink returns detaches the sink, so the test expects the third
                // Pull to go unrecorded while the timer still counts it.
                using (engine.AddSink(frames => pulled.Add(frames)))
                {
                    engine.Pull(480);
                    engine.Pull(480);
                }
                engine.Pull(480);

                Assert.Equal(new[] { 480, 480 }, pulled);
                // Three pulls of 480 frames at 48000 Hz give 1440 / 48000 = 0.03 s. The assertion
                // compares to 9 decimal places.
                Assert.Equal(0.03, engine.Timer.Time, 9);
                // 120 beats per minute: two beats a second
                Assert.Equal(0.06, engine.Timer.Beat, 9);
            }
        }

        [Fact]
        public void MapRectangleMapsEachCornerLinearly()
        {
            // The source range (0,0)..(4,4) maps onto (-1,0)..(1,8), so x = x/2 - 1 and y = 2y.
            // The rectangle x 1..2, y 1..3 therefore becomes x -0.5..0 and y 2..6.
            _VL_Audio_.Audio.Utils._Operations_.Map_Rectangle(new RectangleF(1, 1, 1, 2), new Vector2(0, 0), new Vector2(4, 4), new Vector2(-1, 0), new Vector2(1, 8), out var mapped);

            Assert.Equal(new RectangleF(-0.5f, 2, 0.5f, 4), mapped);
        }
    }
}
