/*
 * Wraps the ForEach and HoldLatest region states as out-form node operations. Create_H builds a
 * state object once. Each frame, Update_H (and GetData_H for HoldLatest) takes that state and
 * hands it back as Output, so the caller keeps it for the next frame. Messages, resets and data
 * are handled by the VL.Lib.Reactive types.
 */
using System;
using VL.Core;

namespace _VL_Reactive_.Reactive.ForEach
{
    // Current-generation operations of the reactive ForEach region (out-form, "_H" = the node's
    // state handed in and out).
    public static partial class _Operations_
    {
        public static void Create_H<TState, TIn, TOut>(NodeContext Node_Context, out VL.Lib.Reactive.ForEach<TState, TIn, TOut> Output)
            => Output = new VL.Lib.Reactive.ForEach<TState, TIn, TOut>();

        public static void Update_H<TState, TIn, TOut>(VL.Lib.Reactive.ForEach<TState, TIn, TOut> Input, IObservable<TIn> Messages, bool Reset,
            Func<TState> Create, Func<TState, TIn, Tuple<TState, TOut>> Update, out VL.Lib.Reactive.ForEach<TState, TIn, TOut> Output, out IObservable<TOut> Result)
        {
            // A null state is replaced by a fresh ForEach, so this update also works when Create_H
            // has not run.
            Output = Input ?? new VL.Lib.Reactive.ForEach<TState, TIn, TOut>();
            Result = Output.Update(Messages, Reset, Create, Update);
        }
    }
}

namespace _VL_Reactive_.Reactive.HoldLatest
{
    public static partial class _Operations_
    {
        public static void Create_H<T>(NodeContext Node_Context, T Initial_Result, out VL.Lib.Reactive.HoldLatest<T> Output)
            => Output = new VL.Lib.Reactive.HoldLatest<T>(Initial_Result);

        public static void Update_H<T>(VL.Lib.Reactive.HoldLatest<T> Input, IObservable<T> Async_Notifications, bool Reset, out VL.Lib.Reactive.HoldLatest<T> Output)
        {
            // There is no null fallback here, unlike ForEach's Update_H, so Input must come from
            // Create_H.
            Input.Update(Async_Notifications, Reset);
            Output = Input;
        }

        public static void GetData_H<T>(VL.Lib.Reactive.HoldLatest<T> Input, out VL.Lib.Reactive.HoldLatest<T> Output, out T Value, out bool On_Data)
        {
            // Value and On_Data both come from the one GetData call, and Output is the same
            // instance.
            Value = Input.GetData(out On_Data);
            Output = Input;
        }
    }
}
