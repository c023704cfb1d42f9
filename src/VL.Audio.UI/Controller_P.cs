using System;
using VL.Audio;
using VL.Core;
using VL.Lib.Collections;

namespace _VL_Audio_UI_.Audio.SettingsUI
{
    /// <summary>
    /// Controller of the settings panel: follows the settings stream (the panel's UI state channel) and gives its
    /// latest settings to the view each frame (the defaults until the first arrives), with what the engine's output
    /// offers to choose from: its device as the one driver, at the sample rate and buffer size it runs at, its channels.
    /// </summary>
    public sealed class Controller_P : IDisposable
    {
        readonly object gate = new object();
        IObservable<AudioSettings_R> source;
        IDisposable subscription;
        AudioSettings_R latest;

        public static Controller_P Create(NodeContext Node_Context) => new Controller_P();

        public static Controller_P CreateDefault() => new Controller_P();

        public Controller_P Update(IObservable<AudioSettings_R> Input, out AudioSettings_R Output)
        {
            if (!ReferenceEquals(Input, source))
            {
                subscription?.Dispose();
                source = Input;
                subscription = Input?.Subscribe(settings => { var offered = Offered(settings); lock (gate) latest = offered; });
            }
            lock (gate)
                Output = latest ?? (latest = Offered(AudioSettings_R.CreateDefault()));
            return this;
        }

        static AudioSettings_R Offered(AudioSettings_R settings)
        {
            var engine = GlobalEngine.Instance.Engine;
            AudioSettings._Operations_.ToSpread(NullAudioDevice.OutputChannels, true, out var outputs);
            AudioSettings._Operations_.ToSpread(NullAudioDevice.OutputChannels, false, out var outputOffsets);
            return new AudioSettings_R(settings)
            {
                Driver_List = Spread.Create(NullAudioDevice.Name),
                SampleRate = engine.SampleRate,
                SampleRate_List = Spread.Create(engine.SampleRate.ToString()),
                BufferSize = engine.BufferSize,
                Available_Outputs = outputs,
                Available_Output_Offsets = outputOffsets
            };
        }

        public void Dispose() => subscription?.Dispose();
    }
}
