/*
 * Supplies the default value for IClock. Its CreateDefault returns the library's
 * Clocks.DefaultClock instead of building a new clock.
 */
using System;
using System.Runtime.CompilerServices;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Collections.Immutable;
using Xenko.Core.Mathematics;
using VL.Model;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Lib.Basics.Resources;
using VL.Lib.Collections;
using VL.Lib.Reactive;
using VL.Lib.Animation;
using VL.Lib.Control;
using VL.Lib.Mathematics;
using VL.Lib.Primitive;

namespace _CoreLibBasics_.Animation.IClock.Advanced
{
    [global::System.Serializable]
    [VL.Core.ElementAttribute(TracingId = 23860u)]
    public static class _Operations_
    {
        [VL.Core.CompilerServices.CreateDefaultAttribute()]
        public static VL.Lib.Animation.IClock CreateDefault()
        {
            // Unlike the FrameClock default, this reads a static library member, so every caller
            // receives the object it holds at the time of the call rather than a new one.
            VL.Lib.Animation.IClock local_156771 = global::VL.Lib.Animation.Clocks.DefaultClock;
            return local_156771;
        }
    }
}
