using System;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// Not used by VL itself
    /// </summary>
    public class ReferenceProvider : IReferenceProvider
    {
        public Model.TypeReference CreateReference(IConcreteTypeSymbol type, ISymbolSource scope)
        {
            throw new NotImplementedException();
        }
    }
}
