/*
 * Tests WindowsFormsAppHost in two ways. The first test checks the order of initializer, create,
 * updates, posted tasks, frame-finished events and dispose, and that the frame clock's time rises
 * between frames. The second checks that an app without a window ends when the host's window
 * closes. RecordingInitializer is registered by the assembly attribute and writes into a static
 * log, which the first test clears and then fills.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VL.App.WindowsForms;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Lib.Animation;
using Xunit;

[assembly: AssemblyInitializer(typeof(Apps.Tests.RecordingInitializer))]
// Each test runs a WinForms main loop; one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Apps.Tests
{
    public sealed class RecordingInitializer : AssemblyInitializer<RecordingInitializer>
    {
        public static readonly List<string> Log = new List<string>();

        protected override void RegisterServices(IVLFactory factory) => Log.Add("initializer");
    }

    public class WindowsFormsAppHostTests
    {
        sealed class App : IDisposable
        {
            public readonly int Generation;
            public readonly List<string> Log;
            public App(List<string> log, int generation) { Log = log; Generation = generation; }
            public void Dispose() => Log.Add("dispose " + Generation);
        }

        [Fact]
        public void RunsTheAppFrameByFrameUntilExitThenDisposesIt()
        {
            var log = RecordingInitializer.Log;
            // 'initializer' is still expected first after this Clear, so the initializer must run
            // when this host starts, not at an earlier point.
            log.Clear();
            var times = new List<double>();
            WindowsFormsAppHost<App> host = null;
            EventHandler frameFinished = (s, e) => log.Add("frame finished");
            // The frame clock is static, so the handler is removed in finally to keep it from
            // logging into later tests.
            Clocks.FrameClock.FrameFinished += frameFinished;
            try
            {
                host = new WindowsFormsAppHost<App>(
                    c => { log.Add("create"); Assert.Same(host, c.AppHost); Assert.Same(NodeContext.Current, c); return new App(log, 0); },
                    s =>
                    {
                        log.Add("update " + s.Generation);
                        times.Add(Clocks.FrameClock.Time.Seconds);
                        // A task posted to the host runs at the start of the next frame.
                        AppHost.Current.SynchronizationContext.Post(_ => log.Add("task " + s.Generation), null);
                        // The task posted in update 2 never runs: the expected log goes from that
                        // frame's 'frame finished' straight to 'dispose 3'.
                        if (s.Generation == 2)
                            host.Exit();
                        return new App(log, s.Generation + 1);
                    });
                using (host)
                    host.Run();
            }
            finally
            {
                Clocks.FrameClock.FrameFinished -= frameFinished;
            }

            Assert.Equal(new[]
            {
                "initializer", "create",
                "update 0", "frame finished",
                "task 0", "update 1", "frame finished",
                "task 1", "update 2", "frame finished",
                "dispose 3"
            }, log);
            Assert.True(times[0] < times[1] && times[1] < times[2]);
        }

        [Fact]
        public void AnAppWithoutWindowGetsTheHostsWindowAndEndsWhenItCloses()
        {
            var frames = 0;
            using (var host = new WindowsFormsAppHost(c => new object(), s =>
            {
                // Closing the first open form on the third frame ends Run with no further updates,
                // so frames stays at 3.
                if (++frames == 3)
                    Application.OpenForms[0].Close();
                return s;
            }))
            {
                host.Run();
            }
            Assert.Equal(3, frames);
        }
    }
}
