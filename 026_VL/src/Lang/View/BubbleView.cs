/*
 * Draws a tooltip-like bubble on the canvas: one closed polygon made of a left-pointing nose
 * triangle joined to a rectangle that fits a word-wrapped caption. The constructor builds the nose
 * points once and places the caption and the bubble rectangle to the right of the nose.
 * DoUpdateStyle measures the wrapped text and sizes the rectangle to match.
 * DoUpdateShapeAndStructure then splices that rectangle's vertices into the nose points to form
 * the outline. Clicking the caption opens the help browser for the node the bubble belongs to.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using VL.Core.View;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.HDE.PatchEditor;
using VL.HDE.PatchEditor.Editors;
using VL.UI.Forms;

namespace VL.Lang.View
{
    class BubbleView : View
    {
        /// <summary>
        /// Shared by every bubble. It is set to the clicked bubble's node just before the help
        /// browser command runs and is not cleared here, so it keeps the last clicked node.
        /// </summary>
        public static VL.Model.Node FilterHelpBrowserForNode;

        StringButton FCaption;
        IStyle FBackStyle;
        IRectangle FBubbleRect;
        List<PointF> FTrianglePoints;
        VL.Model.Node FTargetNode;

        protected override void CollectViews(ImmutableArray<View>.Builder views)
        {
            base.CollectViews(views);

            views.AddIfNotNull(FCaption);
        }

        public BubbleView(CanvasView canvasView, string caption, IStyle style, VL.Model.Node node) : base(canvasView, canvasView)
        {
            LayoutChildrenFirst = false;

            var b = canvasView.CanvasEditor.CreatePolygon();
            b.IsClosed = true;
            b.AssignTriangle(new RectangleF(new PointF(0, 0), VC.NodeBubbleNoseSize), TriangleDirection.Left);
            // Keeps the triangle's points minus its last one, in reverse order.
            // DoUpdateShapeAndStructure copies this list and inserts the bubble rectangle's
            // vertices after its first two points.
            FTrianglePoints = b.Points.ToList().SkipLast(1).Reverse().ToList();

            ((IGraphElement)b).Shadow = new Shadow() { Offset = new PointF(2, 2), Sigma = new PointF(2, 2), Color = Styles.Instance.Catalog(".shadow").Fill.Color };
            Body = b;

            FBubbleRect = canvasView.CanvasEditor.CreateRectangle();
            ((IGraphElement)FBubbleRect).Position = new PointF(VC.NodeBubbleNoseSize.Width, 0);

            FCaption = new StringButton(canvasView, this, caption)
            {
                HorizontalValuePadding = VC.WidePadding,
                VerticalValuePadding = VC.LabelHPadding,
                TextMode = TextMode.Multiline,
                LabelDefinesMinimumSize = false,
                LabelPosition = Anchor.TopLeft,
                Position = new PointF(VC.NodeBubbleNoseSize.Width, 0)
            };
            FCaption.Clicked += FCaption_Clicked;

            FTargetNode = node;

            Body.Add(FCaption.Body);

            // The caption body was added to the bubble body above, so adding the bubble to the
            // canvas root brings the caption along with it.
            canvasView.CanvasEditor.SolidRoot.Add(Body);

            FBackStyle = style;
        }

        public override void Dispose()
        {
            FCaption.Clicked -= FCaption_Clicked;

            base.Dispose();
        }

        private void FCaption_Clicked(object sender, VMouseEventArgs e)
        {
            // go to help browser and show help for node

            if (FTargetNode != null)
            {
                var findByName = SessionManager.Instance.Commands.FindByName("Help Browser");
                if (findByName.IsAssigned)
                {
                    // The node is passed through the static field before the command runs, because
                    // Execute is called without arguments.
                    FilterHelpBrowserForNode = FTargetNode;
                    findByName.Execute();
                }
            }
        }

        protected override void DoUpdateStyle()
        {
            base.DoUpdateStyle();

            Body.Style = FBackStyle;

            FCaption.FontStyle = Styles.Instance.Catalog(".tooltip-font");

            // Wrap text
            int width = 180;
            float height = FCaption.GetHeightOfTextWrappedAtWidth(width);
            FCaption.ManualSize = new SizeF(width, height);

            // Resize Bubble rect
            FBubbleRect.Size = FCaption.Size;
        }

        protected override void DoUpdateShapeAndStructure()
        {
            base.DoUpdateShapeAndStructure();

            // The outline is rebuilt from a fresh copy of the nose points each time, so it follows
            // whatever size DoUpdateStyle last gave the bubble rectangle.
            var bubbleShape = Body as IPolygon;

            // Insert new bubble relative size
            var points = FTrianglePoints.ToList();
            points.InsertRange(2, FBubbleRect.GlobalBounds.GetVertices());

            // Place parented tiangle and bubble circle
            bubbleShape.AssignPoints(points);
        }
    }
}
