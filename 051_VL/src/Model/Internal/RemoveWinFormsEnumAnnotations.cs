/*
 * For pins on nodes that have both a default value and a type annotation whose last category full
 * name is System.Windows.Forms, removes the annotation but keeps the default value; all other pins
 * stay as they are.
 */
namespace VL.Model.Internal
{
    sealed class RemoveWinFormsEnumAnnotations : ConverterBase
    {
        public RemoveWinFormsEnumAnnotations(System.Version version, System.Collections.Immutable.ImmutableDictionary<string, System.Type> typeMap) : base(version, typeMap)
        {
        }

        internal override Document Convert(Document doc)
        {
            return doc.UpdateDescendents<Document, Pin>((pin, parent) =>
            {
                return (parent is Node && pin.DefaultValue != null && pin.TypeAnnotation != null) 
                    && (pin.TypeAnnotation as TypeReference) is TypeReference c
                    && c.LastCategoryFullName == "System.Windows.Forms"
                    ? pin.WithTypeAnnotation(null) : pin;
            }, null);
        }
    }
}
