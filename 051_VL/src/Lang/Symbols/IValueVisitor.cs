/*
 * Visitor returning T for each value kind; primitive values are split by their Numeric or
 * StringType type, which is passed alongside.
 */
namespace VL.Lang.Symbols
{
    public interface IValueVisitor<out T>
    {
        T Visit(IPrimitiveValue value, Numeric type);
        T Visit(IPrimitiveValue value, StringType type);
        T Visit(IProductValue value);
        T Visit(IEnumValue value);
        T Visit(IArrayValue value);
        T Visit(IFuncValue value);
        T Visit(IForeignValue value);
    }
}
