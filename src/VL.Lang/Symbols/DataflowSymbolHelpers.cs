using System;
using System.Linq;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// Queries over the attributes of symbols, as the patched symbols use them.
    /// </summary>
    public static class DataflowSymbolHelpers
    {
        /// <summary>
        /// The [Obsolete(message, error)] the symbol carries (rebuilt from the attribute's arguments), or null.
        /// </summary>
        public static ObsoleteAttribute GetObsoleteAttribute(this ISymbol symbol, IPlatformTypes platformTypes)
        {
            var obsoleteType = platformTypes.ObsoleteAttribute;
            var attribute = symbol.Attributes.FirstOrDefault(a => a.AttributeClass != null && a.AttributeClass.Equals(obsoleteType));
            if (attribute is null)
                return null;
            var message = attribute.GetConstructorArgumentOrDefault<string>(0);
            var isError = attribute.GetConstructorArgumentOrDefault<bool>(1);
            return new ObsoleteAttribute(message, isError);
        }
    }
}
