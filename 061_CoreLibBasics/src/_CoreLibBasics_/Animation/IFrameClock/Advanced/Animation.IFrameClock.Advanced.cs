/*
 * Supplies the IFrameClock default, taken from the library's Clocks.FrameClock, and a helper that
 * reads a clock's TimeDifference as a double and returns it as a float. The helper needs a
 * non-null clock, because reading the property on null throws.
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

namespace _CoreLibBasics_.Animation.IFrameClock.Advanced
{
    [global::System.Serializable]
    [VL.Core.ElementAttribute(TracingId = 23860u)]
    public static class _Operations_
    {
        [VL.Core.CompilerServices.CreateDefaultAttribute()]
        public static VL.Lib.Animation.IFrameClock CreateDefault()
        {
            // This hands out the shared library clock rather than creating one, so all default
            // users read the same frame clock.
            VL.Lib.Animation.IFrameClock local_156667 = global::VL.Lib.Animation.Clocks.FrameClock;
            return local_156667;
        }
        
        public static float TimeDifference_Float32(VL.Lib.Animation.IFrameClock Clock_In)
        {
            double local_156726 = Clock_In.TimeDifference;
            // The double is converted to float, which keeps only about seven significant digits.
            float Output_Out = VL.Lib.Primitive.IntegerConversions.ToFloat32(local_156726);
            return Output_Out;
        }
    }
}
