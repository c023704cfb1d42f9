/*
 * Gives every patch symbol kind a virtual Visit overload that upcasts its argument and calls the
 * overload for the next more general kind. Each call therefore climbs a chain that ends in
 * Visit(Symbol), which returns default(T). A subclass overrides only the levels it cares about.
 * For example, overriding Visit(Region) also catches ForLoopRegion, ForEachLoopRegion, LoopRegion,
 * IfElseRegion, VectorRegion and HigherOrderRegion arguments, unless a more specific override
 * stops the chain first.
 */
namespace VL.Lang.Symbols
{
    public class PatchVisitor<T> : IPatchVisitor<T>
    {
        public virtual T Visit(Symbol symbol)
        {
            // Root of every chain: when no override intervenes, any visit yields default(T), such
            // as null for reference types or 0 for int.
            return default(T);
        }

        public virtual T Visit(Constant constant)
        {
            // The cast picks the Pad overload at compile time, so the call moves up one level
            // instead of calling this same method again without end; every upcast below works the
            // same way.
            return Visit((Pad)constant);
        }

        public virtual T Visit(Pad pad)
        {
            return Visit((DataHub)pad);
        }
        
        public virtual T Visit(Pin pin)
        {
            return Visit((DataHub)pin);
        }

        public virtual T Visit(DataHub dataHub)
        {
            return Visit((Symbol)dataHub);
        }

        public virtual T Visit(OperationApplication operation)
        {
            return Visit((NodeApplication)operation);
        }

        public virtual T Visit(ProcessApplication process)
        {
            return Visit((NodeApplication)process);
        }

        public virtual T Visit(NodeApplication nodeApplication)
        {
            return Visit((NodeInNode)nodeApplication);
        }

        public virtual T Visit(HigherOrderRegion region)
        {
            return Visit((Region)region);
        }

        public virtual T Visit(LoopRegion region)
        {
            return Visit((Region)region);
        }

        public virtual T Visit(VectorRegion region)
        {
            return Visit((Region)region);
        }

        public virtual T Visit(Link link)
        {
            return Visit((Symbol)link);
        }

        public virtual T Visit(ForLoopRegion region)
        {
            return Visit((LoopRegion)region);
        }

        public virtual T Visit(ForEachLoopRegion region)
        {
            return Visit((LoopRegion)region);
        }

        public virtual T Visit(IfElseRegion region)
        {
            return Visit((Region)region);
        }

        public virtual T Visit(Region region)
        {
            return Visit((NodeInNode)region);
        }

        public virtual T Visit(NodeInNode node)
        {
            return Visit((Symbol)node);
        }

        public virtual T Visit(Patch patch)
        {
            return Visit((Symbol)patch);
        }

        public virtual T Visit(Layer layer)
        {
            return Visit((Symbol)layer);
        }

        public virtual T Visit(Type type)
        {
            return Visit((Symbol)type);
        }

        public virtual T Visit(ProductTypeField productTypeField)
        {
            return Visit((Symbol)productTypeField);
        }
    }
}
