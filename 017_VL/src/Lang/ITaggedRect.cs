/*
 * Pairs a settable rectangular area with an arbitrary, settable tag object.
 */
using Stride.Core.Mathematics;

namespace VL.Lang
{
    public interface ITaggedRect
    {
        object Tag { get; set; }

        RectangleF Area { get; set; }
    }
}
