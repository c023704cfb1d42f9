//Auto generated, do not edit manually

using System;
using System.Runtime.CompilerServices;

using VL.Core;
using VL.Core.CompilerServices;
using VL.Lib.Basics.Resources;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace _VL_CoreLib_IO_.IO.Ports.SerialPort
{
	[Serializable]
	[Element(TracingId = 25101)]
	public static class _Operations_
	{
		#pragma warning disable
		
		static readonly VL.Lib.IO.Ports.ComPort __Port_Name0 = _VL_CoreLib_IO_.IO.Ports.ComPort._Operations_.CreateDefault();
		
		static readonly System.IO.Ports.StopBits __Stop_Bits1 = CompilationHelper.Deserialize<System.IO.Ports.StopBits>("One");
		#pragma warning restore
		
		public static VL.Lib.IO.Ports.SerialPort __RunSerialPort(VL.Lib.IO.Ports.SerialPort Input_In)
		{
			VL.Lib.IO.Ports.ComPort __Port_Name_0__ = __Port_Name0;
			int __Baud_Rate_0__ = 115200;
			int __Data_Bits_0__ = 8;
			System.IO.Ports.StopBits __Stop_Bits_0__ = __Stop_Bits1;
			System.IO.Ports.Parity __Parity_0__ = System.IO.Ports.Parity.None;
			System.IO.Ports.Handshake __Handshake_0__ = System.IO.Ports.Handshake.None;
			bool __Rts_Enable_0__ = false;
			bool __Dtr_Enable_0__ = false;
			bool __Discard_Null_0__ = false;
			bool __Break_Enable_0__ = false;
			VL.Lib.Basics.Resources.IResourceProvider<System.IO.Ports.SerialPort> __Port_0__ = Input_In.Update(__Port_Name_0__, __Baud_Rate_0__, __Data_Bits_0__, __Stop_Bits_0__, __Parity_0__, __Handshake_0__, __Rts_Enable_0__, __Dtr_Enable_0__, __Discard_Null_0__, __Break_Enable_0__);
			bool __IsOpen_0__ = Input_In.IsOpen;
			return Input_In;
		}
		
		[VL.Core.CompilerServices.CreateNew]
		public static VL.Lib.IO.Ports.SerialPort Create(NodeContext Node_Context)
		{
			RuntimeHelpers.EnsureSufficientExecutionStack();
			Node_Context = Node_Context.WithIsImmutable(false);
			VL.Lib.IO.Ports.SerialPort serialPort0 = new VL.Lib.IO.Ports.SerialPort();
			
			return serialPort0;
		}
	}
}
