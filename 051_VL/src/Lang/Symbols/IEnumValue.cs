/*
 * Enum value that carries its underlying primitive value.
 */
namespace VL.Lang.Symbols
{
    public interface IEnumValue : IValue
    {
        IPrimitiveValue Value { get; }
    }
}
