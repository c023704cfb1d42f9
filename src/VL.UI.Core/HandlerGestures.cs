using System;
using System.Drawing;

namespace VL.Core.Viewer
{
    /// <summary>
    /// Gesture handlers built from callbacks: a handler gets the mouse events after the press that created it and
    /// returns the handler for the following events (null when it is done).
    /// </summary>
    public static partial class Handler
    {
        /// <summary>Distance (view units) the pointer must move before a press counts as a drag.</summary>
        public const float DragThreshold = 4f;

        static bool Moved(PointF from, PointF to) => Math.Abs(to.X - from.X) > DragThreshold || Math.Abs(to.Y - from.Y) > DragThreshold;

        /// <summary>Calls the callback on the next press; its result handles the events after it.</summary>
        public static IMouseEventHandler OnDown(Func<VMouseEventArgs, IMouseEventHandler> onDown)
            => new GestureHandler(down: (h, a) => onDown(a));

        /// <summary>Calls the callback on the release; its result handles the events after it.</summary>
        public static IMouseEventHandler OnUp(Func<VMouseEventArgs, IMouseEventHandler> onUp)
            => new GestureHandler(up: (h, a) => onUp(a));

        /// <summary>
        /// Calls the callback on the release. When cancelOnMove is set, moving beyond the drag threshold first ends the
        /// handler without a click.
        /// </summary>
        public static IMouseEventHandler OnClick(Func<VMouseEventArgs, IMouseEventHandler> onClick, bool cancelOnMove = true)
            => new GestureHandler(
                move: (h, a) => cancelOnMove && h.Start.HasValue && Moved(h.Start.Value, a.Location) ? null : h,
                up: (h, a) => onClick(a));

        /// <summary>
        /// Calls the callback on the second press of a double click (the press the handler was made on, its Clicks set by the
        /// caller); moving away first or the release ends the handler, so a single click leaves nothing waiting.
        /// </summary>
        public static IMouseEventHandler OnDoubleClick(Func<VMouseEventArgs, IMouseEventHandler> onDoubleClick)
            => new GestureHandler(
                down: (h, a) => a.Clicks >= 2 ? onDoubleClick(a) : h,
                move: (h, a) => h.Start.HasValue && Moved(h.Start.Value, a.Location) ? null : h,
                up: (h, a) => null);

        /// <summary>
        /// Once the pointer moved beyond the drag threshold, calls the callback with the event where the drag started,
        /// the move, and the direction of the move (unit length); its result handles the events after it. A release
        /// before that ends the handler.
        /// </summary>
        public static IMouseEventHandler OnDragStart(Func<VMouseEventArgs, VMouseEventArgs, float, float, IMouseEventHandler> onDragStart)
            => new GestureHandler(
                move: (h, a) =>
                {
                    if (!h.Start.HasValue || !Moved(h.Start.Value, a.Location))
                        return h;
                    var dx = a.Location.X - h.Start.Value.X;
                    var dy = a.Location.Y - h.Start.Value.Y;
                    var length = (float)Math.Sqrt(dx * dx + dy * dy);
                    return onDragStart(h.First, a, dx / length, dy / length);
                },
                up: (h, a) => null);

        /// <summary>Calls the callback on every move with the move and its delta to the previous event, until the release.</summary>
        public static IMouseEventHandler Drag(Action<VMouseEventArgs, PointF> onDrag)
            => new GestureHandler(
                move: (h, a) =>
                {
                    var last = h.Last ?? a.Location;
                    onDrag(a, new PointF(a.Location.X - last.X, a.Location.Y - last.Y));
                    return h;
                },
                up: (h, a) => null);

        /// <summary>Calls the callback with the marquee from the initial press to the pointer on every move, until the release.</summary>
        public static IMouseEventHandler Select(VMouseEventArgs initial, Action<VMouseEventArgs, RectangleF> onMarquee)
            => new GestureHandler(
                move: (h, a) =>
                {
                    var p0 = initial.WorldLocation;
                    var p1 = a.WorldLocation;
                    onMarquee(a, RectangleF.FromLTRB(Math.Min(p0.X, p1.X), Math.Min(p0.Y, p1.Y), Math.Max(p0.X, p1.X), Math.Max(p0.Y, p1.Y)));
                    return h;
                },
                up: (h, a) => null);

        /// <summary>Calls the callback for every click (press and release without a drag); never ends by itself.</summary>
        public static IMouseEventHandler ForeachClick(Action<VMouseEventArgs> onClick)
            => new GestureHandler(
                down: (h, a) => { h.Start = a.Location; h.Dragging = false; return h; },
                move: (h, a) => { if (h.Start.HasValue && Moved(h.Start.Value, a.Location)) h.Dragging = true; return h; },
                up: (h, a) => { if (!h.Dragging) onClick(a); h.Start = null; h.Dragging = false; return h; },
                restartOnDown: false);

