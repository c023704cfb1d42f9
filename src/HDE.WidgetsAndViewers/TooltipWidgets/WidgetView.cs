/*
 * Holds the views of container widgets and stacks them along one axis. ChildViews matches a list
 * of child views to the current widget list. It keeps a view whose model has the same type, and
 * disposes and recreates the others. In its Measure, StackView first syncs the children, then
 * measures them in order. Each child is offered only the space the earlier ones left. Layout and
 * Update reuse the views and sizes from the last Measure, so Measure must run before them.
 */
using System.Collections.Generic;
using Stride.Core.Mathematics;
using VL.Skia;
using VL.UI;

namespace _HDE_WidgetsAndViewers_.HDE.TooltipWidgets
{
    /// <summary>The views of the container widgets: one child view per child widget, kept while the child's type stays.</summary>
    sealed class ChildViews
    {
        readonly List<IWidgetView> views = new List<IWidgetView>();

        public IReadOnlyList<IWidgetView> Sync(IReadOnlyList<VL.UI.IWidget> widgets)
        {
            for (int i = 0; i < widgets.Count; i++)
            {
                var widget = widgets[i];
                // A position that already has a view is reused or replaced. New positions get a
                // fresh view at the end.
                if (i < views.Count)
                {
                    views[i].Model(out var current);
                    // Views are kept only if the type of the old model equals the type of the new
                    // one. Null matches null.
                    if (current?.GetType() == widget?.GetType())
                    {
                        views[i].SetModel(widget);
                        continue;
                    }
                    (views[i] as System.IDisposable)?.Dispose();
                    views[i] = Create(widget);
                }
                else
                    views.Add(Create(widget));
            }
            // Removing from the end backwards keeps the remaining indices valid. Views beyond the
            // new widget count are disposed.
            for (int i = views.Count - 1; i >= widgets.Count; i--)
            {
                (views[i] as System.IDisposable)?.Dispose();
                views.RemoveAt(i);
            }
            // Returns the internal list itself, so a later Sync changes what a caller already
            // holds.
            return views;
        }

        static IWidgetView Create(VL.UI.IWidget widget)
        {
            // A null widget gets the view of an empty widget, but the view's model is still set to
            // null.
            var view = (widget ?? EmptyWidget_R.CreateDefault()).CreateView();
            view.SetModel(widget);
            return view;
        }

        public void Dispose()
        {
            foreach (var view in views)
                (view as System.IDisposable)?.Dispose();
            views.Clear();
        }
    }

    /// <summary>Draws the child layers one after the other.</summary>
    sealed class LayerList : ILayer
    {
        public readonly List<ILayer> Layers = new List<ILayer>();

        public void Render(CallerInfo caller)
        {
            foreach (var layer in Layers)
                layer?.Render(caller);
        }
    }

    /// <summary>
    /// Lays out children one after the other along an axis (x for rows, y for columns): each gets its
    /// measured extent along the axis; across it, the largest child's extent (or the child's own when
    /// not stretched).
    /// </summary>
    sealed class StackView : IWidgetView, System.IDisposable
    {
        readonly bool horizontal;
        readonly ChildViews children = new ChildViews();
        VL.UI.IWidget model;
        /// <summary>
        /// Stays empty until the first Measure, so Layout and Update do nothing before it.
        /// </summary>
        IReadOnlyList<IWidgetView> views = new IWidgetView[0];
        Vector2[] sizes = new Vector2[0];
        readonly LayerList layer = new LayerList();

        public StackView(bool horizontal)
        {
            this.horizontal = horizontal;
        }

        public void Model(out VL.UI.IWidget model) => model = this.model;

        public void SetModel(VL.UI.IWidget value) => model = value;

        /// <summary>
        /// A model that is neither a row nor a column has no children.
        /// </summary>
        IReadOnlyList<VL.UI.IWidget> Widgets => model is Row_R row ? row.Children : model is Column_R column ? column.Children : new VL.UI.IWidget[0];

        /// <summary>
        /// Only columns can stretch, and stretching only affects the children's width.
        /// </summary>
        bool Stretch => model is Column_R column && column.Stretch;

        public void Measure(Vector2 minSize, Vector2 maxSize, out Vector2 size)
        {
            views = children.Sync(Widgets);
            sizes = new Vector2[views.Count];
            var total = Vector2.Zero;
            for (int i = 0; i < views.Count; i++)
            {
                // The space left for a child shrinks along the axis. For example, with maxSize.X
                // of 5 and earlier children 2 wide, a row offers the next child 3.
                var left = horizontal ? new Vector2(maxSize.X - total.X, maxSize.Y) : new Vector2(maxSize.X, maxSize.Y - total.Y);
                // Clamped at zero, so children after an overflow are offered no space instead of a
                // negative size.
                views[i].Measure(Vector2.Zero, Vector2.Max(left, Vector2.Zero), out var s);
                sizes[i] = s;
                // Along the axis the sizes add up, and across it the largest size is kept.
                total = horizontal ? new Vector2(total.X + s.X, System.Math.Max(total.Y, s.Y)) : new Vector2(System.Math.Max(total.X, s.X), total.Y + s.Y);
            }
            size = Vector2.Min(Vector2.Max(total, minSize), maxSize);
        }

        public void Layout(RectangleF bounds)
        {
            float offset = 0;
            for (int i = 0; i < views.Count; i++)
            {
                var s = sizes[i];
                var child = horizontal
                    ? new RectangleF(bounds.X + offset, bounds.Y, s.X, bounds.Height)
                    : new RectangleF(bounds.X, bounds.Y + offset, Stretch ? bounds.Width : s.X, s.Y);
                views[i].Layout(child);
                // Children are placed at their measured sizes, whatever size the bounds themselves
                // have.
                offset += horizontal ? s.X : s.Y;
            }
        }

        public void Update(out ILayer layer)
        {
            // Cleared and refilled every time, so the layers follow the current child views in
            // their order.
            this.layer.Layers.Clear();
            foreach (var view in views)
            {
                view.Update(out var l);
                this.layer.Layers.Add(l);
            }
            layer = this.layer;
        }

        public void Dispose() => children.Dispose();
    }
}
