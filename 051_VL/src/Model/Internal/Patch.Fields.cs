/*
 * Per-patch state kept beside the inherited element data: participating element ids, generic and
 * debug flags, explicit type parameter names, pin sort mode and the patch name.
 */
using System.Collections.Immutable;
using VL.Lang.Symbols;
#pragma warning disable 1591

namespace VL.Model.Internal
{
    partial class Patch
    {
        private readonly ImmutableHashSet<uint> participatingElements;

        private readonly bool isGeneric;

        private readonly ImmutableArray<string> explicitTypeParameters;

        private readonly bool sortPinsByX;

        private readonly bool isDebug;

        private readonly NameAndVersion name;
    }
    

    #pragma warning restore 1591
}
