namespace VL.Audio
{
    /// <summary>The process-wide audio engine that all audio nodes share.</summary>
    public class GlobalEngine
    {
        public static readonly GlobalEngine Instance = new GlobalEngine();

        private GlobalEngine()
        {
            Engine = new AudioEngine();
        }

        public AudioEngine Engine { get; }

        /// <summary>Whether the editor's tooltips of audio signals show their scopes (not only their levels).</summary>
        public bool ShowScopeInTooltip { get; set; } = true;
    }
}
