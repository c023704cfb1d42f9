/*
 * Supplies the default value for the FrameClock type. Its CreateDefault, marked with
 * CreateDefaultAttribute, builds a new VL.Lib.Animation.FrameClock on each call rather than
 * handing back a shared instance.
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

namespace _CoreLibBasics_.Animation.FrameClock.Advanced
{
    [global::System.Serializable]
    [VL.Core.ElementAttribute(TracingId = 23860u)]
    public static class _Operations_
    {
        [VL.Core.CompilerServices.CreateDefaultAttribute()]
        public static VL.Lib.Animation.FrameClock CreateDefault()
        {
            // A fresh object on every call, so two callers of this default never receive the same
            // clock object.
            VL.Lib.Animation.FrameClock local_156817 = new VL.Lib.Animation.FrameClock();
            return local_156817;
        }
    }
}
