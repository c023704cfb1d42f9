using Microsoft.Cci;
using System.Runtime.CompilerServices;
using VL.Lang.Symbols;

namespace VL.Lang.Platforms.CIL.Cci
{
    /// <summary>
    /// A field storing any kind of pin value.
    /// Useful to be able to read the value via reflection from the extern definition.
    /// The static constructor sets it to the actual value found in the VL document.
    /// </summary>
    class PinValueFieldDefinition : Microsoft.Cci.MutableCodeModel.FieldDefinition
    {
        public readonly IEmittedTypeDefinition ContainingEmittedType;
        public readonly IPinSymbol Pin;

        public PinValueFieldDefinition(IEmittedTypeDefinition containingEmittedType, IPinSymbol pin, ITypeReference type)
        {
            var host = containingEmittedType.Host;
            ContainingTypeDefinition = ContainingEmittedType = containingEmittedType;
            Pin = pin;
            Type = type;
            InternFactory = host.InternFactory;
            // The double underscore prefix and the unique name keep this field apart from the
            // other members of the type.
            Name = containingEmittedType.NameProvider.GetUniqueName("__" + pin.GetNameForTextualCode());
            IsReadOnly = true;
            IsStatic = true;
            Visibility = TypeMemberVisibility.Public;
        }
    }
}
