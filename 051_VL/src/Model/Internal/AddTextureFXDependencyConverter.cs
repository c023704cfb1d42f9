/*
 * Adds a NuGet dependency on VL.Stride.TextureFX, at the current version, to a document that
 * already depends on VL.Stride but not on TextureFX. The document returned by AddChild is the
 * result, and every other document goes through the base converter unchanged.
 */
using ImmutableObjectGraph;
using System;
using System.Collections.Immutable;
using System.Linq;
using VL.Core;
using VL.Lib.Collections;

namespace VL.Model.Internal
{
    internal class AddTextureFXDependencyConverter : Model.Internal.ConverterBase
    {
        public AddTextureFXDependencyConverter(Version version, ImmutableDictionary<string, Type> typeMap)
            : base(version, typeMap)
        {
        }

        internal override Document Convert(Document doc)
        {
            // Only direct children of the document are checked, so dependencies nested deeper do
            // not count.
            var nugetDependency = doc.Children.OfType<NugetDependency>();
            if (nugetDependency.Any(d => string.Equals(d.Location, "VL.Stride", StringComparison.OrdinalIgnoreCase)))
            {
                if (!nugetDependency.Any(d => string.Equals(d.Location, "VL.Stride.TextureFX", StringComparison.OrdinalIgnoreCase)))
                {
                    return doc.AddChild(
                        NugetDependency.Create("VL.Stride.TextureFX", version: VersionUtils.Current)
                        );
                }
            }

            return base.Convert(doc);
        }
    }
}