        /// <summary>
        /// For every drag: on its start the callback gets the start event and returns what to do on each move (or null
        /// to ignore that drag); never ends by itself.
        /// </summary>
        public static IMouseEventHandler ForeachDrag(Func<VMouseEventArgs, Action<VMouseEventArgs, PointF>> onDragStart)
        {
            Action<VMouseEventArgs, PointF> onMove = null;
            return new GestureHandler(
                down: (h, a) => { h.Start = a.Location; h.First = a; h.Dragging = false; onMove = null; return h; },
                move: (h, a) =>
                {
                    if (!h.Dragging && h.Start.HasValue && Moved(h.Start.Value, a.Location))
                    {
                        h.Dragging = true;
                        onMove = onDragStart(h.First);
                    }
                    if (h.Dragging && onMove != null)
                    {
                        var last = h.Last ?? a.Location;
                        onMove(a, new PointF(a.Location.X - last.X, a.Location.Y - last.Y));
                    }
                    return h;
                },
                up: (h, a) => { h.Start = null; h.Dragging = false; onMove = null; return h; },
                restartOnDown: false);
        }

        /// <summary>Calls the callback for every wheel event; never ends by itself.</summary>
        public static IMouseEventHandler ForeachWheel(Action<VMouseEventArgs> onWheel)
            => new GestureHandler(wheel: (h, a) => { onWheel(a); return h; }, restartOnDown: false);

        /// <summary>Passes the events on while the condition holds; ends as soon as it does not.</summary>
        public static IMouseEventHandler AsLongAs(IMouseEventHandler handler, Func<bool> condition)
        {
            if (handler == null || !condition())
                return null;
            return new GestureHandler(
                down: (h, a) => Next(handler = handler?.MouseDown(a), h),
                move: (h, a) => Next(handler = handler?.MouseMove(a), h),
                up: (h, a) => Next(handler = handler?.MouseUp(a), h),
                wheel: (h, a) => Next(handler = handler?.MouseWheel(a), h),
                restartOnDown: false,
                dispose: () => handler?.Dispose());

            IMouseEventHandler Next(IMouseEventHandler next, IMouseEventHandler self) => next != null && condition() ? self : null;
        }

        /// <summary>Calls the callback with the last event once the handler is done.</summary>
        public static IMouseEventHandler EndWith(this IMouseEventHandler handler, Action<VMouseEventArgs> onEnd)
        {
            if (handler == null)
                return null;
            IMouseEventHandler Next(IMouseEventHandler next, VMouseEventArgs a, IMouseEventHandler self)
            {
                handler = next;
                if (next != null)
                    return self;
                onEnd(a);
                return null;
            }
            return new GestureHandler(
                down: (h, a) => Next(handler.MouseDown(a), a, h),
                move: (h, a) => Next(handler.MouseMove(a), a, h),
                up: (h, a) => Next(handler.MouseUp(a), a, h),
                wheel: (h, a) => Next(handler.MouseWheel(a), a, h),
                restartOnDown: false,
                dispose: () => handler?.Dispose());
        }

        /// <summary>
        /// A handler made of one callback per event kind (a missing callback keeps the handler). It remembers the first
        /// event it saw and where the pointer was at the previous one.
        /// </summary>
        sealed class GestureHandler : IMouseEventHandler
        {
            readonly Func<GestureHandler, VMouseEventArgs, IMouseEventHandler> down, move, up, wheel;
            readonly bool restartOnDown;
            readonly Action dispose;

            public GestureHandler(
                Func<GestureHandler, VMouseEventArgs, IMouseEventHandler> down = null,
                Func<GestureHandler, VMouseEventArgs, IMouseEventHandler> move = null,
                Func<GestureHandler, VMouseEventArgs, IMouseEventHandler> up = null,
                Func<GestureHandler, VMouseEventArgs, IMouseEventHandler> wheel = null,
                bool restartOnDown = true,
                Action dispose = null)
            {
                this.down = down;
                this.move = move;
                this.up = up;
                this.wheel = wheel;
                this.restartOnDown = restartOnDown;
                this.dispose = dispose;
            }

            public VMouseEventArgs First;
            public PointF? Start;
            public PointF? Last;
            public bool Dragging;

            IMouseEventHandler Handle(Func<GestureHandler, VMouseEventArgs, IMouseEventHandler> callback, VMouseEventArgs arg)
            {
                if (First == null)
                {
                    First = arg;
                    Start = arg.Location;
                }
                var next = callback != null ? callback(this, arg) : this;
                Last = arg.Location;
                return next;
            }

            public IMouseEventHandler MouseDown(VMouseEventArgs arg)
            {
                // A press seen before any other event is the one that created the handler: the gesture starts there.
                if (restartOnDown && First == null)
                {
                    First = arg;
                    Start = arg.Location;
                }
                return Handle(down, arg);
            }

            public IMouseEventHandler MouseMove(VMouseEventArgs arg) => Handle(move, arg);
            public IMouseEventHandler MouseUp(VMouseEventArgs arg) => Handle(up, arg);
            public IMouseEventHandler MouseWheel(VMouseEventArgs arg) => Handle(wheel, arg);

            public void Dispose() => dispose?.Invoke();
        }
    }
}
