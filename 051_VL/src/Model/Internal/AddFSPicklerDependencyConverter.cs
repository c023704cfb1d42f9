/*
 * Adds a NuGet dependency on VL.Serialization.FSPickler, at the current version, to a document in
 * one case: a node anywhere in it references the System.Serialization.Volatile category and no
 * such dependency exists yet. Every other document passes through the base converter unchanged.
 */
using ImmutableObjectGraph;
using System;
using System.Collections.Immutable;
using System.Linq;
using VL.Core;
using VL.Lib.Collections;

namespace VL.Model.Internal
{
    internal class AddFSPicklerDependencyConverter : Model.Internal.ConverterBase
    {
        public AddFSPicklerDependencyConverter(Version version, ImmutableDictionary<string, Type> typeMap)
            : base(version, typeMap)
        {
        }

        internal override Document Convert(Document doc)
        {
            if (doc.GetDescendents().OfType<Node>().Any(n => n.NodeReference.LastCategoryFullName == "System.Serialization.Volatile"))
            {
                var nugetDependency = doc.Children.OfType<NugetDependency>();
                // Location is compared case-insensitively, so an existing reference in any casing
                // prevents a duplicate.
                if (!nugetDependency.Any(d => String.Equals(d.Location, "VL.Serialization.FSPickler", StringComparison.OrdinalIgnoreCase)))
                {
                    return doc.AddChild(
                        NugetDependency.Create("VL.Serialization.FSPickler", version: VersionUtils.Current)
                        );
                }
            }

            return base.Convert(doc);
        }
    }
}
