using System;
using System.Numerics;

using Stride.Core.Mathematics;
using VRC.OSCQuery;
using VL.OSCQuery;
using VL.OSC;
namespace _VL_IO_OSCQuery_.IO.OSCQuery
{
	/// <summary>
	/// Adaptive contract: each channel type T produces value ranges for the query service, so range
	/// handling is chosen statically per type.
	/// </summary>
	[VL.AppServices.CompilerServices.AdaptiveInterface]
	public interface IAdaptiveToRanges<T>
	{
		/// <summary>
		/// Count is passed in alongside the channel, so an implementation can size the returned
		/// range array from it instead of inspecting the channel.
		/// </summary>
		// net48 has no static abstract interface members: the implementing struct holds this member
		// as a static method, found by VL.OSCQuery.Adaptive.
		// [VL.AppServices.CompilerServices.Element(DocumentId = "FWNP4Bg2ZE9K9Y46KxjftG", PersistentId = "RLLaf8YOi7nM2YEQP5npOA", Name ="ToRanges"), VL.Core.CompilerServices.Name("ToRanges"), VL.Core.Import.Category("IO.OSCQuery"), VL.Core.Import.Smell(VL.Core.SymbolSmell.Primary | VL.Core.SymbolSmell.Hidden)]
		// static abstract void ToRanges ([VL.Core.Import.Pin(Name = "Count")] int Count_In, [VL.Core.Import.Pin(Name = "Channel")] T Channel_In, [VL.Core.Import.Pin(Name = "Ranges")] out VRC.OSCQuery.Range[] Ranges_Out);
	}
}
