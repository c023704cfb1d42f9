/*
 * Extension methods testing whether a VLObjectFlavour value has the export flag or the
 * type-tracking flag; HasFlag is true only when every bit of that flag is set.
 */
#nullable enable

namespace VL.Lang.Platforms.Roslyn
{
    static class VLObjectFlavourHelpers
    {
        public static bool IsExport(this VLObjectFlavour vLObjectFlavour)
        {
            return vLObjectFlavour.HasFlag(VLObjectFlavour.ExportFlag);
        }

        public static bool HasTypeTracking(this VLObjectFlavour vLObjectFlavour)
        {
            return vLObjectFlavour.HasFlag(VLObjectFlavour.TypeTrackingFlag);
        }
    }
}
