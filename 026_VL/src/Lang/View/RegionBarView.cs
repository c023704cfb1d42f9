/*
 * Shows a region's control point bar as a rectangle with a control point icon beside it. The
 * constructor works out from the kind and alignment whether it is a lower, accumulator or splicer
 * bar. It starts hidden and picks a tooltip and help link from the region name or the bar kind.
 * Showing or hiding the bar also shows or hides the icon.
 */
using System.Drawing;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using SkiaSharp;
using VL.Model;

namespace VL.Lang.View
{
    internal class RegionBarView : ElementView
    {
        public IRectangle RectBody
        {
            get { return (IRectangle)Body; }
        }

        public override SizeF Size
        {
            get { return RectBody.Size; }
            set
            {
                // The body is only resized when the size actually differs.
                if (value != RectBody.Size)
                {
                    RectBody.Size = value;
                }
            }
        }

        public override bool Visible
        {
            set
            {
                base.Visible = value;
                FIcon.Visible = value;
            }
        }

        private IGraphElement FIcon;

        public readonly bool IsLower;
        public readonly bool IsAccumulatorBar;
        public readonly bool IsSplicerBar;

        public RegionBarView(CanvasView containingCanvasView, View parentView, Element parent, ControlPointKind kind, Alignment alignment) : base(containingCanvasView, parentView)
        {
            // Any alignment other than Upper counts as a lower bar.
            this.IsLower = alignment != Alignment.Upper;
            this.IsAccumulatorBar = kind == ControlPointKind.Accumulator;
            this.IsSplicerBar = kind == ControlPointKind.RepeatBehavior;
            this.Body = CanvasEditor.CreateRectangle();

            var icon = ControlPointView.GetControlPointIcon(CanvasEditor, kind, alignment);
            this.FIcon = icon;
            Body.Add(icon);

            // Model is assigned before the bar is hidden. The parent is then read as a Node, so it
            // must be a Node with a NodeReference.
            this.Model = parent;
            this.Visible = false;

            var regionName = (string)(parent as Node).NodeReference.Name;

            // For If and Cache regions the enter or exit tooltip wins over the accumulator and
            // splicer texts.
            if (regionName == "If" || regionName == "Cache")
            {
                if (IsLower)
                {
                    Tooltip = () => $"Click to exit the {regionName} region";
                }
                else
                {
                    Tooltip = () => $"Click to enter the {regionName} region";
                }
            }
            else if (IsAccumulatorBar)
            {
                Tooltip = () => $"Click to insert an accumulator";
                HelpUrl = HelpUrls.Accumulator;
            }
            else if (IsSplicerBar)
            {
                Tooltip = () => $"Click to insert a splicer";
                HelpUrl = HelpUrls.Splicer;
            }
        }

        protected override void DoUpdateStyle()
        {
            var barStyle = ".node";
            Body.Style = Core.Viewer.Styles.Instance.Catalog(barStyle);
            FIcon.Style = Core.Viewer.Styles.Instance.Catalog(".node");
        }

        protected override void DoUpdateShapeAndStructure()
        {
            // The body and icon are only updated while the shape is dirty.
            if (IsShapeDirty)
            {
                this.Position = Position;
                this.Size = Size;

                // The icon sits right of the bar and is centred vertically. A bar 100 wide and 6
                // high with a 10-wide icon puts it at (110, 3).
                FIcon.Position = new PointF(this.Size.Width + FIcon.Size.Width / 2 + 5, this.Size.Height / 2);
            }
        }
    }
}
