/*
 * Offers a shared placeholder `ITaggedRect` and extension accessors that read the coordinates and
 * extents of a tagged rectangle's `Area`.
 */
using SharpDX;
using System.Drawing;
using System.Windows.Forms;

using VL.Model;
using VL.Lang.Patching;

namespace VL.Lang
{
    public static class TaggedRectEx
    {
        /// <summary>
        /// A single shared instance whose `Area` and `Tag` are settable, so a change made through
        /// `Empty` is seen by every user of `Empty`.
        /// </summary>
        public static readonly ITaggedRect Empty = new EmptyTaggedRect();

        class EmptyTaggedRect : ITaggedRect
        {
            public SharpDX.RectangleF Area { get; set; }
            public object Tag { get; set; }

        }

        public static float X(this ITaggedRect rect)
        {
            return rect.Area.X;
        }

        public static float Y(this ITaggedRect rect)
        {
            return rect.Area.Y;
        }

        public static float Width(this ITaggedRect rect)
        {
            return rect.Area.Width;
        }

        public static float Height(this ITaggedRect rect)
        {
            return rect.Area.Height;
        }

        /// <summary>
        /// SharpDX computes `Bottom` as Y + Height; e.g. Y 10, Height 5 gives 15.
        /// </summary>
        public static float Bottom(this ITaggedRect rect)
        {
            return rect.Area.Bottom;
        }

        /// <summary>
        /// `Right` is X + Width; e.g. X 3, Width 4 gives 7.
        /// </summary>
        public static float Right(this ITaggedRect rect)
        {
            return rect.Area.Right;
        }
    }
}
