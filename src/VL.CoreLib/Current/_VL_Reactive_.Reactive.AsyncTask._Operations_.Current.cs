/*
 * Out-form wrappers around AsyncTask: Create_H makes the state, and Update_H forwards to its
 * Update and returns the resulting state.
 */
using System;
using System.Threading;
using VL.Core;
using VL.Lib.Reactive;

namespace _VL_Reactive_.Reactive.AsyncTask
{
    // Current-generation operations (out-form), beside the older ones of 061.
    public static partial class _Operations_
    {
        public static void Create_H<T>(NodeContext Node_Context, out AsyncTask<T> Output) => Output = new AsyncTask<T>();

        public static void Update_H<T, TState>(AsyncTask<T> Input, Func<TState> Create_State, Func<TState, global::System.Threading.CancellationToken, Tuple<TState, T>> Update, bool Start, bool Abort, out AsyncTask<T> Output, out IObservable<T> Result, out bool In_Progress)
            where TState : class
        {
            // Input is dereferenced without a null check, so Create_H has to run before Update_H.
            // Start, Abort and both state functions go straight to AsyncTask.Update.
            Output = Input.Update(Create_State, Update, Start, Abort, out Result, out In_Progress);
        }
    }
}
