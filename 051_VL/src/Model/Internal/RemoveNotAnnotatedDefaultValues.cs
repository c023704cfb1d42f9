/*
 * Clears the default value of every pin whose direct parent is a Patch and that has a default
 * value but no type annotation; node pins and annotated pins keep theirs.
 */
using System.Collections.Immutable;

namespace VL.Model.Internal
{
    sealed class RemoveNotAnnotatedDefaultValues : ConverterBase
    {
        public RemoveNotAnnotatedDefaultValues(System.Version version, ImmutableDictionary<string, System.Type> typeMap) : base(version, typeMap)
        {
        }

        internal override Document Convert(Document doc)
        {
            return doc.UpdateDescendents<Document, Pin>((pin, parent) =>
            {
                return (parent is Patch && pin.DefaultValue != null && pin.TypeAnnotation == null) ? pin.WithDefaultValue(null) : pin;
            }, null);
        }
    }
}
