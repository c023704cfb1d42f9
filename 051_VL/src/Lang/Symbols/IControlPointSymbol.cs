/*
 * Describes a data hub symbol that adds its control point's Alignment, which is a border side or
 * None.
 */
using VL.Model;
using VL.Core;

namespace VL.Lang.Symbols
{
    public interface IControlPointSymbol : IDataHubSymbol
    {
        Alignment Alignment { get; }
    }
}
