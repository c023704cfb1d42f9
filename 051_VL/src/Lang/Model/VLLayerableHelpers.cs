/*
 * Tests whether a layerable element belongs to a layer by comparing both the name part and the
 * version part of its layer reference.
 */
using System;

namespace VL.Lang.Model
{
    public static class VLLayerableHelpers
    {
        public static bool IsOnLayer(this IVLLayerable layerable, VLLayer layer)
        {
            var p = layerable.LayerProperty.Value;
            return p != null && layer != null && p.Name.NamePart == layer.Name && p.Name.VersionPart == layer.Version.Value;
        }

        /// <summary>
        /// Elements that are not layerable yield false.
        /// </summary>
        public static bool IsLayerableAndOnLayer(this IVLCodeElement codeElement, VLLayer layer)
        {
            return codeElement is IVLLayerable layerable && layerable.IsOnLayer(layer);
        }
    }
}
