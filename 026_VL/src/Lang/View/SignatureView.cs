/*
 * Draws a patch's signature as a small triangle opener; when it is shown, it also draws a strip
 * holding the lock toggle, an upper row of input pins and a lower row of output pins. The Showing
 * setter controls the pin views: they are created only while the signature is shown and are
 * disposed when it is hidden. The lock toggle writes the patch's SortPinsByX flag back into the
 * model through a new solution. A small key-checked cache class sits alongside.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Reactive.Disposables;
using ICSharpCode.TextEditor.Document;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.HDE.PatchEditor;
using VL.HDE.PatchEditor.Editors;
using VL.Lib.Collections;
using VL.Lib.Mathematics;
using VL.Model;

namespace VL.Lang.View
{
    /// <summary>
    /// Caches a computed value and recomputes it only when the key returned by getKey changes.
    /// </summary>
    public class CacheForKey<T>
    {
        public CacheForKey(Func<object> getKey, Func<T> getValue)
        {
            this.getKey = getKey;
            this.getValue = getValue;
        }
        private object? Key;
        private T FValue;
        private Func<object> getKey;
        private Func<T> getValue;
        public T Value
        {
            get
            {
                var key = getKey();
                // Keys are compared with object reference equality, not Equals, so a key boxed
                // freshly on each call counts as a new key every time.
                if (key == Key)
                    return FValue;

                FValue = getValue();
                Key = key;

                return FValue;
            }
        }

        public void Invalidate()
        {
            // A null key will not match any non-null key, so the next read recomputes the value.
            Key = null;
        }
    }

    class SignatureView : ElementView
    {
        public Spread<PinView> InputViews = Spread<PinView>.Empty;
        public Spread<PinView> OutputViews = Spread<PinView>.Empty;

        IRectangle? RectBody => Body as IRectangle;

        /// <summary>
        /// Strip holding the pins and the lock toggle; it is hidden unless Showing.
        /// </summary>
        IRectangle FBackground;
        IPolygon FOpener;
        IconButton FLockToggle;

        /// <summary>
        /// Horizontal gap between the opener and the strip and between neighbouring pins.
        /// </summary>
        const float CPinGap = 2;

        /// <summary>
        /// Set from outside; its height fixes the height of the opener area and of the strip.
        /// </summary>
        public SizeF LabelSize;

        public override bool IsInViewSpace => FIsInViewSpace;
        bool FIsInViewSpace;

        public Spread<PinView> PinViews => Spread.ToSpread(InputViews.Concat(OutputViews));

        protected override void CollectViews(System.Collections.Immutable.ImmutableArray<View>.Builder views)
        {
            base.CollectViews(views);
            views.AddRange(PinViews);
            views.Add(FLockToggle);
        }

        public override SizeF Size
        {
            set
            {
                if (value != FBackground.Size)
                {
                    FBackground.Size = value;
                }
            }
            // Includes the lock toggle width on top of the strip.
            get => new SizeF(FBackground.Size.Width + FLockToggle.Width, FBackground.Size.Height);
        }

        public override RectangleF Bounds => Showing
            ? FBackground.GlobalBounds
            : base.Bounds;

        public override bool Visible
        {
            set
            {
                base.Visible = value;
                FOpener.Visible = value;
            }
        }

        public override bool Selectable => false;

        bool FShowing;
        public bool Showing
        {
            // Counts as showing only while the view is also visible.
            get => Visible && FShowing;
            set
            {
                FShowing = value;

                if (Showing)
                {
                    // Builds or updates the pin views, and moving the parent to the front keeps
                    // the open strip from being hidden behind other elements.
                    RestorePinViews();
                    (ParentView as ElementView).MoveToFront();
                }
                else
                    DisposePinViews();

                // The grandparent is invalidated and its scene rebuilt so the layout accounts for
                // the strip appearing or disappearing.
                ParentView.ParentView.Invalidate(false);
                ParentView.ParentView.UpdateScene();
                CanvasView.RequestDraw();
            }
        }

        public Patch Patch => Model as Patch;

        public override Element Model
        {
            set
            {
                base.Model = value;
                // Keeps the toggle in line with the new patch's sort flag, and rebuilds pins for
                // the new patch if they are currently shown.
                FLockToggle.Value = Patch.SortPinsByX;
                if (Showing)
                    RestorePinViews();
            }
        }

        public SignatureView(CanvasView canvasView, View parentView, Patch patch, bool inViewSpace)
            : base(canvasView, parentView)
        {
            FIsInViewSpace = inViewSpace;
            Body = CanvasEditor.CreateRectangle();

            FOpener = CanvasEditor.CreatePolygon();
            FOpener.Anchor = Anchor.Left;
            FOpener.IsClosed = true;
            // An 8×10 right-pointing triangle, anchored at its left edge.
            FOpener.AssignTriangle(new RectangleF(0, 0, 8, 10), TriangleDirection.Right);

            FBackground = CanvasEditor.CreateRectangle();

            FLockToggle = new IconButton(
                canvasView,
                this,
                Icons.GetSvg(nameof(Icon.Lock2)),
                Icons.GetSvg(nameof(Icon.Lock1)))
            {
                Anchor = Anchor.Left,
                Aspect = Aspect.Uniform
            };
            FLockToggle.Clicked += FLockToggle_Clicked;
            FLockToggle.Tooltip = () => FLockToggle.Value ? Tooltips.SignatureIsLocked : Tooltips.SignatureIsUnlocked;

            Tooltip = () => Showing ? Tooltips.SignatureIsShowing : Tooltips.SignatureIsHidden;

            Body.Add(FOpener);
            Body.Add(FBackground);
            /// This gets us nice lock toggle pointer hit detection.
            /// The visitor sends points inside the lock toggle button to the LockToggle first 
            /// and bubbles the mouse event up from there.
            FBackground.Add(FLockToggle.Body);

            // Starts hidden, so no pin views exist until Showing is set to true.
            FShowing = false;
        }
        
        public override void Dispose()
        {
            FLockToggle.Clicked -= FLockToggle_Clicked;
            DisposePinViews();
            base.Dispose();
        }

        void RestorePinViews()
        {
            // Matches existing input views to Patch.Inputs by their Pin, creates missing ones as
            // children of the strip, and hands each kept view its current model.
            RestoreViewHelpers.RestoreViews<PinView, Pin>(
                    Patch.Inputs,
                    ref InputViews,
                    m => new PinView(CanvasView, this, m, FBackground),
                    v => v.Pin,
                    (v, m) => v.Model = m);
            RestoreViewHelpers.RestoreViews<PinView, Pin>(
                    Patch.Outputs,
                    ref OutputViews,
                    m => new PinView(CanvasView, this, m, FBackground),
                    v => v.Pin,
                    (v, m) => v.Model = m);

            // New pin views need their error state, so a compile-time error check is queued.
            CanvasView.Session.RunAndForget(CanvasView.CheckCompileTimeErrorsAsync);
        }

        void DisposePinViews()
        {
            CollectionHelpers.DisposeElements(PinViews);
            // Reset to empty so PinViews no longer yields disposed views.
            InputViews = Spread<PinView>.Empty;
            OutputViews = Spread<PinView>.Empty;
        }

        private void FLockToggle_Clicked(object? sender, VMouseEventArgs e)
        {
            // Makes a patch copy whose SortPinsByX matches the toggle, then syncs the canvas to
            // that copy's solution and makes it current.
            var patchWithSortByX = Patch.WithSortPinsByX(FLockToggle.Value);
            CanvasView.SyncViewAndModel(patchWithSortByX.Solution, false, FLockToggle.Value).MakeCurrent();
        }

        public override bool IntersectsWith(PickData pickData)
        {
            var nRectW = pickData.NormalPickAreaW;
            // While visible, hits on the strip and the lock toggle count too; otherwise only the
            // opener area does.
            if (Visible)
                return Body.IntersectsWith(nRectW) ||
                       FBackground.IntersectsWith(nRectW) ||
                       FLockToggle.IntersectsWith(pickData);
            else
                return Body.IntersectsWith(nRectW);
        }

        public bool IntersectsWithOpener(RectangleF worldRect) => Body.IntersectsWith(worldRect);

        protected override void DoUpdateStyle()
        {
            var style = ".node";
            // Yields ".node" or ".node.warning"; the strip shares the opener's style.
            if (MessageSeverity == MessageSeverity.Warning)
                style += ".warning";
            FOpener.Style = Styles.Instance.Catalog(style);
            Body.Style = Styles.Instance.Catalog(".transparent");
            FBackground.Style = FOpener.Style;
            FLockToggle.FontStyle = Styles.Instance.Catalog(".font");

            foreach (var pinView in PinViews)
                if (CanvasView.ModelToViewMap.ContainsKey(pinView.Model.Identity))
                    pinView.Tint = CanvasView.ModelToViewMap[pinView.Model.Identity].Tint;
        }

        protected override void DoUpdateShapeAndStructure()
        {
            var openerWidth = FOpener.Size.Width + CPinGap;
            // Opener area: triangle width plus the gap, at label height, with the triangle
            // vertically centred.
            RectBody.Size = new SizeF(openerWidth, LabelSize.Height);
            FOpener.Position = new PointF(CPinGap, LabelSize.Height / 2);

            FBackground.Visible = Showing;
            FLockToggle.Visible = Showing;
            if (Showing)
            {
                var size = 16;
                FLockToggle.ManualSize = new SizeF(size, LabelSize.Height);
                FLockToggle.Position = new PointF(0, LabelSize.Height / 2);

                var x = FLockToggle.Width;
                // Inputs sit at a quarter of the label height and outputs at three quarters.
                var y = LabelSize.Height / 4;
                foreach (var pinView in PinViews.Where(pv => pv.Pin.IsInput))
                {
                    // Positions mark pin centres. With a lock toggle 16 wide and pins 6 wide, the
                    // first pin lands at 19, x moves to 24, and the second pin lands at 27.
                    pinView.Position = new PointF(x + pinView.Size.Width / 2, y);
                    x += pinView.Bounds.Width + CPinGap;
                }

                var inputsEnd = x;
                x = FLockToggle.Width;
                y *= 3;
                foreach (var pinView in PinViews.Where(pv => pv.Pin.IsOutput))
                {
                    pinView.Position = new PointF(x + pinView.Size.Width / 2, y);
                    x += pinView.Bounds.Width + CPinGap;
                }


                FBackground.Position = new PointF(openerWidth, 0);
                // The strip spans the longer row, trailing gap included, and starts just right of
                // the opener.
                var backgroundWidth = Math.Max(inputsEnd, x);
                FBackground.Size = new SizeF(backgroundWidth, LabelSize.Height);
            }

        }

    }
}
