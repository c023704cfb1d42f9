/*
 * Builds immutable dictionaries for the VL node system and passes string-keyed dictionaries
 * through unchanged. __Create__ asks a witness struct for a key equality comparer and makes an
 * empty dictionary that uses it. CreateDefault returns the shared Empty instance, and Create makes
 * a new empty dictionary with the default comparer. The methods share no state and can be called
 * in any order.
 */
using VL.Core;
using System.Runtime.CompilerServices;
using System.Collections.Immutable;
namespace _VL_Collections_.Collections.Dictionary
{
    [System.Serializable]
    [VL.Core.ElementAttribute(TracingId=83089)]
    public static class _Operations_
    {
        /// <summary>
        /// Note the swapped type parameters: the result has keys of type T2 and values of type T1,
        /// and the witness must supply an IEqualityComparer for T2, the key type. For example, with
        /// T2 = string, a case-insensitive comparer from the witness makes "A" and "a" the same
        /// key.
        /// </summary>
        public static System.Collections.Immutable.ImmutableDictionary<T2, T1> __Create__<TWitness, T2, T1>()
        where TWitness : struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<System.Collections.Generic.IEqualityComparer<T2>>
        {
            // The witness is the default value of a struct, so its CreateDefault can rely on no
            // instance data.
            TWitness __witness__ = default(TWitness);
            System.Collections.Generic.IEqualityComparer<T2> KeyEqualityComparer_In;
            __witness__.CreateDefault(out KeyEqualityComparer_In);
            var __result__ = System.Collections.Immutable.ImmutableDictionary.Create<T2, T1>(KeyEqualityComparer_In);
            return __result__;
        }
        [VL.Core.CompilerServices.CreateDefaultAttribute]
        public static System.Collections.Immutable.ImmutableDictionary<T1, T2> CreateDefault<T1, T2>()
        {
            System.Collections.Immutable.ImmutableDictionary<T1, T2> __result__;
            // Empty uses the default equality comparer for T1, so keys compare as Create<T1, T2>()
            // with no comparer would.
            __result__ = System.Collections.Immutable.ImmutableDictionary<T1, T2>.Empty;
                
            return __result__;
        }
        [VL.Core.CompilerServices.CreateNewAttribute]
        public static System.Collections.Immutable.ImmutableDictionary<T1, T2> Create<T1, T2>(VL.Core.NodeContext Node_Context)
        {
            // Throws InsufficientExecutionStackException when too little stack is left, which
            // stops deeply nested creation before it overflows.
            RuntimeHelpers.EnsureSufficientExecutionStack();
            Node_Context = Node_Context.WithIsImmutable(false);
                
            System.Collections.Immutable.ImmutableDictionary<T1, T2> __result__;
            __result__ = System.Collections.Immutable.ImmutableDictionary.Create<T1, T2>        ();
                
            return __result__;
        }
        /// <summary>
        /// Returns the same dictionary reference it receives; Decons below does the same.
        /// </summary>
        public static System.Collections.Immutable.ImmutableDictionary<string, T> Cons<T>(System.Collections.Immutable.ImmutableDictionary<string, T> Input_In)
        {
            var __result__ = Input_In;
            return __result__;
        }
        public static System.Collections.Immutable.ImmutableDictionary<string, T> Decons<T>(System.Collections.Immutable.ImmutableDictionary<string, T> Input_In)
        {
            var __result__ = Input_In;
            return __result__;
        }
    }
}
