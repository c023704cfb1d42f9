// Stand-in for the sound card output (WASAPI/ASIO through the sound driver): no sound leaves the
// machine; a background thread pulls the engine one buffer at a time at the engine's sample rate.
using System.Diagnostics;
using System.Threading;

namespace VL.Audio
{
    public sealed class NullAudioDevice
    {
        /// <summary>The name it offers as the one output driver; it plays a stereo output.</summary>
        public const string Name = nameof(NullAudioDevice);
        public const int OutputChannels = 2;

        private readonly AudioEngine engine;
        private Thread thread;
        private volatile bool running;

        public NullAudioDevice(AudioEngine engine)
        {
            this.engine = engine;
        }

        public bool IsRunning => running;

        /// <summary>Opens the driver's control panel (no driver here: nothing to open).</summary>
        public void ShowControlPanel()
        {
        }

        public void Start()
        {
            if (running)
                return;
            running = true;
            thread = new Thread(Run) { IsBackground = true, Name = "Audio device" };
            thread.Start();
        }

        public void Stop()
        {
            running = false;
            thread?.Join();
            thread = null;
        }

        private void Run()
        {
            var clock = Stopwatch.StartNew();
            long framesDone = 0;
            while (running)
            {
                var framesDue = (long)(clock.Elapsed.TotalSeconds * engine.SampleRate);
                if (framesDue - framesDone >= engine.BufferSize)
                {
                    engine.Pull(engine.BufferSize);
                    framesDone += engine.BufferSize;
                }
                else
                {
                    Thread.Sleep(1);
                }
            }
        }
    }
}
