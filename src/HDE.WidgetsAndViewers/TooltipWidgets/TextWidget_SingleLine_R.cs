/*
 * Draws a single line of text in the widget layout. Update stores the text, paint, alignment and
 * truncate flag on the widget, and the nested View reads them. Measure asks for the text's width
 * and the paint's line spacing. Layout keeps the bounds it is given, and Render draws into them
 * with the canvas scaled by 1/Unit. View.Paint falls back to a default paint whenever there is no
 * model or no paint.
 */
using SkiaSharp;
using Stride.Core.Mathematics;
using VL.Core;
using VL.Skia;
using VL.UI;
using _VL_Skia_.Graphics.Skia;

namespace _HDE_WidgetsAndViewers_.HDE.TooltipWidgets
{
    /// <summary>
    /// One line of text in a paint, aligned in its bounds. Sizes are in the widgets' unit (100 DIP):
    /// the line is as high as the paint's text size. With Truncate the text is cut to the width it gets.
    /// </summary>
    public sealed class TextWidget_SingleLine_R : Widget<TextWidget_SingleLine_R>
    {
        TextWidget_SingleLine_R(NodeContext context) : base(context)
        {
        }

        public string Text { get; private set; } = string.Empty;

        public bool Truncate { get; private set; }

        public SkiaPaint_R Paint { get; private set; }

        public SKTextAlign Alignment { get; private set; }

        public static TextWidget_SingleLine_R Create(NodeContext Node_Context) => new TextWidget_SingleLine_R(Node_Context);

        public static TextWidget_SingleLine_R CreateDefault() => new TextWidget_SingleLine_R(NodeContext.CurrentRoot);

        public TextWidget_SingleLine_R Update(string Text, bool Truncate, SkiaPaint_R Paint, SKTextAlign Alignment)
        {
            // A null text becomes empty, so Measure and Render never get null.
            this.Text = Text ?? string.Empty;
            this.Truncate = Truncate;
            this.Paint = Paint;
            this.Alignment = Alignment;
            // Returns this so the call can be chained.
            return this;
        }

        public override IWidgetView CreateView() => new View();

        sealed class View : IWidgetView, ILayer
        {
            /// <summary>
            /// Paint sizes are in pixels and layout sizes are in units. For example, a text 250
            /// pixels wide measures as 2.5 units.
            /// </summary>
            const float Unit = 100f;
            TextWidget_SingleLine_R model;
            RectangleF bounds;

            public void Model(out VL.UI.IWidget model) => model = this.model;

            public void SetModel(VL.UI.IWidget value) => model = value as TextWidget_SingleLine_R;

            /// <summary>
            /// Used by both Measure and Render, so both fall back to the same default paint.
            /// </summary>
            SKPaint Paint => (model?.Paint ?? SkiaPaint_R.CreateDefault()).Paint;

            public void Measure(Vector2 minSize, Vector2 maxSize, out Vector2 size)
            {
                var paint = Paint;
                var wanted = new Vector2(paint.MeasureText(model?.Text ?? string.Empty) / Unit, paint.FontSpacing / Unit);
                // The wanted size is raised to minSize first and then capped at maxSize. A text
                // wider than maxSize therefore gets narrower bounds than it needs.
                size = Vector2.Min(Vector2.Max(wanted, minSize), maxSize);
            }

            public void Layout(RectangleF bounds) => this.bounds = bounds;

            public void Update(out ILayer layer) => layer = this;

            public void Render(CallerInfo caller)
            {
                if (model is null)
                    return;
                // Works on a clone, so setting the alignment does not change the paint shared
                // through the model. The clone is disposed after Restore.
                var paint = Paint.Clone();
                paint.TextAlign = model.Alignment;
                var canvas = caller.Canvas;
                canvas.Save();
                // Scaling by 1/Unit lets the text be drawn at its pixel size while the rectangle
                // is scaled up into the same space.
                canvas.Scale(1 / Unit);
                var rect = new SKRect(bounds.Left * Unit, bounds.Top * Unit, bounds.Right * Unit, bounds.Bottom * Unit);
                if (model.Truncate)
                    canvas.ClipRect(rect);
                // With Left alignment the anchor is the left edge, with Right the right edge, and
                // with Center the middle.
                var x = model.Alignment == SKTextAlign.Center ? rect.MidX : model.Alignment == SKTextAlign.Right ? rect.Right : rect.Left;
                // Skia's ascent is negative, so subtracting it puts the baseline that far below
                // the top. The tallest glyphs then start at the top edge.
                canvas.DrawText(model.Text, x, rect.Top - paint.FontMetrics.Ascent, paint);
                canvas.Restore();
                paint.Dispose();
            }
        }
    }
}
