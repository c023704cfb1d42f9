/*
 * Defines a generic tree whose children are of type T, and T must itself be an IReadOnlyTree<T>,
 * so a tree type can name itself as T. The class stores the children in a public list, serves them
 * through IReadOnlyTree<T>.Children, and also implements IReadOnlyTreeNode. Create and
 * CreateDefault take the initial list from the TWitness struct's CreateDefault. Create uses the
 * caller's context and CreateDefault the default one. Both paths go through the constructor, which
 * marks the context mutable, and both assign a new identity.
 */
#pragma warning disable

using VL.Core;
using VL.Lib.Basics;


namespace _VL_Collections_.Collections.Trees.Advanced.Experimental
{
    [System.Serializable]
    [VL.Core.ElementAttribute(
        TracingId = 95619, 
        PersistentId = "GFOg8ZBzmqoMP6mWvG6lJK")]
    public class @DummyTree_C<T> : VLObject, VL.Lib.Collections.Trees.IReadOnlyTree<T>, VL.Lib.Collections.Trees.IReadOnlyTreeNode where T : VL.Lib.Collections.Trees.IReadOnlyTree<T>
    {
        #region private fields
        
        #endregion private fields
        
        #region mutable fields & properties
        // Public and mutable; __With__ assigns it in place on the mutable path.
        [VL.Core.ElementAttribute(
            TracingId = 95624, 
            PersistentId = "EflNklSIxX5MZv0j5rUDPd")]
        public System.Collections.Generic.IReadOnlyList<T> Children;
        #endregion mutable fields & properties
        
        #region constructor
        public @DummyTree_C(NodeContext context, uint identity, System.Collections.Generic.IReadOnlyList<T> @Children) : base(context.WithIsImmutable(false), identity)
        {
            this.Children = @Children;
        }
        // Same rule as the non-generic node: replace the list in place when Context is mutable,
        // otherwise build a copy only when the list reference changes.
        public @DummyTree_C<T> __With__(System.Collections.Generic.IReadOnlyList<T> @Children)
        {
            if (Context.IsImmutable)
                return (this.Children != @Children)
                    ? new @DummyTree_C<T>(Context, Identity, @Children)
                    : this;
            else
            {
                this.Children = @Children;
                return this;
            };
        }
        [VL.Core.CompilerServices.CreateNew]
        public static @DummyTree_C<T> Create<TWitness>(NodeContext Node_Context) where TWitness : struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<System.Collections.Generic.IReadOnlyList<T>>
        {
            // Checks the stack before any work, throwing InsufficientExecutionStackException when
            // it is nearly used up.
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            Node_Context = Node_Context.WithIsImmutable(false);
            
            // The witness decides what the starting list is; its CreateDefault fills Node_Result
            // through the out parameter.
            TWitness adaptive_default_instance = default(TWitness);
            System.Collections.Generic.IReadOnlyList<T> Node_Result;
            adaptive_default_instance.CreateDefault(out Node_Result);
            
            var Node_Identity = (uint)VL.Core.VLObject.NewIdentity();
            return new @DummyTree_C<T>(
                Node_Context
                ,@Node_Identity,
                Node_Result
                )
            {
                
            };
        }
        // Hands the list out and returns the tree itself, so calls can be chained.
        public @DummyTree_C<T> Children_(out System.Collections.Generic.IReadOnlyList<T> Children_Out)
        {
            var _Children = Children;
            Children_Out = _Children; 
            return this;
        }
        #endregion constructor
        
        #region create default
        [VL.Core.CompilerServices.CreateDefault]
        public static @DummyTree_C<T> CreateDefault<TWitness>() where TWitness : struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<System.Collections.Generic.IReadOnlyList<T>>
        {
            TWitness adaptive_default_instance = default(TWitness);
            System.Collections.Generic.IReadOnlyList<T> Node_Result;
            adaptive_default_instance.CreateDefault(out Node_Result);
            // Unlike Create, this skips the stack check and passes NodeContext.Default.
            return new @DummyTree_C<T>(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity(), Node_Result);
        }
        #endregion create default
        
        #region implemented interface members
        // Forwards to Children_, so the typed interface sees exactly the stored list reference.
        System.Collections.Generic.IReadOnlyList<T> VL.Lib.Collections.Trees.IReadOnlyTree<T>.Children
        {
            get
            {
                Children_(out var Children_Out);
                return Children_Out;
            }
        }
        System.Collections.Generic.IReadOnlyList<VL.Lib.Collections.Trees.IReadOnlyTreeNode> VL.Lib.Collections.Trees.IReadOnlyTreeNode.Children
        {
            get
            {
                Children_(out var Out);
                return _VL_Collections_.Collections.Interfaces.IReadOnlyList.Advanced._Operations_.CreateDefault<VL.Lib.Collections.Trees.IReadOnlyTreeNode>();
            }
        }
        #endregion implemented interface members
    }
}
