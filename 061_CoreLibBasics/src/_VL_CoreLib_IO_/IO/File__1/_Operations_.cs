/*
 * Factory for obsolete file objects: each call builds a fresh instance that receives the frame
 * clock held in a static field, so all instances share one clock.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Collections.Concurrent;
using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Lib.Basics;
using VL.Lib.Collections;
using VL.Lib.IO;
using VL.Lib.Text;

namespace _VL_CoreLib_IO_.IO.File__1
{
    [Serializable]
    [Element(TracingId = 25101u)]
    public static class _Operations_
    {
        [CreateNew]
        public static global::VL.Lib.IO.Obsolete.ObsoleteFile __Create__(NodeContext Node_Context_In)
        {
            // Stops deep recursive creation early by throwing InsufficientExecutionStackException
            // when stack space runs low.
            RuntimeHelpers.EnsureSufficientExecutionStack();

            Node_Context_In = Node_Context_In.WithIsImmutable(false);

            var Clock0 = __Clock0;

            var __Result__ = new global::VL.Lib.IO.Obsolete.ObsoleteFile(Clock0);

            return __Result__;
        }

        /// <summary>
        /// Runs once when the type initializes, so later calls reuse the clock.
        /// </summary>
        private static global::VL.Lib.Animation.IFrameClock __Clock0 = _CoreLibBasics_.Animation.IFrameClock.Advanced._Operations_.CreateDefault();
    }
}
