/*
 * Value that wraps an arbitrary object of a foreign type.
 */
namespace VL.Lang.Symbols
{
    public interface IForeignValue : IValue
    {
        object Value { get; }
    }
}
