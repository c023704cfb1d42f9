/*
 * Code element named after a type reference, which it keeps in an editable Reference property.
 */
using VL.Core.Collections;
using VL.Core.Model;
using VL.Lang.Symbols;

namespace VL.Lang.Model
{
    public class VLTypeReference : VLCodeElement
    {
        public EditableProperty<TypeReference> Reference { get; set; }

        public VLTypeReference(TypeReference reference) : base(reference.Name)
        {
            this.Reference = new EditableProperty<TypeReference>(nameof(Reference), reference);
        }
    }
}
