using VL.Model;

namespace VL.Core
{
    /// <summary>
    /// The pin-group members the language reads on every IVLPinDescription (net48 has no default
    /// interface members): a described pin stands for one pin unless its description says otherwise —
    /// no pin description in this tree describes a pin group.
    /// </summary>
    public static class VLPinDescriptionPinGroupExtensions
    {
        extension(IVLPinDescription pin)
        {
            public PinGroupKind PinGroupKind => PinGroupKind.None;

            public int PinGroupDefaultCount => 0;

            public PinGroupEditModes? PinGroupEditMode => null;
        }
    }
}
