/*
 * Defines a lookup that may map a categorizable symbol to a portable executable reference and an
 * alias. The shared NoAliasProvider instance finds neither for any symbol.
 */
using Microsoft.CodeAnalysis;

using MetadataReference = Microsoft.CodeAnalysis.MetadataReference;
using PortableExecutableReference = Microsoft.CodeAnalysis.PortableExecutableReference;

using VL.Core;
using VL.Lang.Symbols;

namespace VL.Lang.Platforms.Roslyn
{
    public abstract class AliasProvider
    {
        static public readonly AliasProvider NoAliasProvider = new DefaultAliasProvider();

        public abstract bool TryGetAlias(ICategorizableSymbol symbol, out PortableExecutableReference reference, out string alias);

        class DefaultAliasProvider : AliasProvider
        {
            public override bool TryGetAlias(ICategorizableSymbol symbol, out PortableExecutableReference reference, out string alias)
            {
                // Out parameters must be assigned before returning, so both are set to null and
                // the result is false.
                reference = null;
                alias = null;
                return false;
            }
        }
    }
}
