/*
 * Defines a minimal read-only tree node whose only data is a public Children list, exposed through
 * IReadOnlyTreeNode.Children. Create builds a node from the caller's context and CreateDefault
 * from the default node context. Both start with the list from the IReadOnlyList default factory
 * and a fresh identity from VLObject.NewIdentity. Children_ reads the list out and returns the
 * node itself, and the interface property goes through it.
 */
#pragma warning disable

using VL.Core;
using VL.Lib.Basics;


namespace _VL_Collections_.Collections.Trees.Advanced.Experimental
{
    [System.Serializable]
    [VL.Core.ElementAttribute(
        TracingId = 95605, 
        PersistentId = "V5lrHMcifWAOHpfE8PVFfg")]
    public class @DummyTreeNode_C : VLObject, VL.Lib.Collections.Trees.IReadOnlyTreeNode
    {
        #region private fields
        
        #endregion private fields
        
        #region mutable fields & properties
        /// <summary>
        /// Public and mutable: __With__ may overwrite it in place, and every holder of the node
        /// then sees the new list.
        /// </summary>
        [VL.Core.ElementAttribute(
            TracingId = 95610, 
            PersistentId = "Gw3bHswCbRROMkOBgDTg8Z")]
        public System.Collections.Generic.IReadOnlyList<VL.Lib.Collections.Trees.IReadOnlyTreeNode> Children;
        #endregion mutable fields & properties
        
        #region constructor
        /// <summary>
        /// The base always receives a mutable context, whatever flag the caller's context carries.
        /// </summary>
        public @DummyTreeNode_C(NodeContext context, uint identity, System.Collections.Generic.IReadOnlyList<VL.Lib.Collections.Trees.IReadOnlyTreeNode> @Children) : base(context.WithIsImmutable(false), identity)
        {
            this.Children = @Children;
        }
        public @DummyTreeNode_C __With__(System.Collections.Generic.IReadOnlyList<VL.Lib.Collections.Trees.IReadOnlyTreeNode> @Children)
        {
            // On the immutable path a new node is built only when the list reference differs,
            // keeping Context and Identity. The mutable path writes the field and returns this.
            // Because the constructor clears the immutable flag, the mutable path is taken
            // whenever Context reflects what was passed to the base.
            if (Context.IsImmutable)
                return (this.Children != @Children)
                    ? new @DummyTreeNode_C(Context, Identity, @Children)
                    : this;
            else
            {
                this.Children = @Children;
                return this;
            };
        }
        [VL.Core.CompilerServices.CreateNew]
        public static @DummyTreeNode_C Create(NodeContext Node_Context)
        {
            // Throws InsufficientExecutionStackException when little stack is left, so deeply
            // nested creation fails with that exception rather than a stack overflow.
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            Node_Context = Node_Context.WithIsImmutable(false);
            
            var Node_Identity = (uint)VL.Core.VLObject.NewIdentity();
            return new @DummyTreeNode_C(
                Node_Context
                ,@Node_Identity,
                _VL_Collections_.Collections.Interfaces.IReadOnlyList.Advanced._Operations_.CreateDefault<VL.Lib.Collections.Trees.IReadOnlyTreeNode>()
                )
            {
                
            };
        }
        /// <summary>
        /// Returns this so that calls can be chained while the list goes out through Children_Out.
        /// </summary>
        public @DummyTreeNode_C Children_(out System.Collections.Generic.IReadOnlyList<VL.Lib.Collections.Trees.IReadOnlyTreeNode> Children_Out)
        {
            var _Children = Children;
            Children_Out = _Children; 
            return this;
        }
        #endregion constructor
        
        #region create default
        [VL.Core.CompilerServices.CreateDefault]
        public static @DummyTreeNode_C CreateDefault()
        {
            // Unlike Create, this uses NodeContext.Default and skips the execution-stack check.
            return new @DummyTreeNode_C(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity(), _VL_Collections_.Collections.Interfaces.IReadOnlyList.Advanced._Operations_.CreateDefault<VL.Lib.Collections.Trees.IReadOnlyTreeNode>());
        }
        #endregion create default
        
        #region implemented interface members
        System.Collections.Generic.IReadOnlyList<VL.Lib.Collections.Trees.IReadOnlyTreeNode> VL.Lib.Collections.Trees.IReadOnlyTreeNode.Children
        {
            get
            {
                Children_(out var Children_Out);
                return Children_Out;
            }
        }
        #endregion implemented interface members
    }
}
