/*
 * Builds tree nodes whose content comes from a witness struct's CreateDefault for the content type
 * T. __Create__ is the node-context creation path and checks the stack first; the Experimental
 * CreateDefault builds the same kind of node without a context or stack check. Both construct a
 * fresh TreeNode around that default content.
 */
using VL.Core;
using System;
using System.Runtime.CompilerServices;
using _CoreLibBasics_.Primitive.Advanced.Adaptive;
using VL.Lib.Collections;
using System.Collections.Immutable;
namespace _VL_CoreLib_Experimental_.Collections.TreeNode
{
    [System.Serializable]
    [VL.Core.ElementAttribute(TracingId=40571)]
    public static class _Operations_ 
    {
        [VL.Core.CompilerServices.CreateNewAttribute]
        public static VL.Lib.Collections.TreeNode<T> __Create__<TWitness, T>(VL.Core.NodeContext Node_Context_In)
        where TWitness : struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T>
        {
            // Throws InsufficientExecutionStackException when the stack runs low, guarding against
            // recursive creation, for example content types whose defaults create further nodes.
            RuntimeHelpers.EnsureSufficientExecutionStack();
            Node_Context_In = Node_Context_In.WithIsImmutable(false);
            
            TWitness __witness__ = default(TWitness);
            // The witness is a default struct, so the content depends only on the witness type,
            // never on instance state.
            T Content_In; __witness__.CreateDefault(out Content_In);
            return new VL.Lib.Collections.TreeNode<T>(Content_In);
        }
    }
}
namespace _VL_CoreLib_Experimental_.Collections.TreeNode.Experimental
{
    [System.Serializable]
    [VL.Core.ElementAttribute(TracingId=40571)]
    public static class _Operations_ 
    {
        [VL.Core.CompilerServices.CreateDefaultAttribute]
        public static VL.Lib.Collections.TreeNode<T> CreateDefault<TWitness, T>()
        where TWitness : struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T>
        {
            TWitness __witness__ = default(TWitness);
            T Content_In; __witness__.CreateDefault(out Content_In);
            // Each call builds a new TreeNode, so two defaults are separate objects even when
            // their content is the same.
            return new VL.Lib.Collections.TreeNode<T>(Content_In);
        }
    }
}
