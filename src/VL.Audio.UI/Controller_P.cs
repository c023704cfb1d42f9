using System;
using VL.Core;

namespace _VL_Audio_UI_.Audio.SettingsUI
{
    /// <summary>
    /// Controller of the settings panel: follows the settings stream (the panel's UI state channel) and gives its
    /// latest settings to the view each frame (the defaults until the first arrives).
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
                subscription = Input?.Subscribe(settings => { lock (gate) latest = settings; });
            }
            lock (gate)
                Output = latest ?? (latest = AudioSettings_R.CreateDefault());
            return this;
        }

        public void Dispose() => subscription?.Dispose();
    }
}
