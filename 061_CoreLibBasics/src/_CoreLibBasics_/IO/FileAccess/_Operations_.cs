/*
 * Supplies the default System.IO.FileAccess value: CreateDefault returns a static field that
 * CompilationHelper.Deserialize fills once, from the text "Read", when the class is initialized.
 */
using System;
using VL.Core;
using VL.Core.CompilerServices;
using System.IO;

namespace _CoreLibBasics_.IO.FileAccess
{
	[Serializable]
	[Element(TracingId = 32101u)]
	public static class _Operations_
	{
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
		[CreateDefault]
		public static global::System.IO.FileAccess CreateDefault()
		{
			// Every call returns that cached field, so nothing is deserialized per call.
			global::System.IO.FileAccess @out = ____slot_T2xSaEa2dULLRUAdQqNniR0;
			return @out;
		}
		private static global::System.IO.FileAccess ____slot_T2xSaEa2dULLRUAdQqNniR0 = CompilationHelper.Deserialize<global::System.IO.FileAccess>("Read");
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
	}
}
