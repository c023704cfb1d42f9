/*
 * Void visitor over backend patch symbols with sixteen Visit overloads: constants, pins, six pad
 * kinds, operation applications, six region kinds and patches. Which overload runs depends on the
 * argument's compile-time type.
 */
using VL.Lang.Symbols;

namespace VL.Lang.Symbols.Backend
{
	public interface IPatchVisitor
	{
	   void Visit(Constant constant);
       void Visit(Pin pin);
       void Visit(ParameterPad pad);
       void Visit(RegionPad pad);
       void Visit(IterationPad pad);
       void Visit(AlivePad pad);
       void Visit(AccumulatorPad pad);
       void Visit(FieldPad pad);
       void Visit(OperationApplication operation);
       void Visit(NeutralRegion region);
       void Visit(AbstractionRegion region);
       void Visit(ForLoopRegion region);
       void Visit(ForEachLoopRegion region);
       void Visit(IfElseRegion region);
       void Visit(VectorRegion region);
       void Visit(Patch patch);
	}
}
