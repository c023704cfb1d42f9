/*
 * Removes the NuGet dependencies with package id VL.Lang from the document's direct children;
 * dependencies nested deeper are not searched.
 */
using System.Collections.Immutable;

namespace VL.Model.Internal
{
    class RemoveVLLangDependencies : ConverterBase
    {
        public RemoveVLLangDependencies(System.Version version, ImmutableDictionary<string, System.Type> typeMap) : base(version, typeMap)
        {
        }

        internal override Document Convert(Document doc)
        {
            var before = doc.Children;
            var after = before.RemoveAll(e => e is NugetDependency d && d.PackageId == "VL.Lang");
            return before != after ? doc.WithChildren(after) : doc;
        }
    }
}
