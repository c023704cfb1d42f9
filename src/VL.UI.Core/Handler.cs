/*
 * Composes mouse handlers in which each event method returns the handler for the next event, with
 * null meaning the handler is finished. ParallelMouseHandler forwards each event to both sides and
 * collapses to the remaining side once one finishes. ContinuationMouseHandler forwards events to
 * its current handler and, once that handler returns null, hands back the continuation as the next
 * handler.
 */
using System;

namespace VL.Core.Viewer
{
    /// <summary>
    /// Combining mouse handlers: two handlers that both get every event, and a handler that hands
    /// over to a continuation once it is done (returns null).
    /// </summary>
    public static partial class Handler
    {
        public static IMouseEventHandler InParallelWith(this IMouseEventHandler left, IMouseEventHandler right)
        {
            // A null side counts as absent, so combining with null returns the other handler
            // unchanged, with no wrapper.
            if (left == null)
                return right;
            if (right == null)
                return left;
            return new ParallelMouseHandler(left, right);
        }

        public static IMouseEventHandler ContinueWith(this IMouseEventHandler handler, IMouseEventHandler continuation)
        {
            if (handler == null)
                return continuation;
            return new ContinuationMouseHandler(handler, continuation);
        }

        public sealed class ParallelMouseHandler : IMouseEventHandler
        {
            public IMouseEventHandler Left;
            public IMouseEventHandler Right;

            public ParallelMouseHandler(IMouseEventHandler left, IMouseEventHandler right)
            {
                Left = left;
                Right = right;
            }

            /// <summary>
            /// Both sides see the same event, Left first, and each side is replaced by what it
            /// returned. For example, if Left returns null on MouseUp and Right returns itself, the
            /// result is Right alone; if both return null, the result is null.
            /// </summary>
            IMouseEventHandler Next(Func<IMouseEventHandler, IMouseEventHandler> handle)
            {
                Left = Left != null ? handle(Left) : null;
                Right = Right != null ? handle(Right) : null;
                if (Left == null)
                    return Right;
                if (Right == null)
                    return Left;
                return this;
            }

            public IMouseEventHandler MouseDown(VMouseEventArgs arg) => Next(h => h.MouseDown(arg));
            public IMouseEventHandler MouseMove(VMouseEventArgs arg) => Next(h => h.MouseMove(arg));
            public IMouseEventHandler MouseUp(VMouseEventArgs arg) => Next(h => h.MouseUp(arg));
            public IMouseEventHandler MouseWheel(VMouseEventArgs arg) => Next(h => h.MouseWheel(arg));

            public void Dispose()
            {
                Left?.Dispose();
                Right?.Dispose();
            }
        }

        public sealed class ContinuationMouseHandler : IMouseEventHandler
        {
            public IMouseEventHandler Handler;
            public IMouseEventHandler Continuation;

            public ContinuationMouseHandler(IMouseEventHandler handler, IMouseEventHandler continuation)
            {
                Handler = handler;
                Continuation = continuation;
            }

            IMouseEventHandler Next(IMouseEventHandler next)
            {
                // Null from the current handler means it is done. The continuation is returned and
                // receives the next event, not this one.
                if (next == null)
                    return Continuation;
                Handler = next;
                return this;
            }

            public IMouseEventHandler MouseDown(VMouseEventArgs arg) => Next(Handler.MouseDown(arg));
            public IMouseEventHandler MouseMove(VMouseEventArgs arg) => Next(Handler.MouseMove(arg));
            public IMouseEventHandler MouseUp(VMouseEventArgs arg) => Next(Handler.MouseUp(arg));
            public IMouseEventHandler MouseWheel(VMouseEventArgs arg) => Next(Handler.MouseWheel(arg));

            /// <summary>
            /// Only the current handler is disposed here; a continuation not yet reached is not
            /// disposed.
            /// </summary>
            public void Dispose() => Handler?.Dispose();
        }
    }
}
