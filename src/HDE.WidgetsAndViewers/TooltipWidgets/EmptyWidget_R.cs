/*
 * A widget that only reserves space. Update stores a size, and the view's Measure reports that
 * size clamped to the layout limits. Layout and Render do nothing.
 */
using Stride.Core.Mathematics;
using VL.Core;
using VL.Skia;
using VL.UI;

namespace _HDE_WidgetsAndViewers_.HDE.TooltipWidgets
{
    /// <summary>Space of a given size that draws nothing (spacing between widgets).</summary>
    public sealed class EmptyWidget_R : Widget<EmptyWidget_R>
    {
        EmptyWidget_R(NodeContext context) : base(context)
        {
        }

        public Vector2 Size { get; private set; }

        public static EmptyWidget_R Create(NodeContext Node_Context) => new EmptyWidget_R(Node_Context);

        public static EmptyWidget_R CreateDefault() => new EmptyWidget_R(NodeContext.CurrentRoot);

        public EmptyWidget_R Update(Vector2 Size)
        {
            this.Size = Size;
            return this;
        }

        public override IWidgetView CreateView() => new View();

        sealed class View : IWidgetView, ILayer
        {
            VL.UI.IWidget model;

            public void Model(out VL.UI.IWidget model) => model = this.model;

            public void SetModel(VL.UI.IWidget value) => model = value;

            public void Measure(Vector2 minSize, Vector2 maxSize, out Vector2 size)
            {
                // No model, or a model that is not an EmptyWidget_R, measures as zero size.
                var wanted = (model as EmptyWidget_R)?.Size ?? Vector2.Zero;
                // Example: wanted (5,50), min (10,0) and max (100,20) give (10,20). The minimum is
                // applied first, so the maximum wins where the two conflict.
                size = Vector2.Min(Vector2.Max(wanted, minSize), maxSize);
            }

            public void Layout(RectangleF bounds)
            {
            }

            /// <summary>
            /// The view is its own layer, so Update hands back itself.
            /// </summary>
            public void Update(out ILayer layer) => layer = this;

            public void Render(CallerInfo caller)
            {
            }
        }
    }
}
