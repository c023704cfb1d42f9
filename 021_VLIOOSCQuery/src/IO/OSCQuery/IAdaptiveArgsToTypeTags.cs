using System;
using System.Numerics;

using Stride.Core.Mathematics;

using VL.OSCQuery;
using VL.OSC;
namespace _VL_IO_OSCQuery_.IO.OSCQuery
{
	/// <summary>
	/// Adaptive contract: each argument type T supplies a static ArgsToTypeTags, so the OSC type
	/// tag string is resolved per type at compile time rather than through a runtime switch.
	/// </summary>
	[VL.AppServices.CompilerServices.AdaptiveInterface]
	public interface IAdaptiveArgsToTypeTags<T>
	{
		// net48 has no static abstract interface members: the implementing struct holds this member
		// as a static method, found by VL.OSCQuery.Adaptive.
		// [VL.AppServices.CompilerServices.Element(DocumentId = "FWNP4Bg2ZE9K9Y46KxjftG", PersistentId = "KZbZqimSNvjNZBl8hW2FkG", Name ="ArgsToTypeTags"), VL.Core.CompilerServices.Name("ArgsToTypeTags"), VL.Core.Import.Category("IO.OSCQuery"), VL.Core.Import.Smell(VL.Core.SymbolSmell.Primary | VL.Core.SymbolSmell.Hidden)]
		// static abstract void ArgsToTypeTags ([VL.Core.Import.Pin(Name = "Args")] T Args_In, [VL.Core.Import.Pin(Name = "TypeTag")] out System.String TypeTag_Out);
	}
}
