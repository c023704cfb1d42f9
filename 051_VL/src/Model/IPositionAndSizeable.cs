/*
 * Bounded elements whose position and size updates each return an Element result.
 */
namespace VL.Model
{
    public interface IPositionAndSizeable : IHasBounds
    {
        Element WithPosition(Point2 value);

        Element WithSize(Size2 value);
    }
}
