/*
 * Contract that maps a PatchSymbol to a Microsoft.Cci ILocation.
 */
using Microsoft.Cci;
using VL.Lang.Symbols;
using VL.Lang.Symbols.Backend;

namespace VL.Lang.Platforms.CIL.Cci
{
	public interface ILocationProvider
	{
		ILocation GetLocation(PatchSymbol symbol);
	}
}
