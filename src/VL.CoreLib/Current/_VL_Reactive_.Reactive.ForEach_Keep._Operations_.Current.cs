/*
 * Out-form node operations for ForEachKeep: Create_H makes the state and Update_H runs its Update,
 * handing on the same instance. Update's tuple carries a bool beside the new state and the result.
 */
using System;
using VL.Core;
using VL.Lib.Reactive;

namespace _VL_Reactive_.Reactive.ForEach_Keep
{
    // Current-generation operations (out-form), beside the older ones of 061.
    public static partial class _Operations_
    {
        public static void Create_H<TState, T1, T2>(NodeContext Node_Context, out ForEachKeep<TState, T1, T2> Output) => Output = new ForEachKeep<TState, T1, T2>();

        public static void Update_H<TState, T1, T2>(ForEachKeep<TState, T1, T2> Input, IObservable<T1> Messages, bool Reset, Func<TState> Create, Func<TState, T1, Tuple<TState, T2, bool>> Update, out ForEachKeep<TState, T1, T2> Output, out IObservable<T2> Result)
        {
            Result = Input.Update(Messages, Reset, Create, Update);
            Output = Input;
        }
    }
}
