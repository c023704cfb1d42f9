/*
 * A pin choice that matches a Pin by exact name, by pin direction, and optionally by data type.
 * ResolveMany looks pins up by name in the scope and keeps only those that pass Matches.
 */
using System.Collections.Generic;
using System.Linq;

namespace VL.Lang.Symbols
{
    public class PinReference : Choice, ISymbolReference<Pin>
    {
        public TypeReference<ConcreteType> DataTypeReference { get; set; }

        public PinReference(string name)
            : base(ChoiceKind.AnyPin, name)
        {
        }

        public PinReference(PinReference other)
            : base(other)
        {
            // Copies the reference to the same DataTypeReference object, so the clone and the
            // original share one type reference.
            this.DataTypeReference = other.DataTypeReference;
        }

        public override object Clone()
        {
            return new PinReference(this);
        }

        private bool KindMatches(Pin pin)
        {
            // Unset and AnyPin accept both directions; any other kind rejects every pin.
            switch (this.Kind)
            {
                case ChoiceKind.AnyPin:
                case ChoiceKind.Unset: 
                    return true;
                case ChoiceKind.InputPin: 
                    return pin.IsInput;
                case ChoiceKind.OutputPin: 
                    return pin.IsOutput;
                default: 
                    return false;
            }
        }

        public bool Matches(Pin pin, IResolver scope)
        {       
            return this.Name == pin.Name
                && KindMatches(pin)
                && (this.DataTypeReference == null || DataTypeReference.Matches(pin.Type as ConcreteType));
        }

        public IEnumerable<Pin> ResolveMany(IResolver scope)
        {
            return scope.ResolveByName<Pin>(Name).Where(p => Matches(p, scope)).Memoize();
        }
    }
}
