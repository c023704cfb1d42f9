using System.Linq;
using VL.Lib.Collections;

namespace _VL_Audio_UI_.Audio.SettingsUI.AudioSettings
{
    /// <summary>Operations of the audio settings record (AudioSettings_R) that its patch calls and the tree lacks.</summary>
    public static class _Operations_
    {
        /// <summary>
        /// The choices for a channel range of a device with that many channels: the counts 1 .. N, or the offsets
        /// 0 .. N-1 (as text, for the combo boxes).
        /// </summary>
        public static void ToSpread(int Available_Channels, bool Counts, out Spread<string> Output)
        {
            var first = Counts ? 1 : 0;
            Output = Spread.Create(Enumerable.Range(first, System.Math.Max(Available_Channels, 0)).Select(i => i.ToString()).ToArray());
        }
    }
}
