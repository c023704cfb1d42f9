/*
 * Draws a patch's signature as a small header with a triangular opener. While it is showing, a
 * lock toggle and a background strip holding pin views for the patch's inputs and outputs appear
 * next to the header. Setting Showing creates or disposes those pin views. Setting Model rebuilds
 * them from Patch.Inputs and Patch.Outputs if the view is showing. Layout takes its height from
 * the public LabelSize field, and the lock toggle flips the patch's SortPinsByX flag and makes the
 * resulting solution current.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.HDE.PatchEditor;
using VL.HDE.PatchEditor.Editors;
using VL.Lib.Collections;
using VL.Model;

namespace VL.Lang.View
{
    public class SignatureView : ElementView
    {
        private IRectangle FBackground;
        private IPolygon FOpener;
        private StringButton FLockToggle;
        /// <summary>
        /// The cast holds because the constructor creates Body as a rectangle.
        /// </summary>
        private IRectangle RectBody => this.Body as IRectangle;
        
        // Layout Paramters
        const float CPinGap = 2;
        const float CIOGap = 4;

        private bool FIsInViewSpace;

        public override bool IsInViewSpace => this.FIsInViewSpace;

        /// <summary>
        /// Both spreads are passed by ref to RestoreViews, which may replace them, and
        /// DisposePinViews resets them to empty.
        /// </summary>
        public Spread<PinView> InputViews = Spread<PinView>.Empty;
        public Spread<PinView> OutputViews = Spread<PinView>.Empty;

        /// <summary>
        /// The combined spread is built anew on each access, inputs first.
        /// </summary>
        public Spread<PinView> PinViews => InputViews.Concat(OutputViews).ToSpread();

        public override IEnumerable<View> Views => base.Views.Concat(PinViews).Concat(FLockToggle.YieldReturn());

        public System.Drawing.SizeF LabelSize;

        public System.Drawing.SizeF Size
        {
            get
            {
                // The reported width includes the lock toggle, but the setter resizes only the
                // background.
                return new System.Drawing.SizeF(this.FBackground.Size.Width + FLockToggle.Width, this.FBackground.Size.Height);
            }
            set
            {
                if (value != this.FBackground.Size)
                {
                    this.FBackground.Size = value;
                }
            }
        }

        public override bool Visible
        {
            set
            {
                base.Visible = value;
                this.FOpener.Visible = value;
            }
        }

        public override bool Selectable => false;

        private bool FShowing;
        public bool Showing
        {
            get
            {
                // Showing requires both the flag and visibility, so a hidden view never reports
                // showing even when the flag is set.
                return this.Visible && this.FShowing;
            }
            set
            {
                this.FShowing = value;

                // The branch tests the getter rather than the incoming value, so setting true on
                // an invisible view disposes the pin views.
                if (this.Showing)
                {
                    RestorePinViews();
                    ParentView.Body.MoveToFront();
                }
                else
                {
                    DisposePinViews();
                }

                // The grandparent view is invalidated and its scene updated, then a draw is
                // requested, so the added or removed pins appear on screen.
                ParentView.ParentView.Invalidate();
                ParentView.ParentView.UpdateScene();
                CanvasView.RequestDraw();
            }
        }

        #region Model Mediation

        public VL.Model.Patch Patch => this.Model as VL.Model.Patch;

        public override Element Model
        {
            set
            {
                base.Model = value;
                // The toggle state mirrors the patch flag each time a model is set, which requires
                // the model to be a Patch.
                FLockToggle.State = Patch.SortPinsByX;
                if (this.Showing)
                {
                    RestorePinViews();
                }
            }
        }
        #endregion
        
        public SignatureView(CanvasView canvasView, View parentView, Patch patch, bool inViewSpace)
            : base(canvasView, parentView)
        {
            this.FIsInViewSpace = inViewSpace;

            this.Body = this.CanvasEditor.CreateRectangle();

            this.FOpener = this.CanvasEditor.CreatePolygon();
            this.FOpener.IsClosed = true;
            // The triangle spans 8 by 10, centred vertically on y = 0 and pointing right.
            this.FOpener.AssignTriangle(new RectangleF(0, -5, 8, 10), TriangleDirection.Right);

            this.FBackground = this.CanvasEditor.CreateRectangle();

            this.FLockToggle = new StringButton(canvasView, this, "");
            FLockToggle.Clicked += FLockToggle_Clicked;
            FLockToggle.VerticalValueAlignment = VerticalAlignment.Middle;

            this.FLockToggle.Tooltip = () =>
                (FLockToggle.State ? Tooltips.SignatureIsLocked : Tooltips.SignatureIsUnlocked);

            this.Body.Add(this.FOpener);
            this.Body.Add(this.FLockToggle.Body);
            this.Body.Add(this.FBackground);

            // The view starts collapsed, so no pin views exist until Showing is set to true.
            this.FShowing = false;
        }

        public override void Dispose()
        {
            this.FLockToggle.Clicked -= FLockToggle_Clicked;
            this.DisposePinViews();
            base.Dispose();
        }

        async void RestorePinViews()
        {
            // Pin views are paired with the patch's pins through v.Pin. The factory supplies new
            // views, and the setter assigns a model. Compile-time errors are checked once both
            // inputs and outputs are restored.
            ModelRestoreNodes.RestoreViews(Patch.Inputs, ref InputViews, CreateLeftSinks, 
                v => v.Pin, (v, m) => v.Model = m);
            ModelRestoreNodes.RestoreViews(Patch.Outputs, ref OutputViews, CreateRightSinks, 
                v => v.Pin, (v, m) => v.Model = m);
            await CanvasView.CheckCompileTimeErrors();
        }

        void DisposePinViews()
        {
            // The views are disposed first, then the spreads are emptied, so PinViews no longer
            // yields disposed views.
            PinViews.DisposeElements();
            InputViews = Spread<PinView>.Empty;
            OutputViews = Spread<PinView>.Empty;
        }

        void FLockToggle_Clicked(object sender, VMouseEventArgs e)
        {
            (Patch.WithSortPinsByX(!Patch.SortPinsByX)).Solution.MakeCurrent();
            CanvasView.RequestUpdateSceneAndDraw();
        }

        public override bool IntersectsWith(RectangleF worldRect, PickyReason reason)
        {
            if (this.Visible)
            {
                // While visible, the background and toggle count for picking as well as the
                // header. Otherwise only the header does.
                return Body.IntersectsWith(worldRect)
                    || FBackground.IntersectsWith(worldRect)
                    || FLockToggle.IntersectsWith(worldRect, reason);
            }
            else
            {
                return Body.IntersectsWith(worldRect);
            }
        }

        public bool IntersectsWithOpener(RectangleF worldRect)
        {
            if (this.IsInViewSpace)
            {
                // A view drawn in view space converts the world rectangle before testing it
                // against the opener header.
                return Body.IntersectsWith(CanvasView.ToViewSpace(worldRect));
            }
            else
            {
                return Body.IntersectsWith(worldRect);
            }
        }

        protected override void DoUpdateStyle()
        {
            var operationStyleName = ".definition-operation";

            // Styles
            this.FOpener.Style = VL.Core.Viewer.Styles.Catalog(operationStyleName);
            this.Body.Style = VL.Core.Viewer.Styles.Catalog(".transparent");
            this.FBackground.Style = this.FOpener.Style;
            this.FLockToggle.Style = this.FOpener.Style;

            this.FLockToggle.FontStyle = VL.Core.Viewer.Styles.Catalog(".explorer-font");

            foreach (var item in PinViews)
            {
                // Each pin view takes the tint of the view registered for the same model identity,
                // if one exists.
                if (CanvasView.ModelToViewMap.ContainsKey(item.Model.Identity))
                    item.Tint = CanvasView.ModelToViewMap[item.Model.Identity].Tint;
			}
        }

		protected override void DoUpdateShapeAndStructure()
        {
            // Sets the size of the header rectangle (RectBody) based on the width of the opener
            float headerWidth = FOpener.Size.Width + CPinGap;
            // The header is the opener's width plus one pin gap. For example, an opener 8 wide
            // gives 10.
            this.RectBody.Size = new System.Drawing.SizeF(headerWidth, LabelSize.Height);

            // Sets the position of the triangular opener accounting for the size of the pin gaps
            FOpener.Position = new System.Drawing.PointF(CPinGap, LabelSize.Height / 2);

            this.FBackground.Visible = Showing;

            this.FLockToggle.Visible = Showing;

            // In the example, the toggle sits at x = 10 and is 15 wide, so the background starts
            // at x = 25.
            if (Showing)
            {
                // Set w/h values
                int toggleWidth = 15;
                FLockToggle.ManualSize = new System.Drawing.SizeF(toggleWidth, LabelSize.Height);
                FLockToggle.Caption = FLockToggle.State ? Icons.CheckBoxChecked : Icons.CheckBoxUnchecked;
                FLockToggle.Position = new System.Drawing.PointF(headerWidth, 0);
                headerWidth += toggleWidth;

                // Inputs fill the top row starting CIOGap in, each followed by CPinGap. For
                // example, two inputs 10 wide end at 4 + 12 + 12 = 28.
                float inputPosx = CIOGap;
                foreach (var inputPin in PinViews.Where(pv => pv.Pin.IsInput))
                {
                    inputPin.Position = new System.Drawing.PointF(inputPosx, 4);
                    inputPosx += inputPin.Bounds.Width + CPinGap;
                }

                float outputPosx = CIOGap;
                foreach (var outputPin in PinViews.Where(pv => pv.Pin.IsOutput))
                {
                    // Outputs go on the lower half, starting from the same left gap.
                    outputPin.Position = new System.Drawing.PointF(outputPosx, 4 + this.LabelSize.Height / 2);
                    outputPosx += outputPin.Bounds.Width + CPinGap;
                }

                FBackground.Position = new System.Drawing.PointF(headerWidth, 0);

                // The background is as wide as the longer of the two rows.
                float maxPinWidth = System.Math.Max(inputPosx, outputPosx);
                FBackground.Size = new System.Drawing.SizeF(maxPinWidth, LabelSize.Height);
            }
        }

        PinView CreateRightSinks(Pin m)
        {
            // The pin view is created with the background as its parent shape, so pins hang under
            // the background strip.
            return new PinView(CanvasView, this, m, FBackground);
        }

        PinView CreateLeftSinks(Pin m)
        {
            return new PinView(CanvasView, this, m, FBackground);
        }
    }
}
