/*
 * Supplies the default value for a matrix: the identity matrix, which leaves any point or vector
 * unchanged when used as a transform.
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

namespace _CoreLibBasics_._3D.Matrix
{
    [Element(TracingId = 23860u)]
    [Serializable]
    public static class _Operations_
    {
        [CreateDefault()]
        public static global::Xenko.Core.Mathematics.Matrix CreateDefault() 
        {
            // Identity has ones on the diagonal and zeros elsewhere.
            var Matrix = global::Xenko.Core.Mathematics.Matrix.Identity;
            return Matrix;
        }
    }
    
}
