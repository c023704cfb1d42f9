using System;
using System.Collections.Generic;
using System.Globalization;
using VL.Lib.Collections;

namespace VL.Audio
{
    /// <summary>
    /// The number of frequency bins of a spectrum (a power of two; the block analysed holds twice
    /// as many samples). The tag is the number.
    /// </summary>
    [Serializable]
    public sealed class FFTBinCountEnum : DynamicEnumBase<FFTBinCountEnum, FFTBinCountEnumDefinition>
    {
        public FFTBinCountEnum(string value) : base(value)
        {
        }

        public override object Tag => int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var count) ? count : 0;

        public static FFTBinCountEnum CreateDefault() => CreateDefaultBase("1024");
    }

    public sealed class FFTBinCountEnumDefinition : DynamicEnumDefinitionBase<FFTBinCountEnumDefinition>
    {
        protected override bool AutoSortAlphabetically => false;

        protected override IEnumerable<string> GetEntries()
        {
            for (var count = 64; count <= 4096; count *= 2)
                yield return count.ToString(CultureInfo.InvariantCulture);
        }
    }
}
