/*
 * Declares a binding contract without type parameters, so a binding can be updated from an
 * OSCQuery server, an untyped reactive channel and a resolved binding model.
 */
using Stride.Core.Mathematics;
using VL.Lib.Reactive;
using VRC.OSCQuery;
using VL.OSCQuery;
using VL.OSC;
namespace _VL_IO_OSCQuery_.IO.OSCQuery
{
	[VL.AppServices.CompilerServices.Element(DocumentId = "FWNP4Bg2ZE9K9Y46KxjftG", PersistentId = "IhnUohxkhIANp3p7gzEPbG", Name = "IOSCQueryBinding (NonGeneric)"), VL.Core.CompilerServices.Name("IOSCQueryBinding (NonGeneric)"), VL.Core.Import.Smell(VL.Core.SymbolSmell.Internal)]
	public interface IOSCQueryBinding_NonGeneric_I : VL.Core.IVLObject
	{
		/// <summary>
		/// The returned binding is marked as a state pin, so callers keep whatever Update returns
		/// rather than the instance it was called on.
		/// </summary>
		[VL.AppServices.CompilerServices.Element(DocumentId = "FWNP4Bg2ZE9K9Y46KxjftG", PersistentId = "LLe24ZVJk9DM1vBXU2lXnp", Name = "Update"), VL.Core.CompilerServices.ShowCategory(true), VL.Core.Import.Smell(VL.Core.SymbolSmell.Internal)]
		[return: VL.Core.Import.Pin(IsState = true)] 
		IOSCQueryBinding_NonGeneric_I Update ([VL.Core.Import.Pin(Name = "Input")] OSCQueryServer_C Input_In, [VL.Core.Import.Pin(Name = "Channel")] VL.Lib.Reactive.IChannel Channel_In, [VL.Core.Import.Pin(Name = "Model")] ResolvedBindingModel_R Model_In);
	}
}
