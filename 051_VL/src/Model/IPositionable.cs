/*
 * Capability contracts for elements whose position or size can be read and replaced, each setter
 * returning an element.
 */
using ImmutableObjectGraph;

namespace VL.Model
{
    public interface IPositionable<out TElement>
    {
        Point2 Position { get; }
        TElement WithPosition(Point2 value);
    }

    public interface ISizeable<out TElement>
    {
        Size2 Size { get; }
        TElement WithSize(Size2 value);
    }
}
