/*
 * Out-form ToObservableSequence operations: Create_H makes the state, and Update_H passes the
 * sequence and the Send flag to its Update. It hands on the instance that Update returns, along
 * with the resulting observable.
 */
using System;
using System.Collections.Generic;
using VL.Core;
using VL.Lib.Reactive;

namespace _VL_Reactive_.Reactive.ToObservable_Sequence
{
    // Current-generation operations (out-form), beside the older ones of 061.
    public static partial class _Operations_
    {
        public static void Create_H<T>(NodeContext Node_Context, out ToObservableSequence<T> Output) => Output = new ToObservableSequence<T>();

        public static void Update_H<T>(ToObservableSequence<T> Input, IEnumerable<T> Sequence, bool Send, out ToObservableSequence<T> Output, out IObservable<T> Result)
        {
            Output = Input.Update(Sequence, Send, out Result);
        }
    }
}
