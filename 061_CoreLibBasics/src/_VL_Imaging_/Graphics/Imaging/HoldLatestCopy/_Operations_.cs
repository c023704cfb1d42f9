/*
 * Constructs a HoldLatestCopy that starts out holding the default image from the Image operations,
 * so it holds a value from the moment it is created.
 */
#pragma warning disable CS0618

using System;
using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using VL.Core;
using VL.Core.CompilerServices;
using VideoHoldLatestCopy = VL.Lib.Basics.Imaging.HoldLatestCopy;
using IVideoImage = VL.Lib.Basics.Imaging.IImage;

namespace _VL_Imaging_.Graphics.Imaging.HoldLatestCopy
{
    [Serializable]
    [ElementAttribute(TracingId = 43032U)]
	public static class _Operations_
	{
        #region Constructor

        [VL.Core.CompilerServices.CreateNewAttribute]
        public static VideoHoldLatestCopy __Create__(VL.Core.NodeContext Node_Context_In)
        {
			// Throws InsufficientExecutionStackException when too little stack is left, stopping
			// deeply nested construction before the stack overflows.
			RuntimeHelpers.EnsureSufficientExecutionStack();
            Node_Context_In = Node_Context_In.WithIsImmutable(false);
            var ImmutableImage_Out = _VL_Imaging_.Graphics.Imaging.Image._Operations_.CreateDefault();
            var Output_Out = new VL.Lib.Basics.Imaging.HoldLatestCopy(ImmutableImage_Out);
            return Output_Out;
        }
        #endregion Constructor
	}
}
