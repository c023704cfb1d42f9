using System;
using System.Diagnostics;
using System.Threading;
using VL.Core;

namespace VL.App.Console
{
    /// <summary>
    /// Runs an exported console application of type T (no window) on a plain frame loop: after
    /// Start (see MainLoopAppHost), one Frame each DesiredTimeDifference of the frame clock, until
    /// Exit is called or Ctrl+C is pressed; disposing the host disposes the app.
    /// </summary>
    public class ConsoleAppHost<T> : MainLoopAppHost
    {
        public ConsoleAppHost(Func<NodeContext, T> create, Func<T, T> update)
            : base(c => create(c), s => update((T)s), create?.Method.Module.Assembly, typeof(T).Name)
        {
        }

        /// <summary>
        /// Runs the app until Exit is called or Ctrl+C is pressed.
        /// </summary>
        public void Run()
        {
            ConsoleCancelEventHandler cancel = (s, e) => { e.Cancel = true; Exit(); };
            System.Console.CancelKeyPress += cancel;
            try
            {
                using (MakeCurrent())
                {
                    Start();
                    var frameWatch = new Stopwatch();
                    while (!ExitRequested)
                    {
                        frameWatch.Restart();
                        Frame();
                        var rest = Interval - (int)frameWatch.ElapsedMilliseconds;
                        if (rest > 0)
                            Thread.Sleep(rest);
                    }
                }
            }
            finally
            {
                System.Console.CancelKeyPress -= cancel;
            }
        }
    }
}
