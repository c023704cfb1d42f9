/*
 * Provides value-side counterparts of the type walkers, plus a plain symbol visitor.
 * ValueVisitor<T> climbs from each value kind to Visit(IValue), which returns default(T).
 * ValueTraverser hands a private Dispatcher to a value's Dispatch, and each callback forwards to a
 * Traverse overload. That overload calls a virtual TraverseChildren hook, which walks nested
 * values before running the IValue hook and returns false at the first nested traversal that
 * reports false. SymbolVisitor is a void visitor whose chains end in empty methods; its
 * Visit(IEnumerable<Symbol>) dispatches each symbol to this visitor in sequence.
 */
using System.Collections.Generic;

namespace VL.Lang.Symbols
{
    public class ValueVisitor<T> : IValueVisitor<T>
    {
        public virtual T Visit(IValue value)
        {
            return default(T);
        }

        public virtual T Visit(IPrimitiveValue value)
        {
            return Visit((IValue)value);
        }

        /// <summary>
        /// The type argument is dropped here: numeric and string primitives both continue to
        /// Visit(IPrimitiveValue), so override this overload to act on the type.
        /// </summary>
        public virtual T Visit(IPrimitiveValue value, Numeric type)
        {
            return Visit(value);
        }

        public virtual T Visit(IPrimitiveValue value, StringType type)
        {
            return Visit(value);
        }

        public virtual T Visit(IProductValue value)
        {
            return Visit((IValue)value);
        }

        public virtual T Visit(IEnumValue value)
        {
            return Visit((IValue)value);
        }

        public virtual T Visit(IArrayValue value)
        {
            return Visit((IValue)value);
        }

        /// <summary>
        /// Function values count as foreign values in this visitor, so an override of
        /// Visit(IForeignValue) also receives them.
        /// </summary>
        public virtual T Visit(IFuncValue value)
        {
            return Visit((IForeignValue)value);
        }

        public virtual T Visit(IForeignValue value)
        {
            return Visit((IValue)value);
        }
    }

    public class ValueTraverser
    {
        private class Dispatcher : IValueVisitor<bool>
        {
            private readonly ValueTraverser traverser;

            public Dispatcher(ValueTraverser traverser)
            {
                this.traverser = traverser;
            }

            public bool Visit(IPrimitiveValue value, Numeric type)
            {
                return traverser.Traverse(value, type);
            }

            public bool Visit(IPrimitiveValue value, StringType type)
            {
                return traverser.Traverse(value, type);
            }

            public bool Visit(IProductValue value)
            {
                return traverser.Traverse(value);
            }

            public bool Visit(IEnumValue value)
            {
                return traverser.Traverse(value);
            }

            public bool Visit(IArrayValue value)
            {
                return traverser.Traverse(value);
            }

            public bool Visit(IFuncValue value)
            {
                return traverser.Traverse(value);
            }

            public bool Visit(IForeignValue value)
            {
                return traverser.Traverse(value);
            }
        }

        /// <summary>
        /// One dispatcher per traverser, shared by every nested Dispatch call during a walk.
        /// </summary>
        private readonly Dispatcher dispatcher;

        public ValueTraverser()
        {
            this.dispatcher = new Dispatcher(this);
        }

        public bool Traverse(IValue value)
        {
            return value.Dispatch(dispatcher);
        }

        /// <summary>
        /// Final hook of every value chain; returning true lets the walk continue with the next
        /// sibling.
        /// </summary>
        public virtual bool TraverseChildren(IValue value)
        {
            return true;
        }

        public bool Traverse(IPrimitiveValue value, Numeric type)
        {
            return TraverseChildren(value, type);
        }

        public bool Traverse(IPrimitiveValue value, StringType type)
        {
            return TraverseChildren(value, type);
        }

        public virtual bool TraverseChildren(IPrimitiveValue value, Numeric type)
        {
            return TraverseChildren(value);
        }

        public virtual bool TraverseChildren(IPrimitiveValue value, StringType type)
        {
            return TraverseChildren(value);
        }

        public virtual bool TraverseChildren(IPrimitiveValue value)
        {
            return TraverseChildren((IValue)value);
        }

        public bool Traverse(IProductValue value)
        {
            return TraverseChildren(value);
        }

