using System.Drawing;

namespace VL.Model
{
    /// <summary>
    /// The default members derive Position and Size from Bounds, so implementers need to supply
    /// only Bounds.
    /// </summary>
    public interface IHasBounds
    {
        Rectangle2 Bounds { get; }

        public Point2 Position => Bounds.Position;

        public Size2 Size => Bounds.Size;
    }
}
