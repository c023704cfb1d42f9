/*
 * Supplies the default image for the IImage type, ImageExtensions.Default, which HoldLatestCopy
 * creation also uses as its initial value; obsolete-member warnings are off for the file.
 */
#pragma warning disable CS0618

using System;
using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using VL.Core;
using VL.Core.CompilerServices;
using VideoHoldLatestCopy = VL.Lib.Basics.Imaging.HoldLatestCopy;
using IVideoImage = VL.Lib.Basics.Imaging.IImage;

namespace _VL_Imaging_.Graphics.Imaging.Image
{
    [Serializable]
    [ElementAttribute(TracingId = 43032U)]
	public static class _Operations_
	{
        #region CreateDefault
        
        [VL.Core.CompilerServices.CreateDefaultAttribute]
        public static IVideoImage CreateDefault()
        {
			var Output_Out = VL.Lib.Basics.Imaging.ImageExtensions.Default;
            return Output_Out;
        }
        #endregion CreateDefault
	}
}
