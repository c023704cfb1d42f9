/*
 * Fills in a default for the Format pin of SkiaTexture nodes. When a pin named Format has a null
 * Value and its parent is a Node whose reference name part is SkiaTexture, it gets a
 * CompileTimeValue default of R16G16B16A16_Float.
 */
using System.Collections.Immutable;

namespace VL.Model.Internal
{
    /// <summary>
    /// Replaces null Format pins with `PixelFormat.R16G16B16A16_Float` for the `SkiaTexture` node.
    /// </summary>
    internal class SkiaTextureDefaultValueConverter : ConverterBase
    {
        public SkiaTextureDefaultValueConverter(Version version, ImmutableDictionary<string, Type> typeMap) : base(version, typeMap)
        {
        }

        internal override Document Convert(Document doc)
        {
            return doc.UpdateDescendents<Document, Pin>((p, parent) =>
            {
                if (p.Name == "Format" && p.Value == null &&
                    parent is Node n && n.NodeReference.Name.NamePart == "SkiaTexture")
                {
                    return p.WithDefaultValue(new CompileTimeValue("R16G16B16A16_Float"));
                }
                // Returning the same pin instance leaves every other pin as it was.
                return p;
            });
        }
    }
}
