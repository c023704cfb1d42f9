/*
 * Supplies run and create operations for the generic AsyncLoop. The run operation gets default
 * delegates for the initial state and the per-step update from a witness struct, feeds them to the
 * loop's Update and returns the loop itself. Create makes a fresh loop.
 */
using System;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Threading;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Lang;
using VL.Lib.Basics.Resources;
using CancellationToken = System.Threading.CancellationToken;
using Observable = System.Reactive.Linq.ObservableEx;
using String = System.String;
using _CoreLibBasics_.Primitive.Advanced.Adaptive;
using VL.Lib.Reactive;
namespace _VL_Reactive_.Reactive.AsyncLoop
{
    /// <summary>
    ///Operations on VL.Lib.Reactive.AsyncLoop class.
    ///</summary>
    [System.Serializable]
    [Element(TracingId = 29011u)]
    public static class _Operations_
    {
        public static AsyncLoop<TState, T> __RunAsyncLoop<TWitness, TState, T>(AsyncLoop<TState, T> Input_In) where TWitness : struct, IAdaptiveCreateDefault<Func<TState>>, IAdaptiveCreateDefault<Func<TState, CancellationToken, System.Tuple<TState, T, bool>>> where TState : class
		{
            // TWitness is a struct, so default(TWitness) can be used without construction; the
            // delegate type of the out parameter picks which of its two CreateDefault overloads
            // runs.
            var WITNESS = default(TWitness);

            WITNESS.CreateDefault(out Func<TState, CancellationToken, System.Tuple<TState, T, bool>> Update__slot_2);
            WITNESS.CreateDefault(out Func<TState> State__slot_1);

            // Both boolean inputs are false, and the Update return value and the Result output are
            // left unused; the loop object is returned unchanged as the node.
            var _3_RunAsync_3_RunAsync_35_out = Input_In.Update(State__slot_1, Update__slot_2, (bool)false, (bool)false, out var _4_Result_4_Result_36_out);

            return Input_In;
		}

        #region DefaultOperations

        [CreateNew()]
        public static AsyncLoop<TState, T> Create<TState, T>(NodeContext Node_Context) where TState : class
        {
            RuntimeHelpers.EnsureSufficientExecutionStack();
            Node_Context = Node_Context.WithIsImmutable(false);
            return new AsyncLoop<TState, T>();
        }

        #endregion

    }
}
