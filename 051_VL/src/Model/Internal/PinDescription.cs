/*
 * Describes a pin by name, optional required kind flags and optional type. The Pin overload also
 * checks the type annotation with object.Equals; the PinReference overload checks only the name
 * and the flags. When kind flags or type are null, that part of the check is skipped. To leaves
 * the kind null, and the converter then writes new pin choices as InputPin.
 */
using System;
namespace VL.Model.Internal
{
    public struct PinDescription
    {
        public string Name;
        public ElementKind? NeededKindFlags;
        public TypeReference TypeReference;

        public PinDescription(string name, ElementKind? neededKindFlags, TypeReference typeReference = null)
        {
            Name = name;
            NeededKindFlags = neededKindFlags;
            TypeReference = typeReference;
        }

        internal bool Matches(Pin pin)
        {
            // The pin's kind must carry the needed flags, checked with HasFlagFast.
            return pin.Name == Name
                && (!NeededKindFlags.HasValue || pin.Kind.HasFlagFast(NeededKindFlags.Value))
                && (this.TypeReference == null || object.Equals(pin.TypeAnnotation, this.TypeReference));
        }

        internal bool Matches(PinReference pin)
        {
            return (string)pin.Name == Name
                && (!NeededKindFlags.HasValue || pin.Kind.HasFlagFast(NeededKindFlags.Value));
        }

        public static PinDescription From(string name, ElementKind? neededKindFlags = null)
        {
            return new PinDescription(name, neededKindFlags);
        }

        public static PinDescription To(string name)
        {
            return new PinDescription(name, default);
        }
    }
}
