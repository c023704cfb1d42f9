using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Drawing;

namespace VL.Core.Viewer.GraphicalEditor
{
    public enum StrokePosition
    {
        Center,
        In,
        Out,
        // The names the canvas uses for the same positions.
        Inside = In,
        Inset = In,
        Outside = Out,
        Outset = Out,
        // The names the editor's views use.
        Centered = Center,
        OnBound = Center,
        Outer = Out,
    }

    public enum Anchor
    {
        TopLeft,
        TopCenter,
        TopRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        BaseLeft,
        BaseCenter,
        BaseRight,
        BottomLeft,
        BottomCenter,
        BottomRight,
        // The names the canvas and the editor use for the same anchors.
        Top = TopCenter,
        CenterLeft = MiddleLeft,
        Left = MiddleLeft,
        Center = MiddleCenter,
        CenterCenter = MiddleCenter,
        CenterRight = MiddleRight,
        Right = MiddleRight,
        CircularLeft = BaseLeft,
        Descriptor = BaseLeft,
        CircularCenter = BaseCenter,
        DescriptorTop = BaseCenter,
        CircularRight = BaseRight,
        DescriptorBottom = BaseRight,
        Bottom = BottomCenter,
        RightCenter = MiddleRight,
        LowerLeft = BottomLeft,
        BottomBaseline = BaseLeft,
        BottomBaselineCenter = BaseCenter,
        BottomBaselineRight = BaseRight,
        // The upper-case names the editor's labels use (LabelView): the grid anchors, plus LEFT, CENTER and RIGHT,
        // which set no vertical position.
        TOPLEFT = TopLeft,
        TOP = TopCenter,
        TOPRIGHT = TopRight,
        MIDDLELEFT = MiddleLeft,
        MIDDLECENTER = MiddleCenter,
        MIDDLERIGHT = MiddleRight,
        BOTTOMLEFT = BottomLeft,
        BOTTOM = BottomCenter,
        BOTTOMRIGHT = BottomRight,
        LEFT = 12,
        CENTER = 13,
        RIGHT = 14,
    }

    public enum TextMode
    {
        Default,
        Wordwrap,
        EndEllipsis,
        EndClip,
        PathEllipsis,
        // The names the canvas uses for the same modes.
        Wrap = Wordwrap,
        Ellipsis = EndEllipsis,
        Clip = EndClip,
        Path = PathEllipsis,
        // The names the editors use: one line as it is, wrapped lines, cut at the width.
        SingleLine = Default,
        Exact = Default,
        Multiline = Wordwrap,
        AutoWrap = Wordwrap,
        HorizontalScrolling = EndClip,
    }

    public enum TriangleDirection
    {
        Up,
        Right,
        Down,
        Left
    }

    public enum Aspect
    {
        None,
        FitWidth,
        FitHeight,
        // The names the canvas's bitmaps and SVGs use for the same aspects.
        Fixed = None,
        Stretch = None,
        AdjustHeight = FitWidth,
        UniformWidth = FitWidth,
        AdjustWidth = FitHeight,
        UniformHeight = FitHeight,
        // The editor's names for icons sized by their height, keeping their proportions.
        Clip = FitHeight,
        Fit = FitHeight,
        Uniform = FitHeight
    }

    /// <summary>
    /// Children are held through the collection interface and nested elements report this element
    /// as Parent.
    /// </summary>
    public interface IGraphElement : ICollection<IGraphElement>
    {
        IGraphElement Parent { get; }
        bool Visible { get; set; }
        object Tag { get; set; }
        StrokePosition StrokePosition { get; set; }
        Anchor Anchor { get; set; }
        PointF Position { get; set; }
        PointF GlobalPosition { get; }
        IStyle Style { get; set; }
        SizeF Size { get; }
        RectangleF GlobalBounds { get; }
        Shadow? Shadow { get; set; }
        bool HasCheckerBackground { get; set; }
        bool IntersectsWith(PointF point);
        bool IntersectsWith(RectangleF rect);
        void MoveToFront();
        void MoveToBack();
        void MoveInFrontOf(IGraphElement sibling);
        void MoveInBackOf(IGraphElement sibling);
        /// <summary>
        /// Lets the element signal that it needs to be drawn again.
        /// </summary>
        void Invalidate();
    }

    public interface ISvg : IGraphElement
    {        
        public Aspect Aspect { get; set; }
        /// <summary>
        /// Redeclares Size with a setter, hiding the read-only base Size, so the size of these
        /// elements can be assigned.
        /// </summary>
        public SizeF Size { get; set; }
    }

    public interface IBitmap : IGraphElement
    {
        Aspect Aspect { get; set; }
        public SizeF Size { get; set; }
        void Reload(string filename);
    }

    public interface IRectangle : IGraphElement
    {
        SizeF Size { get; set; }
        float CornerRadius { get; set; }
    }

    public interface ICircle : IGraphElement
    {
        float Radius { get; set; }
    }

    public interface IPolygon : IGraphElement
    {
        IEnumerable<PointF> Points { get; }
        bool IsClosed { get; set; }

        /// <summary>
        /// Points are replaced as a whole through this method, since the Points property has no
        /// setter.
        /// </summary>
        void AssignPoints(IEnumerable<PointF> points);
    }

    public interface IPath : IGraphElement
    {
        /// <summary>
        /// Reset is expected before AddRects when the path should hold only the new rectangles.
        /// </summary>
        void Reset();
        void AddRects(IEnumerable<RectangleF> rects);
    }

    public interface IGeneralPurposeElement : IGraphElement
    {
        /// <summary>
        /// Subscribers draw the element themselves onto the given canvas; the point argument
        /// carries a position.
        /// </summary>
        event Action<SKCanvas, PointF> OnRender;
        SizeF Size { get; set; }
    }
}
