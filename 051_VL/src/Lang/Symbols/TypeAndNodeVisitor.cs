/*
 * Supplies two ways to walk VL types and the node definitions they hold. TypeAndNodeVisitor<T>
 * adds node-definition overloads that climb from a specialized or unspecialized operation, or from
 * a process, to Visit(NodeDefinition), which returns default(T). TypeAndNodeTraverser pairs public
 * Traverse entry points with virtual TraverseChildren hooks. Traverse(Type) and
 * Traverse(NodeDefinition) hand one shared private Dispatcher to the symbol's Dispatch, and each
 * Dispatcher callback forwards to the matching Traverse overload, which calls a TraverseChildren
 * hook. Every step returns bool, and a false from any step ends the walk and is passed back up as
 * the overall result.
 */
using System;
using System.Collections.Generic;

namespace VL.Lang.Symbols
{
    public class TypeAndNodeVisitor<T> : TypeVisitor<T>, INodeDefinitionVisitor<T>
    {
        /// <summary>
        /// Specialized and unspecialized operations both fall through to the same
        /// Visit(OperationDefinition), so a subclass overrides one of these two only when it must
        /// treat the cases differently.
        /// </summary>
        public virtual T VisitUnspecialized(OperationDefinition operation)
        {
            return Visit(operation);
        }

        public virtual T VisitSpecialized(OperationDefinition operation)
        {
            return Visit(operation);
        }

        public virtual T Visit(OperationDefinition operation)
        {
            return Visit((NodeDefinition)operation);
        }

        public virtual T Visit(ProcessDefinition process)
        {
            return Visit((NodeDefinition)process);
        }

        /// <summary>
        /// End of the node chain: any node definition that no override handles yields default(T).
        /// </summary>
        public virtual T Visit(NodeDefinition node)
        {
            return default(T);
        }
    }

    public class TypeAndNodeTraverser
    {
        /// <summary>
        /// Adapter that receives the type and node-definition callbacks and forwards each one to
        /// the traverser it was built with, turning them into bool-returning Traverse calls; it
        /// holds no other state.
        /// </summary>
        private class Dispatcher : ITypeVisitor<bool>, INodeDefinitionVisitor<bool>
        {
            private readonly TypeAndNodeTraverser traverser;

            public Dispatcher(TypeAndNodeTraverser traverser)
            {
                this.traverser = traverser;
            }

            public bool Visit(NullType type)
            {
                return traverser.Traverse(type);
            }

            public bool VisitMutable(ProductType type)
            {
                return traverser.TraverseMutable(type);
            }

            public bool VisitImmutable(ProductType type)
            {
                return traverser.TraverseImmutable(type);
            }

            public bool Visit(ArrayType type)
            {
                return traverser.Traverse(type);
            }

            public bool Visit(Numeric type)
            {
                return traverser.Traverse(type);
            }

            public bool Visit(StringType type)
            {
                return traverser.Traverse(type);
            }

            public bool Visit(EnumType type)
            {
                return traverser.Traverse(type);
            }

            public bool Visit(FuncType type)
            {
                return traverser.Traverse(type);
            }

            public bool Visit(TypeParameter type)
            {
                return traverser.Traverse(type);
            }

            public bool VisitUnspecialized(OperationDefinition operation)
            {
                return traverser.TraverseUnspecialized(operation);
            }

            public bool VisitSpecialized(OperationDefinition operation)
            {
                return traverser.TraverseSpecialized(operation);
            }

            public bool Visit(ProcessDefinition process)
            {
                return traverser.Traverse(process);
            }

            public bool VisitMutable(InterfaceType type)
            {
                return traverser.TraverseMutable(type);
            }

            public bool VisitImmutable(InterfaceType type)
            {
                return traverser.TraverseImmutable(type);
            }

            public bool Visit(ForeignType type)
            {
                return traverser.Traverse(type);
            }
        }

        /// <summary>
        /// Built once in the constructor and reused by every nested Dispatch call in a walk.
        /// </summary>
        private readonly Dispatcher dispatcher;

        public TypeAndNodeTraverser()
        {
            this.dispatcher = new Dispatcher(this);
        }

        public bool Traverse(Type type)
        {
            return type.Dispatch(dispatcher);
        }

        public bool Traverse(IEnumerable<Type> types)
        {
            // Stops at the first type whose traversal returns false and reports false; an empty
            // sequence gives true.
            foreach (var type in types)
                if (!Traverse(type))
                    return false;
            return true;
        }

        public bool Traverse(NullType type)
        {
            return TraverseChildren(type);
        }

        public bool TraverseMutable(ProductType type)
        {
            return TraverseChildrenMutable(type);
        }

        public bool TraverseImmutable(ProductType type)
        {
            return TraverseChildrenImmutable(type);
        }

        /// <summary>
        /// These are internal, unlike the product-type variants, but like them both mutability
        /// cases meet in TraverseChildren(InterfaceType) unless a subclass overrides the Mutable or
        /// Immutable hook.
        /// </summary>
        internal bool TraverseMutable(InterfaceType type)
        {
            return TraverseChildrenMutable(type);
        }

