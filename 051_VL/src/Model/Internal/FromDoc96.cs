/*
 * For pins whose direct parent is a Patch, moves a comment into the summary and clears the
 * comment; pins under any other parent stay unchanged.
 */
using System.Collections.Immutable;

namespace VL.Model.Internal
{
    class FromDoc96 : ConverterBase
    {
        public FromDoc96(System.Version version, ImmutableDictionary<string, System.Type> typeMap) : base(version, typeMap)
        {
        }

        internal override Document Convert(Document doc)
        {
            return doc.UpdateDescendents<Document, Pin>(Convert, default);
        }

        private object Convert(Pin pin, Compound parent)
        {
            if (parent is Patch)
                return ConvertPin(pin);

            return pin;
        }

        private Pin ConvertPin(Pin pin)
        {
            if (pin.Comment is string c)
                return pin.WithComment(null).WithSummary(c);

            return pin;
        }
    }
}
