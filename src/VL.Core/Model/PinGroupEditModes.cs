using System;

namespace VL.Model
{
    /// <summary>
    /// How the pins of a pin group can be edited in the patch editor.
    /// </summary>
    [Flags]
    public enum PinGroupEditModes
    {
        None = 0,
        SinglePin = 1,
        Binsize = 2,
    }
}