        internal bool TraverseImmutable(InterfaceType type)
        {
            return TraverseChildrenImmutable(type);
        }

        public bool Traverse(ForeignType type)
        {
            return TraverseChildren(type);
        }

        public bool Traverse(ArrayType type)
        {
            return TraverseChildren(type);
        }

        public bool Traverse(Numeric type)
        {
            return TraverseChildren(type);
        }

        public bool Traverse(StringType type)
        {
            return TraverseChildren(type);
        }

        public bool Traverse(EnumType type)
        {
            return TraverseChildren(type);
        }

        public bool Traverse(FuncType type)
        {
            return TraverseChildren(type);
        }

        public bool Traverse(TypeParameter type)
        {
            return TraverseChildren(type);
        }

        public bool Traverse(NodeDefinition node)
        {
            return node.Dispatch(dispatcher);
        }

        public bool TraverseUnspecialized(OperationDefinition operation)
        {
            return TraverseChildrenUnspecialized(operation);
        }

        public bool TraverseSpecialized(OperationDefinition operation)
        {
            return TraverseChildrenSpecialized(operation);
        }

        public bool Traverse(ProcessDefinition process)
        {
            return TraverseChildren(process);
        }

        /// <summary>
        /// Default end of every type chain: returning true lets the walk go on to the next sibling.
        /// </summary>
        public virtual bool TraverseChildren(Type type)
        {
            return true;
        }

        /// <summary>
        /// Shared body for all concrete types. Operation definitions are dispatched first, then
        /// process definitions, and the TraverseChildren(Type) hook runs last. A false from any of
        /// them returns at once. So if a process definition reports false, the Type hook for this
        /// type is skipped and Traverse(IEnumerable&lt;Type&gt;) stops before the next type.
        /// </summary>
        public virtual bool TraverseChildren(ConcreteType type)
        {
            foreach (var operationDefinition in type.OperationDefinitions)
                if (!operationDefinition.Dispatch(dispatcher))
                    return false;

            foreach (var processDefinition in type.ProcessDefinitions)
                if (!Traverse(processDefinition))
                    return false;

            return TraverseChildren((Type)type);
        }

        public virtual bool TraverseChildren(NullType type)
        {
            return TraverseChildren((ConcreteType)type);
        }

        /// <summary>
        /// Both mutability cases of product types meet in TraverseChildren(ProductType); override
        /// the Mutable or Immutable hook to handle just one of them.
        /// </summary>
        public virtual bool TraverseChildrenMutable(ProductType type)
        {
            return TraverseChildren(type);
        }

        public virtual bool TraverseChildrenImmutable(ProductType type)
        {
            return TraverseChildren(type);
        }

        public virtual bool TraverseChildrenMutable(InterfaceType type)
        {
            return TraverseChildren(type);
        }

        public virtual bool TraverseChildrenImmutable(InterfaceType type)
        {
            return TraverseChildren(type);
        }

        public virtual bool TraverseChildren(ProductType type)
        {
            return TraverseChildren((ConcreteType)type);
        }

        public virtual bool TraverseChildren(InterfaceType type)
        {
            return TraverseChildren((ConcreteType)type);
        }

        public virtual bool TraverseChildren(ForeignType type)
        {
            return TraverseChildren((ConcreteType)type);
        }

        public virtual bool TraverseChildren(ArrayType type)
        {
            return TraverseChildren((ConcreteType)type);
        }

        public virtual bool TraverseChildren(Numeric type)
        {
            return TraverseChildren((ConcreteType)type);
        }

        public virtual bool TraverseChildren(StringType type)
        {
            return TraverseChildren((ConcreteType)type);
        }

        public virtual bool TraverseChildren(EnumType type)
        {
            return TraverseChildren((ConcreteType)type);
        }

        public virtual bool TraverseChildren(FuncType type)
        {
            return TraverseChildren((ConcreteType)type);
        }

        /// <summary>
        /// Type parameters skip the ConcreteType step, so no operation or process definitions are
        /// walked for them; only the Type hook runs.
        /// </summary>
        public virtual bool TraverseChildren(TypeParameter type)
        {
            return TraverseChildren((Type)type);
        }

        /// <summary>
        /// Node definitions are leaves by default: nothing inside a node is walked unless a
        /// subclass overrides a node TraverseChildren hook.
        /// </summary>
        public virtual bool TraverseChildren(NodeDefinition node)
        {
            return true;
        }

        public virtual bool TraverseChildrenUnspecialized(OperationDefinition operation)
        {
            return TraverseChildren(operation);
        }

        public virtual bool TraverseChildrenSpecialized(OperationDefinition operation)
        {
            return TraverseChildren(operation);
        }

        public virtual bool TraverseChildren(OperationDefinition operation)
        {
            return TraverseChildren((NodeDefinition)operation);
        }

        public virtual bool TraverseChildren(ProcessDefinition process)
        {
            return TraverseChildren((NodeDefinition)process);
        }
    }
}
