using System;
using System.Drawing;
using SkiaSharp;
using VL.Core.Viewer;

namespace VL.Model
{
    /// <summary>A node fragment is a sort of partial node. It contains data that can be shared across actual nodes.</summary>
    public sealed class NodeFragment : Element
    {
        internal NodeFragment(VL.Model.Node parent, NodeFragment previous, Internal.NodeFragment green, bool inBatchUpdate)
            : base(parent, previous, green, inBatchUpdate)
        {
        }

        /// <summary>
        /// This is null when the parent is not a Node.
        /// </summary>
        public new Node? Parent => base.Parent as Node;

        internal new Internal.NodeFragment Green => base.Green as Internal.NodeFragment;

        /// <summary>Gets the name and version of the operation.</summary>
        /// <remarks>If unknown "Unknown" will be returned.</remarks>
        public NameAndVersion NameOfOperation => Green.NameOfOperation;

        /// <summary>
        /// The virtual name is the operation name converted to text.
        /// </summary>
        public override string VirtualName => (string)NameOfOperation;

        public override string ToString() => $"{nameof(NodeFragment)}: {NameOfOperation}";

        #region With methods

        public NodeFragment WithNameOfOperation(NameAndVersion value)
        {
            // The green node holds the data. WithGreen puts the changed copy in place of this
            // element in the tree, so this instance is left untouched.
            return this.WithGreen(Green.WithNameOfOperation(value));
        }
        #endregion
    }

    public class Overlay : Element, IPositionAndSizeable, IHasBounds
    {
        internal Overlay(Compound parent, Element previous, Internal.Element green, bool inBatchUpdate)
            : base(parent, previous, green, inBatchUpdate)
        {
        }

        internal new Internal.Overlay Green => base.Green as Internal.Overlay;

        /// <summary>
        /// Is set when the process is not the mouse manager - then it would not work other than from the process that created the window.
        /// </summary>
        public string? Name => Green.Name;

        public bool InViewSpace => Green.InViewSpace;

        public Rectangle2 Bounds => Green.Bounds;

        public Point2 CursorPosition => Green.CursorPosition;

        public CursorStyle CursorStyle => Green.CursorStyle;

        /// <summary>
        /// A custom style applies only when no palette index is set and a fill color exists.
        /// </summary>
        public bool HasCustomStyle => Green.ColorIndex == null && Green.FillColor != null;

        public IStyle? CustomStyle
        {
            get
            {
                // On systems below this version no custom style is produced and null is returned.
                if (OperatingSystem.IsWindowsVersionAtLeast(6, 1))
                {
                    var style = Styles.Instance.Catalog(".frame");
                    // The fill color takes its alpha from the catalog's frame style, so only the
                    // RGB of the overlay's color is used.
                    var fillColor = Green.FillColor!.Value.WithAlpha(style.Fill.Color.Alpha);

                    return style.WithFill(new SKPaint { Color = fillColor });
                }

                return null;
            }
        }

        public int? ColorIndex => Green.ColorIndex;

        /// <summary>
        /// Position and Size are views of Bounds. Change them through WithBounds.
        /// </summary>
        public Point2 Position => Bounds.Position;

        public Size2 Size => Bounds.Size;

        #region With methods

        /// <summary>
        /// Is set when the process is not the mouse manager - then it would not work other than from the process that created the window.
        /// </summary>
        public Overlay WithName(string? value) => this.WithGreen(Green.WithName(value));

        public Overlay WithInViewSpace(bool value) => this.WithGreen(Green.WithInViewSpace(value));

        public Overlay WithBounds(Rectangle2 value) => this.WithGreen(Green.WithBounds(value));

        public Overlay WithCursorPosition(Point2 value) => this.WithGreen(Green.WithCursorPosition(value));

        public Overlay WithCursorStyle(CursorStyle value) => this.WithGreen(Green.WithCursorStyle(value));

        public Overlay WithFillColor(SKColor? value) => this.WithGreen(Green.WithFillColor(value));

        public Overlay WithColorIndex(int? value) => this.WithGreen(Green.WithColorIndex(value));

        /// <summary>
        /// This keeps the current size and replaces only the position.
        /// </summary>
        public Element WithPosition(Point2 value) => WithBounds(new Rectangle2(value, Size));

        /// <summary>
        /// This keeps the current position and replaces only the size.
        /// </summary>
        public Element WithSize(Size2 value) => WithBounds(new Rectangle2(Position, value));
        #endregion
    }
}
