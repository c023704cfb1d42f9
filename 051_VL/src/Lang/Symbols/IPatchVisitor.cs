/*
 * Visitor returning a T for each patch symbol kind, from constants, pads, pins and links through
 * applications, regions, patches, layers, product-type fields and types. The out modifier makes it
 * covariant in T.
 */
namespace VL.Lang.Symbols
{
    public interface IPatchVisitor<out T>
    {
        T Visit(Constant constant);
        T Visit(Pad pad);
        T Visit(Pin pin);
        T Visit(OperationApplication operation);
        T Visit(Link link);
        T Visit(ProcessApplication process);
        T Visit(HigherOrderRegion region);
        T Visit(ForLoopRegion region);
        T Visit(ForEachLoopRegion region);
        T Visit(IfElseRegion region);
        T Visit(VectorRegion region);
        T Visit(Region region);
        T Visit(Patch patch);
        T Visit(Layer layer);
        T Visit(ProductTypeField productTypeField);
        T Visit(Type type);
    }
}
