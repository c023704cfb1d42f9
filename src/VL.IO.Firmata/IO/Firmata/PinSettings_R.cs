using System;
using VL.Core;

namespace _VL_IO_Firmata_.IO.Firmata
{
    /// <summary>
    /// How a pin is to be used: its Firmata mode and whether the board reports its value.
    /// </summary>
    [Serializable]
    [VL.Core.CompilerServices.NameAttribute("PinSettings")]
    public sealed class PinSettings_R
    {
        public readonly int Pin_Index;
        public readonly byte Mode;
        public readonly bool Report;

        PinSettings_R(int pinIndex, byte mode, bool report)
        {
            Pin_Index = pinIndex;
            Mode = mode;
            Report = report;
        }

        public static PinSettings_R Create(NodeContext Node_Context, int Pin_Index, byte Mode, bool Report) => new PinSettings_R(Pin_Index, Mode, Report);

        public void Split(out int Pin_Index, out byte Mode, out bool Report)
        {
            Pin_Index = this.Pin_Index;
            Mode = this.Mode;
            Report = this.Report;
        }
    }
}
