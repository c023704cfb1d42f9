#pragma warning disable CS0618

using System;
using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using VL.Core;
using VL.Core.CompilerServices;
using VLCircle = VL.Lib.Mathematics.Circle;
using XenkoMatrix = Xenko.Core.Mathematics.Matrix;
using XenkoVector2 = Xenko.Core.Mathematics.Vector2;
using XenkoVector3 = Xenko.Core.Mathematics.Vector3;
using XenkoRectangle = Xenko.Core.Mathematics.Rectangle;
using XenkoRectangleF = Xenko.Core.Mathematics.RectangleF;

namespace _CoreLibBasics_._2D.Circle
{
    [Serializable]
    [ElementAttribute(TracingId = 23860U)]
	public static class _Operations_
	{
        #region CreateDefault

        [VL.Core.CompilerServices.CreateDefaultAttribute]
        public static VLCircle CreateDefault()
        {
			// The value comes straight from the Empty static member, so every default circle
			// starts as whatever Empty holds.
			var Output_Out = VLCircle.Empty;
            return Output_Out;
        }
        #endregion CreateDefault
	}
}
