/*
 * Maps a 3D vector from one Range to another, component by component, and clamps on the way. Both
 * ranges are split into start and end. The input's offset from From's start, divided by From's
 * size, gives a per-component factor. Clamp_UnitRange limits that factor before it scales To's
 * size, and the result is added to To's start.
 */
using System;
using VL.Core;
using VL.Lib.Mathematics;
using VL.Lib.Basics.Resources;
using VL.Lib.Collections;

namespace _CoreLibBasics_ {
    namespace _3D {

        namespace Vector3 {

            namespace Advanced {


                [global::System.Serializable]
                [VL.Core.ElementAttribute(TracingId = 23860)]
                public static partial class _Operations_ {

            public static Xenko.Core.Mathematics.Vector3 MapClamp_Range(Xenko.Core.Mathematics.Vector3 Input_In, VL.Lib.Mathematics.Range<Xenko.Core.Mathematics.Vector3> From_In, VL.Lib.Mathematics.Range<Xenko.Core.Mathematics.Vector3> To_In)
            {
                Xenko.Core.Mathematics.Vector3 From_Start, From_End;
                From_In.Split(out From_Start, out From_End);
                var Offset = Xenko.Core.Mathematics.Vector3.Subtract(Input_In, From_Start);
                var From_Size = Xenko.Core.Mathematics.Vector3.Subtract(From_End, From_Start);
                // Division is per component. Example for X: From 0..10, To 100..200 and input 5
                // give 0.5, so the output is 100 + 0.5·100 = 150. A zero From size in a component
                // divides by zero in that component.
                var Normalized = Offset / From_Size;
                Xenko.Core.Mathematics.Vector3 To_Start, To_End;
                To_In.Split(out To_Start, out To_End);
                var Clamped = _CoreLibBasics_._3D.Vector3._Operations_.Clamp_UnitRange(Normalized);
                var To_Size = Xenko.Core.Mathematics.Vector3.Subtract(To_End, To_Start);
                Xenko.Core.Mathematics.Vector3 Scaled;
                VL.Lib.Mathematics.Vector3Nodes.Multiply(ref Clamped, ref To_Size, out Scaled);
                var Result = Xenko.Core.Mathematics.Vector3.Add(To_Start, Scaled);
                return Result;

            }

                }
    }
        }
    }
}
