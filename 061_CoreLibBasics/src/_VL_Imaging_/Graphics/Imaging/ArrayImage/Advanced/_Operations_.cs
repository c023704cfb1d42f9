/*
 * Provides the default ArrayImage for any struct element type T, taken from the static
 * ArrayImage<T>.Default, so each closed type T has its own default; obsolete-member warnings are
 * off for the file.
 */
#pragma warning disable CS0618

using System;
using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using VL.Core;
using VL.Core.CompilerServices;
using VideoHoldLatestCopy = VL.Lib.Basics.Imaging.HoldLatestCopy;
using IVideoImage = VL.Lib.Basics.Imaging.IImage;

namespace _VL_Imaging_.Graphics.Imaging.ArrayImage.Advanced
{
    [Serializable]
    [ElementAttribute(TracingId = 43032U)]
	public static class _Operations_
	{
        #region CreateDefault
        
        [VL.Core.CompilerServices.CreateDefaultAttribute]
        public static VL.Lib.Basics.Imaging.ArrayImage<T> CreateDefault<T>() where T : struct
        {
			var Output_Out = VL.Lib.Basics.Imaging.ArrayImage<T>.Default;
            return Output_Out;
        }
        #endregion CreateDefault
	}
}
