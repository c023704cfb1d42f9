/*
 * Non-generic visitor with a void Visit overload for each symbol kind, matching the generic
 * IPatchVisitor<T> member for member. The argument's compile-time type picks the overload, so
 * specific regions reach their own overloads before the general Region one.
 */
using System;

namespace VL.Lang.Symbols
{
    public interface ISymbolVisitor
    {
        void Visit(Constant constant);
        void Visit(Pad pad);
        void Visit(Pin pin);
        void Visit(OperationApplication operation);
        void Visit(Link link);
        void Visit(ProcessApplication process);
        void Visit(HigherOrderRegion region);
        void Visit(ForLoopRegion region);
        void Visit(ForEachLoopRegion region);
        void Visit(IfElseRegion region);
        void Visit(VectorRegion region);
        void Visit(Region region);
        void Visit(Patch patch);
        void Visit(Layer layer);
        void Visit(ProductTypeField productTypeField);
        void Visit(Type type);
    }
}
