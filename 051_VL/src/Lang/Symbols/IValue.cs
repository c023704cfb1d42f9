/*
 * Value that knows its concrete type and dispatches itself to an IValueVisitor.
 */
namespace VL.Lang.Symbols
{
    public interface IValue
    {
        ConcreteType Type { get; }

        T Dispatch<T>(IValueVisitor<T> visitor);
    }
}
