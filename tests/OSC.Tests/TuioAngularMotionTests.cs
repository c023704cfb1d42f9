/*
 * Checks that the TUIO object node derives angle velocity and acceleration from the frame clock's
 * time between updates.
 */
using System;
using _VL_IO_TUIO_;
using _VL_IO_TUIO_.IO.TUIO;
using Stride.Core.Mathematics;
using VL.Core;
using VL.Lib.Animation;
using Xunit;

namespace OSC.Tests
{
    public class TuioAngularMotionTests
    {
        [Fact]
        public void ObjectNodeGivesTheAngleVelocityOverFrameTime()
        {
            var appHost = AppHost.Global;
            appHost.Initialize(TuioAssemblyInitializer.Default);
            var context = NodeContext.Create(appHost, "TUIO.Tests");
            var node = TUIOObject_O5YH8B1wvN3OonJwTW7NfD.Create(context.CreateSubContext("TUIO.Tests", "Object"));
            try
            {
                // Frame times are 100, 100.5 and 101 s. The angle going from 0.25 to 0.75 in 0.5 s
                // gives velocity 1. Holding still afterwards gives velocity 0 and acceleration (0
                // - 1) / 0.5 = -2.
                Clocks.FrameClock.SetFrameTime(TimeSpan.FromSeconds(100));
                node = node.Update(1, 2, Vector2.Zero, 0.25f, -Vector2.One, Vector2.One, out _);
                Clocks.FrameClock.SetFrameTime(TimeSpan.FromSeconds(100.5));
                node = node.Update(1, 2, Vector2.Zero, 0.75f, -Vector2.One, Vector2.One, out var moved);
                Clocks.FrameClock.SetFrameTime(TimeSpan.FromSeconds(101));
                node = node.Update(1, 2, Vector2.Zero, 0.75f, -Vector2.One, Vector2.One, out var stopped);

                Assert.Equal(0.75f, moved.Angle);
                Assert.Equal(1f, moved.Angle_Velocity, 4);
                Assert.Equal(0f, stopped.Angle_Velocity, 4);
                Assert.Equal(-2f, stopped.Angle_Acceleration, 4);
            }
            finally
            {
                node.Dispose();
            }
        }
    }
}
