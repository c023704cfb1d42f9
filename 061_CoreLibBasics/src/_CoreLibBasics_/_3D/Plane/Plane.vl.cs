/*
 * Supplies the default value for a plane by building one from four zero floats.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Management;
using System.Runtime.CompilerServices;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Lib.Collections;
using VL.Lib.IO;
using VL.Lib.IO.Notifications;
using VL.Lib.Mathematics;
using VL.Model;

namespace _CoreLibBasics_._3D.Plane
{
    [Element(TracingId = 23860u)]
    [Serializable]
    public static class _Operations_
    {
        [CreateDefault()]
        public static global::Xenko.Core.Mathematics.Plane CreateDefault() 
        {
            var Curvature = 0f;
            var Spread = 0f;
            var X = 0f;
            var Y = 0f;
            // The four locals go positionally into the four-float Plane constructor; each is 0, so
            // every component of the result is zero, whatever the names suggest.
            var Plane = new global::Xenko.Core.Mathematics.Plane(Curvature, Spread, X, Y);
            return Plane;
        }
    }
    
}
