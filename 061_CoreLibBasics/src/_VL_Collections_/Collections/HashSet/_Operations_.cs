/*
 * Makes empty immutable hash sets for the VL node system. CreateDefault returns the shared Empty
 * set, and Create builds an empty set with the default comparer for T after checking the stack.
 */
using VL.Core;
using System.Runtime.CompilerServices;
using System.Collections.Immutable;
namespace _VL_Collections_.Collections.HashSet
{
    [System.Serializable]
    [VL.Core.ElementAttribute(TracingId=83089)]
    public static class _Operations_
    {
        [VL.Core.CompilerServices.CreateDefaultAttribute]
        public static System.Collections.Immutable.ImmutableHashSet<T> CreateDefault<T>()
        {
            System.Collections.Immutable.ImmutableHashSet<T> __result__;
            __result__ = System.Collections.Immutable.ImmutableHashSet<T>.Empty;
                
            return __result__;
        }
        [VL.Core.CompilerServices.CreateNewAttribute]
        public static System.Collections.Immutable.ImmutableHashSet<T> Create<T>(VL.Core.NodeContext Node_Context)
        {
            // Throws InsufficientExecutionStackException when too little stack is left, so deep
            // recursive creation fails early instead of overflowing.
            RuntimeHelpers.EnsureSufficientExecutionStack();
            Node_Context = Node_Context.WithIsImmutable(false);
                
            System.Collections.Immutable.ImmutableHashSet<T> __result__;
            __result__ = System.Collections.Immutable.ImmutableHashSet.Create<T>        ();
                
            return __result__;
        }
    }
}
