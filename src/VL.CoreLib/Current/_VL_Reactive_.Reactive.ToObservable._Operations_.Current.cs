using System;
using VL.Core;

namespace _VL_Reactive_.Reactive.ToObservable
{
    // Current-generation operations (out-form, "_H" = the node's state handed in and out).
    public static partial class _Operations_
    {
        public static void Create_H<T>(NodeContext Node_Context, out VL.Lib.Reactive.ToObservable<T> Output) => Output = new VL.Lib.Reactive.ToObservable<T>();

        /// <summary>Pushes the value into the observable when Send is true.</summary>
        public static void Update_H<T>(VL.Lib.Reactive.ToObservable<T> Input, T Value, bool Send, out VL.Lib.Reactive.ToObservable<T> Output, out IObservable<T> Result)
            => Output = (Input ?? new VL.Lib.Reactive.ToObservable<T>()).Update(Value, Send, out Result);
    }
}
