/*
 * Checks that ConsoleAppHost runs frames without a window until Exit, and then disposes only the
 * last app. Create builds generation 0, and each update logs the generation it gets and returns
 * the next one, so the log records the order of updates and the dispose.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using VL.App.Console;
using VL.Lib.Animation;
using Xunit;

namespace Apps.Tests
{
    public class ConsoleAppHostTests
    {
        sealed class App : IDisposable
        {
            public readonly int Generation;
            public readonly List<string> Log;
            public App(List<string> log, int generation) { Log = log; Generation = generation; }
            public void Dispose() => Log.Add("dispose " + Generation);
        }

        [Fact]
        public void RunsFramesAtTheClocksRateWithoutWindowUntilExit()
        {
            var log = new List<string>();
            var watch = Stopwatch.StartNew();
            // Declared before it is assigned so the update lambda can capture it and call Exit.
            ConsoleAppHost<App> host = null;
            host = new ConsoleAppHost<App>(
                c => new App(log, 0),
                s =>
                {
                    log.Add("update " + s.Generation);
                    // Exit inside update 2 still lets that update return generation 3, which is
                    // the one disposed. The expected log has no dispose for generations 0 to 2.
                    if (s.Generation == 2)
                        host.Exit();
                    return new App(log, s.Generation + 1);
                });
            using (host)
                host.Run();

            Assert.Equal(new[] { "update 0", "update 1", "update 2", "dispose 3" }, log);
            // Three frames, the frame clock's interval apart (two full waits at least).
            Assert.True(watch.Elapsed.TotalSeconds >= 2 * Clocks.FrameClock.DesiredTimeDifference * 0.9);
        }
    }
}
