/*
 * Kinds of data hub; members within one group share their high bits (0x18 pins, 0x14 pads, 0x12
 * control points) and differ in their low bits.
 */
using System.Windows.Forms;
using VL.Core;

namespace VL.Model
{
    public enum DataHubKind : ulong
    {
        InputPin = 0x180001,
        OutputPin = 0x180002,
        StatePin = 0x180004,
        ApplyPin = 0x180009,
        StateInputPin = 0x180005,
        StateOutputPin = 0x180006,

        PadWithoutValueBox = 0x140001,
        PadWithValueBox = 0x140002,

        AccumulatorControlPoint = 0x120001,
        SplicerControlPoint = 0x120002,
        SimpleControlPoint = 0x120004,
    }
}
