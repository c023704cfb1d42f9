using System;
using System.Collections.Generic;

namespace VL.Audio
{
    /// <summary>
    /// Runs the signal graph: the output device pulls it buffer by buffer at the sample rate, and
    /// each pull feeds every registered sink and advances the timer.
    /// </summary>
    public class AudioEngine : IDisposable
    {
        private readonly object gate = new object();
        private readonly List<Action<int>> sinks = new List<Action<int>>();
        private readonly NullAudioDevice device;

        public AudioEngine(int sampleRate = 44100, int bufferSize = 512)
        {
            SampleRate = sampleRate;
            BufferSize = bufferSize;
            Timer = new AudioEngineTimer(sampleRate);
            device = new NullAudioDevice(this);
        }

        public int SampleRate { get; }

        public int BufferSize { get; }

        public AudioEngineTimer Timer { get; }

        /// <summary>The ASIO device in use, or null when the output runs on another driver.</summary>
        public NullAudioDevice AsioDevice => null;

        public bool Play
        {
            get => device.IsRunning;
            set { if (value) device.Start(); else device.Stop(); }
        }

        /// <summary>Registers a sink that is pulled with the frame count of each engine buffer.</summary>
        public IDisposable AddSink(Action<int> pull)
        {
            lock (gate)
                sinks.Add(pull);
            return new Unsubscribe(() => { lock (gate) sinks.Remove(pull); });
        }

        /// <summary>Processes one buffer of the given frame count: pulls all sinks and advances the timer.</summary>
        public void Pull(int frames)
        {
            Action<int>[] current;
            lock (gate)
                current = sinks.ToArray();
            foreach (var sink in current)
                sink(frames);
            Timer.Progress(frames);
        }

        public void Dispose()
        {
            device.Stop();
        }

        private sealed class Unsubscribe : IDisposable
        {
            private Action action;
            public Unsubscribe(Action action) { this.action = action; }
            public void Dispose() { action?.Invoke(); action = null; }
        }
    }
}
