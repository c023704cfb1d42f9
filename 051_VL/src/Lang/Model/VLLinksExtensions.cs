/*
 * Picks the shallower of a link's two containing bodies by Depth, returning the source's body when
 * both depths are equal.
 */
using VL.Core;

namespace VL.Lang.Model
{
    public static class VLLinksExtensions
    {
        public static VLBody GetOuterPatch(this VLLink link)
        {
            var pdepth = link.Source.GetContainingBody();
            var ndepth = link.Sink.GetContainingBody();

            if (ndepth.Depth >= pdepth.Depth)
                return pdepth;
            else
                return ndepth;
        }
    }
}
