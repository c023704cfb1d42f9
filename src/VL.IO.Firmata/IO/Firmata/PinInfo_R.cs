using System;
using VL.Core;

namespace _VL_IO_Firmata_.IO.Firmata
{
    /// <summary>
    /// One pin of the board as a value: its index, its value (0/1 for digital pins, the 14-bit
    /// reading or output for analog, PWM and servo pins), whether it reports and its Firmata mode.
    /// </summary>
    [Serializable]
    [VL.Core.CompilerServices.NameAttribute("PinInfo")]
    public sealed class PinInfo_R : IEquatable<PinInfo_R>
    {
        public readonly byte Pin_Index;
        public readonly int Value;
        public readonly bool Report;
        public readonly byte Mode;

        PinInfo_R(byte pinIndex, int value, bool report, byte mode)
        {
            Pin_Index = pinIndex;
            Value = value;
            Report = report;
            Mode = mode;
        }

        /// <summary>The pin with value 0, not reporting, in mode 0 (digital input).</summary>
        public static PinInfo_R Create(NodeContext Node_Context, byte Pin_Index) => new PinInfo_R(Pin_Index, 0, false, 0);

        public void Split(out byte Pin_Index, out int Value, out bool Report, out byte Mode)
        {
            Pin_Index = this.Pin_Index;
            Value = this.Value;
            Report = this.Report;
            Mode = this.Mode;
        }

        public PinInfo_R With(int Value, byte Mode, bool Report) => new PinInfo_R(Pin_Index, Value, Report, Mode);

        public PinInfo_R SetValue(int Value) => new PinInfo_R(Pin_Index, Value, Report, Mode);

        /// <summary>Index, report, value and mode, tab separated (the columns of the debug report).</summary>
        public void GetString(out string Output) => Output = $"{Pin_Index}\t{Report}\t{Value}\t{Mode}";

        public bool Equals(PinInfo_R other) => other != null && other.Pin_Index == Pin_Index && other.Value == Value && other.Report == Report && other.Mode == Mode;

        public override bool Equals(object obj) => Equals(obj as PinInfo_R);

        public override int GetHashCode() => ((Pin_Index * 31 + Value) * 31 + Mode) * 2 + (Report ? 1 : 0);

        public override string ToString() => $"Pin {Pin_Index}: Mode {Mode}, Value {Value}, Report {Report}";
    }
}
