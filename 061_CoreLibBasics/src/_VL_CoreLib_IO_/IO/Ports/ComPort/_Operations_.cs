//Auto generated, do not edit manually

using System;
using System.Runtime.CompilerServices;

using VL.Core;
using VL.Core.CompilerServices;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace _VL_CoreLib_IO_.IO.Ports.ComPort
{
	#pragma warning disable 1591

	[Serializable]
	[Element(TracingId = 25101)]
	public static class _Operations_
	{
		[VL.Core.CompilerServices.CreateDefault]
		public static VL.Lib.IO.Ports.ComPort CreateDefault()
		{
			VL.Lib.IO.Ports.ComPort comPort0 = VL.Lib.IO.Ports.ComPort.CreateDefault();
			
			return comPort0;
		}
	}
}
