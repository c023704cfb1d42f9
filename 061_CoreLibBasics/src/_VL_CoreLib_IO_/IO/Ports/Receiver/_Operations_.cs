//Auto generated, do not edit manually

using System;
using System.Runtime.CompilerServices;

using VL.Core;
using VL.Core.CompilerServices;
using VL.Lib.Basics.Resources;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace _VL_CoreLib_IO_.IO.Ports.Receiver
{
	#pragma warning disable 1591

	[Serializable]
	[Element(TracingId = 25101)]
	public static partial class _Operations_
	{
		public static VL.Lib.IO.Ports.Receiver __RunReceiver(VL.Lib.IO.Ports.Receiver Input_In)
		{
			VL.Lib.Basics.Resources.IResourceProvider<System.IO.Ports.SerialPort> __Port_0__ = _CoreLibBasics_.System.Resources.Provider.Advanced._Operations_.CreateDefault<__WITNESS__, System.IO.Ports.SerialPort>();
			Input_In.Update(__Port_0__);
			
			var __IObservable_0__ = Input_In.Data;
			return Input_In;
		}
		
		struct __WITNESS__ : _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<System.IO.Ports.SerialPort>
		{
			public void CreateDefault(out System.IO.Ports.SerialPort Output)
			{
				System.IO.Ports.SerialPort defaultValue0 = CompilationHelper.DEFAULT<System.IO.Ports.SerialPort>();
				Output = defaultValue0;
			}
		}
		
		[VL.Core.CompilerServices.CreateNew]
		public static VL.Lib.IO.Ports.Receiver Create(NodeContext Node_Context)
		{
			RuntimeHelpers.EnsureSufficientExecutionStack();
			Node_Context = Node_Context.WithIsImmutable(false);
			VL.Lib.IO.Ports.Receiver receiver0 = new VL.Lib.IO.Ports.Receiver();
			
			return receiver0;
		}
	}
}
