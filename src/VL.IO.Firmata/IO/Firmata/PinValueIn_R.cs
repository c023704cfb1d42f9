using System;
using VL.Core;

namespace _VL_IO_Firmata_.IO.Firmata
{
    /// <summary>
    /// A value to set on a pin: index, value, a mode (0 keeps the mode of the pin settings) and
    /// whether it changed (only changed values are taken).
    /// </summary>
    [Serializable]
    [VL.Core.CompilerServices.NameAttribute("PinValueIn")]
    public sealed class PinValueIn_R
    {
        public readonly byte Pin_Index;
        public readonly int Value;
        public readonly byte Mode;
        public readonly bool Value_Changed;

        PinValueIn_R(byte pinIndex, int value, byte mode, bool valueChanged)
        {
            Pin_Index = pinIndex;
            Value = value;
            Mode = mode;
            Value_Changed = valueChanged;
        }

        public static PinValueIn_R Create(NodeContext Node_Context, byte Pin_Index, int Value, byte Mode, bool Value_Changed) => new PinValueIn_R(Pin_Index, Value, Mode, Value_Changed);

        public void Split(out byte Pin_Index, out int Value, out byte Mode, out bool Value_Changed)
        {
            Pin_Index = this.Pin_Index;
            Value = this.Value;
            Mode = this.Mode;
            Value_Changed = this.Value_Changed;
        }
    }
}
