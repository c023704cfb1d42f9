using System;
using System.Numerics;

using Stride.Core.Mathematics;


using VL.OSCQuery;
using VL.OSC;
namespace _VL_IO_OSCQuery_.IO.OSCQuery
{
	/// <summary>
	/// Adaptive contract letting each argument type T report its default value as an object array,
	/// one entry per OSC argument published by the query service.
	/// </summary>
	[VL.AppServices.CompilerServices.AdaptiveInterface]
	public interface IAdaptiveArgsToValue<T>
	{
		// net48 has no static abstract interface members: the implementing struct holds this member
		// as a static method, found by VL.OSCQuery.Adaptive.
		// [VL.AppServices.CompilerServices.Element(DocumentId = "FWNP4Bg2ZE9K9Y46KxjftG", PersistentId = "NymWOvisZvhP13gVW43efC", Name ="ArgsToValue"), VL.Core.CompilerServices.Name("ArgsToValue"), VL.Core.Import.Category("IO.OSCQuery"), VL.Core.Import.Smell(VL.Core.SymbolSmell.Primary | VL.Core.SymbolSmell.Hidden)]
		// static abstract void ArgsToValue ([VL.Core.Import.Pin(Name = "Args")] T Args_In, [VL.Core.Import.Pin(Name = "Default")] out System.Object[] Default_Out);
	}
}
