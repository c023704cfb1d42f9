//Auto generated, do not edit manually

using System;
using System.Runtime.CompilerServices;

using VL.Core;
using VL.Core.CompilerServices;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace _VL_CoreLib_IO_.IO.Ports.Sender
{
	#pragma warning disable 1591

	[Serializable]
	[Element(TracingId = 25101)]
	public static partial class _Operations_
	{
		[VL.Core.CompilerServices.CreateNew]
		public static VL.Lib.IO.Ports.Sender Create(NodeContext Node_Context_In)
		{
			RuntimeHelpers.EnsureSufficientExecutionStack();
			Node_Context_In = Node_Context_In.WithIsImmutable(false);
			VL.Lib.IO.Ports.Sender sender0 = new VL.Lib.IO.Ports.Sender(Node_Context_In);
			
			return sender0;
		}
	}
}
