/*
 * Renames each patch in the document whose name part is exactly Destroy to Dispose and keeps its
 * version part. UpdateDescendents rewrites the patches, and patches with any other name come back
 * as they were.
 */
using ImmutableObjectGraph;
using System;
using System.Collections.Immutable;
using NuGet.Versioning;
using VL.Core;

namespace VL.Model.Internal
{
    internal class ConvertDestroy : ConverterBase
    {
        public ConvertDestroy(Version version, ImmutableDictionary<string, Type> typeMap)
            : base(version, typeMap)
        {
        }

        internal override Document Convert(Document doc)
        {
            return doc.UpdateDescendents<Document, Patch>(ConvertPatch);
        }

        private static Patch ConvertPatch(Patch p, Compound parent)
        {
            if (p.Name.NamePart == "Destroy")
            {
                p = p.WithName(new NameAndVersion("Dispose", p.Name.VersionPart));
            }
            return p;
        }
    }
}
