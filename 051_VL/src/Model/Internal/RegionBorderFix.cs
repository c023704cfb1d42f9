/*
 * Sets every canvas in the document to borders-not-checked with WithBordersChecked(false),
 * whatever its parent or its current value.
 */
using System.Collections.Immutable;

namespace VL.Model.Internal
{
    class RegionBorderFix : ConverterBase
    {
        public RegionBorderFix(System.Version version, ImmutableDictionary<string, System.Type> typeMap) : base(version, typeMap)
        {
        }

        internal override Document Convert(Document doc)
        {
            return doc.UpdateDescendents<Document, Canvas>(ConvertCanvas, default);
        }

        private Canvas ConvertCanvas(Canvas c, Compound parent)
        {
            c = c.WithBordersChecked(false);
            return c;
        }
    }
}
