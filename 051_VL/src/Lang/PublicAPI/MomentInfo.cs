/*
 * Describes a patch as a moment: its name (empty when null), a tint taken from the patch style,
 * and the patch symbol itself.
 */
using VL.Lang.Symbols;
using VL.UI.Core;

namespace VL.Lang.PublicAPI
{
    class MomentInfo : IMomentInfo
    {
        public MomentInfo(IPatchSymbol p)
        {
            Moment = p.Name ?? string.Empty;
            Tint = p.StyleFromPatch();
            PatchSymbol = p;
        }

        public string Moment { get; }

        public string Tint { get; }

        public IPatchSymbol PatchSymbol { get; }
    }
}
