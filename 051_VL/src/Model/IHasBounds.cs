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

        public Point2 Position { get; }

        public Size2 Size { get; }
    }

    /// <summary>
    /// The default bodies of IHasBounds's members (net48 has no default interface members: implementers that
    /// had no own member forward to these).
    /// </summary>
    public static class IHasBoundsDefaults
    {
        public static Point2 Position(IHasBounds self) => self.Bounds.Position;
        public static Size2 Size(IHasBounds self) => self.Bounds.Size;
    }
}
