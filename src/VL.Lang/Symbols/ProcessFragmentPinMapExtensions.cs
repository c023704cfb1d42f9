using System.Collections.Generic;
using System.Linq;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// Missing helper of VL.Lang, written from its caller (SpecializedProcessDefinitionSymbol.FragmentPinMap): maps each
    /// pin of the process's fragment operations to the process pin of the same name and direction.
    /// </summary>
    public static class ProcessFragmentPinMapExtensions
    {
        public static Dictionary<IPinDefinitionSymbol, IPinDefinitionSymbol> GetFragmentPinMap(this IProcessDefinitionSymbol process)
        {
            var map = new Dictionary<IPinDefinitionSymbol, IPinDefinitionSymbol>();
            foreach (var fragment in process.Operations)
            {
                foreach (var pin in fragment.Inputs)
                    if (process.Inputs.FirstOrDefault(p => p.Name == pin.Name) is { } processPin)
                        map[pin] = processPin;
                foreach (var pin in fragment.Outputs)
                    if (process.Outputs.FirstOrDefault(p => p.Name == pin.Name) is { } processPin)
                        map[pin] = processPin;
            }
            return map;
        }
    }
}
