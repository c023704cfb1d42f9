#nullable enable
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reactive.Linq;
using System.Windows.Forms;
using VL.Core;
using VL.HDE.PatchEditor;
using VL.Lang;
using VL.Lang.View;
using VL.Model;
using VL.UI.Core;

namespace VL.HDE.PatchEditor.Editors
{
    class ValueViewer : ValueEditor<object>, IDisposable
    {
        VL.Core.Viewer.GraphicalEditor.IGeneralPurposeElement FElement;

        private System.Reactive.Disposables.SerialDisposable FSubscription = new System.Reactive.Disposables.SerialDisposable();
        private bool FFirstRenderCall = true;

        public ValueViewer(CanvasView canvasView, ElementView parentView, object value) : base(canvasView, parentView, typeof(object), value, UserInputPurpose.Viewing)
        {
            FElement = CanvasEditor.CreateGeneralPurposeElement();
            FElement.OnRender += FElement_OnRender;
            Body.Add(FElement);
        }

        VL.Skia.ILayer? layer;
        bool hasValidLayer;
        public VL.Skia.ILayer? Layer
        {
            get => layer;
            set
            {
                hasValidLayer = value != null;
                layer = value;
            }
        }

        public IDisposable Subscription
        {
            set => FSubscription.Disposable = value;
        }

        /// <summary>
        /// The first render call is always skipped, even when a layer is already set; rendering
        /// starts from the second call on.
        /// </summary>
        private void FElement_OnRender(SkiaSharp.SKCanvas canvas, PointF position)
        {
            if (!FFirstRenderCall && hasValidLayer)
            {
                var callerInfo = VL.Skia.CallerInfo.InRenderer(
                    ClipHeight: 1000.0f, //Theses are not going to be used, only the ClipWidth is used.
                    ClipWidth: 1000.0f,
                    canvas: canvas,
                    grContext: null,
                    // The tooltip needs to know about the display scaling
                    contentScale: CanvasView.EditorControl.LogicalToDeviceScalingFactor()
                ).AsTooltip; //<- This "makes" this a tooltip!

                // VL.Core.Viewer.GraphicalEditor.IGeneralPurposeElement renders it tiny through mysterious things done
                // in VL.Core.Viewer.GraphicalEditor.CanvasElement.DrawCore: DrawTransformation.TryConvert
                // We need to compensate it by scaling the canvas matrix (used for rendering), by that factor (100):
                var matrix = canvas.TotalMatrix;
                // The element draws at a hundredth of its size, so both axes are scaled back up by
                // 100; a box 200 wide maps to 2 units in layer space.
                matrix.ScaleX = matrix.ScaleX * 100; //<- This is were we revert the mysterious miniaturization.
                matrix.ScaleY = matrix.ScaleY * 100;

                //We need to clip to the box size so the tooltip doesn't jump to a size but grow with the size of the text.
                //The text will be aligned left and centered vertically.
                canvas.ClipRect(
                  new SkiaSharp.SKRect(0, 0, Width, Height),
                  SkiaSharp.SKClipOperation.Intersect
                );
                // Clipping happens before the matrix is replaced, so the clip rectangle is in the
                // element's own units, not in the scaled-up space.
                canvas.SetMatrix(matrix);

                //We need to actually transform the Layer, otherwise the rendering of the text at the end of the layer is wrongly scaled.
                callerInfo = callerInfo.WithTransformation(matrix);

                // hasValidLayer is true only while Layer is non-null, which makes this dereference
                // hold.
                layer!.Render(callerInfo);
            }
            FFirstRenderCall = false;
        }

        public override VL.Core.Viewer.IStyle? FontStyle { get; set; }

        protected override void DoUpdateStyle()
        {
            base.DoUpdateStyle();

            // Keeps the drawing element the same size as the body so the clip rectangle above
            // matches what is visible.
            FElement.Size = new SizeF(Body.Size.Width, Body.Size.Height);
            FElement.Invalidate();
        }

        public override SizeF MinimumSize => new SizeF(10, 10);

        public override bool IsBusy => false;

        public override void Dispose()
        {
            base.Dispose();
            FSubscription.Dispose();
            // Unhooks the render handler so the element no longer calls into this disposed viewer.
            FElement.OnRender -= FElement_OnRender;
        }

        internal IDisposable Subscribe(Action onUpdate)
        {
            // With the classic tooltip setting on, no live viewer is created and the returned
            // subscription does nothing.
            if (SettingsManager.Settings.TooltipClassic.Value)
                return System.Reactive.Disposables.Disposable.Empty;

            var liveElement = ((ElementView)ParentView).LiveElement;
            var context = VL.UI.ViewerContext.New(isTooltip: false, CanvasView.NodeContext);
            var appHost = ViewerHost.GetViewerHost(CanvasView.Session);

            // Cache it in a local variable so that we avoid recreating the viewer instance for every OnTick
            VL.UI.IElementViewer? viewerInstance = null;

            // Everything runs once per session tick; the viewer instance is created once and
            // reused, and if creation yields null the tick is skipped and the next tick tries
            // again.
            var subscription = CanvasView.Session.Ticks
                .Do(_ =>
                {
                    // Update to current hot-reload compilation
                    appHost.Update(((DevEnvHost)CanvasView.Session).LatestTargetCompilation);

                    // Activate its thread local context.
                    using var scope = appHost.MakeCurrent(CanvasView.Scope);

                    // Create viewer
                    viewerInstance ??= appHost.Factory.CreateServiceSafe<VL.UI.IElementViewer>(liveElement);
                    if (viewerInstance is null)
                        return;

                    // Update it
                    viewerInstance.Update(liveElement, context, out var viewSpec);
                    if (viewSpec is null) { Layer = null; onUpdate(); return; }

                    // Measure the maximum size, layout
                    viewSpec.Measure(Stride.Core.Mathematics.Vector2.Zero, new Stride.Core.Mathematics.Vector2(Width * 0.01f, Height * 0.01f), out var measures);
                    // Width and height are always replaced below by the box size, so only the
                    // measured origin is kept.
                    var bounds = new Stride.Core.Mathematics.RectangleF(0, 0, measures.X, measures.Y);
                    VL.Skia.ILayer? layer = null;

                    //Set the bounds, this defines the size the text can grow until it gets clipped.
                    bounds.Width = Width * 0.01f;
                    // Box pixels are multiplied by 0.01 to match the 100x canvas scale in the
                    // render handler; a 300x40 box lays out in 3x0.4 units.
                    bounds.Height = Height * 0.01f;

                    if (viewSpec is not null)
                        viewSpec.Layout(bounds);

                    // Get all render layers and treat them the same
                    if (viewSpec is not null)
                        viewSpec.Update(out layer);
                    // Setting a null layer here turns rendering off until a later tick supplies
                    // one.
                    Layer = layer;

                    //Render it!
                    onUpdate();
                })
                .Catch((Exception e) =>
                {
                    // Any exception ends the tick stream after being reported, so the tooltip
                    // stops updating until Subscribe is called again.
                    RuntimeGraph.ReportException(e);
                    return System.Reactive.Linq.Observable.Empty<TimeSpan>();
                })
                //When the subscription ends
                .Finally(() =>
                {
                    // Runs on disposal or after an error, clearing the layer before the viewer
                    // that produced it is disposed.
                    Layer = null;
                    viewerInstance?.Dispose();
                })
                .Subscribe();

            return subscription;
        }
    }
}