        /// <summary>
        /// Fields are traversed in order before the product's own IValue hook runs. For a product
        /// with fields a and b, a false from a skips both b and the hook, and false is returned to
        /// the caller.
        /// </summary>
        public virtual bool TraverseChildren(IProductValue value)
        {
            foreach (var field in value.Fields)
                if (!Traverse(field))
                    return false;
            return TraverseChildren((IValue)value);
        }

        public bool Traverse(IForeignValue value)
        {
            return TraverseChildren(value);
        }

        public virtual bool TraverseChildren(IForeignValue value)
        {
            return TraverseChildren((IValue)value);
        }

        public bool Traverse(IEnumValue value)
        {
            return TraverseChildren(value);
        }

        public virtual bool TraverseChildren(IEnumValue value)
        {
            // The cast sends the enum's underlying value through Traverse(IValue) and so through
            // Dispatch with the shared dispatcher, before the enum's own IValue hook runs.
            if (!Traverse((IValue)value.Value))
                return false;
            return TraverseChildren((IValue)value);
        }

        public bool Traverse(IArrayValue value)
        {
            return TraverseChildren(value);
        }

        public virtual bool TraverseChildren(IArrayValue value)
        {
            // Elements are walked in order; an empty array goes straight to the IValue hook and,
            // by default, yields true.
            foreach (var element in value.Values)
                if (!Traverse(element))
                    return false;
            return TraverseChildren((IValue)value);
        }

        public bool Traverse(IFuncValue value)
        {
            return TraverseChildren(value);
        }

        /// <summary>
        /// Unlike ValueVisitor, function values here skip the IForeignValue hook and go straight to
        /// TraverseChildren(IValue), so an override of TraverseChildren(IForeignValue) does not see
        /// them.
        /// </summary>
        public virtual bool TraverseChildren(IFuncValue value)
        {
            return TraverseChildren((IValue)value);
        }
    }

    /// <summary>
    /// Without overrides every visit does nothing. DataHub, Link, NodeInNode, Patch, Layer, Type
    /// and ProductTypeField end their chains in empty methods, and no method here walks into child
    /// symbols.
    /// </summary>
    public class SymbolVisitor : ISymbolVisitor
    {
        public virtual void Visit(Constant constant)
        {
            Visit((Pad)constant);
        }

        public virtual void Visit(Pad pad)
        {
            Visit((DataHub)pad);
        }
        
        public virtual void Visit(Pin pin)
        {
            Visit((DataHub)pin);
        }

        public virtual void Visit(DataHub dataHub)
        {
        }

        public virtual void Visit(OperationApplication operation)
        {
            Visit((NodeApplication)operation);
        }

        public virtual void Visit(ProcessApplication process)
        {
            Visit((NodeApplication)process);
        }

        public virtual void Visit(NodeApplication nodeApplication)
        {
            Visit((NodeInNode)nodeApplication);
        }

        public virtual void Visit(HigherOrderRegion region)
        {
            Visit((Region)region);
        }

        public virtual void Visit(LoopRegion region)
        {
            Visit((Region)region);
        }

        public virtual void Visit(Link link)
        {
        }

        public virtual void Visit(ForLoopRegion region)
        {
            Visit((LoopRegion)region);
        }
        public virtual void Visit(ForEachLoopRegion region)
        {
            Visit((LoopRegion)region);
        }

        public virtual void Visit(VectorRegion region)
        {
            Visit((Region)region);
        }

        public virtual void Visit(IfElseRegion region)
        {
            Visit((Region)region);
        }

        public virtual void Visit(Region region)
        {
            Visit((NodeInNode)region);
        }

        public virtual void Visit(NodeInNode node)
        {
        }

        public virtual void Visit(Patch patch)
        {
        }

        public virtual void Visit(Layer layer)
        {
        }

        public virtual void Visit(Type type)
        {
        }

        public virtual void Visit(ProductTypeField productTypeField)
        {
        }

        public void Visit(IEnumerable<Symbol> symbols)
        {
            // Each symbol's Dispatch receives this visitor; there is no early stop, and an empty
            // sequence does nothing.
            foreach (var symbol in symbols)
                symbol.Dispatch(this);
        }
    }
}
