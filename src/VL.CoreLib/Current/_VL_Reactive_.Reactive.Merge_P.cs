/*
 * Merges two observables into one. The merged stream is rebuilt only when either input changes by
 * reference, so between such changes every frame hands out the same observable.
 */
using System;
using System.Reactive.Linq;
using VL.Core;

namespace _VL_Reactive_.Reactive
{
    /// <summary>Merge: one stream of the values of both inputs (made anew when an input changes).</summary>
    public sealed class Merge_P<TInput, T, TInput2>
        where TInput : IObservable<T>
        where TInput2 : IObservable<T>
    {
        TInput input;
        TInput2 input2;
        /// <summary>
        /// Starts as Never, so Output is non-null even before the first change.
        /// </summary>
        IObservable<T> output = global::System.Reactive.Linq.Observable.Never<T>();

        public static Merge_P<TInput, T, TInput2> Create<TAdaptive>(NodeContext Node_Context) => new Merge_P<TInput, T, TInput2>();

        public static Merge_P<TInput, T, TInput2> CreateDefault<TAdaptive>() => new Merge_P<TInput, T, TInput2>();

        public Merge_P<TInput, T, TInput2> Update<TAdaptive>(TInput Input, TInput2 Input_2, out IObservable<T> Output, out bool Changed)
        {
            // Compared by reference. On the first call with two null inputs, both match the null
            // fields, so Changed is false and Output stays Never.
            Changed = !ReferenceEquals(Input, input) || !ReferenceEquals(Input_2, input2);
            if (Changed)
            {
                input = Input;
                input2 = Input_2;
                // A null input is replaced by Never, so Merge always gets two sources.
                output = global::System.Reactive.Linq.Observable.Merge((IObservable<T>)Input ?? global::System.Reactive.Linq.Observable.Never<T>(), (IObservable<T>)Input_2 ?? global::System.Reactive.Linq.Observable.Never<T>());
            }
            Output = output;
            return this;
        }
    }
}
