/*
 * Walks a tree of mouse handlers built from parallel pairs and continuation wrappers. One method
 * searches it depth-first for a handler of a given type; the other passes each leaf through a
 * function, assigning results back into the composite nodes and returning the same root.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace VL.Core.Viewer
{
    public static class MouseEventHandlerExtensions
    {
        public static bool IsHandlerOfType<T>(this IMouseEventHandler mouseHandler) where T : IMouseEventHandler
        {
            // A composite that itself matches T returns true before its children are searched.
            if (mouseHandler is T)
                return true;

            if (mouseHandler is Handler.ParallelMouseHandler parallelMouseHandler)
            {
                if (parallelMouseHandler.Left.IsHandlerOfType<T>())
                    return true;

                if (parallelMouseHandler.Right.IsHandlerOfType<T>())
                    return true;
            }

            if (mouseHandler is Handler.ContinuationMouseHandler continuationMouseHandler)
            {
                if (continuationMouseHandler.Handler.IsHandlerOfType<T>())
                    return true;
            }

            return false;
        }

        public static IMouseEventHandler CallRecursively(this IMouseEventHandler mouseHandler, Func<IMouseEventHandler, IMouseEventHandler> func)
        {
            // Composites are never passed to func; only leaves are, and each result replaces the
            // leaf in its parent's Left, Right or Handler.
            if (mouseHandler is Handler.ParallelMouseHandler parallelMouseHandler)
            {
                parallelMouseHandler.Left = parallelMouseHandler.Left.CallRecursively(func);
                parallelMouseHandler.Right = parallelMouseHandler.Right.CallRecursively(func);
                return parallelMouseHandler;
            }

            if (mouseHandler is Handler.ContinuationMouseHandler continuationMouseHandler)
            {
                continuationMouseHandler.Handler = continuationMouseHandler.Handler.CallRecursively(func);
                return continuationMouseHandler;
            }

            // Leaf case: whatever func returns is not walked further, even if it is a composite.
            return func(mouseHandler);
        }
    }
}
