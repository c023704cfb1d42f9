/*
 * Out-form Sampler operation: Sample_H passes the source to Sampler.Sample, which yields the found
 * values and whether any was found. Output is whatever instance Sample returns.
 */
using System;
using VL.Lib.Collections;
using VL.Lib.Reactive;

namespace _VL_Reactive_.Reactive.Sampler
{
    // Current-generation operations (out-form), beside the older ones of 061.
    public static partial class _Operations_
    {
        public static Sampler<T> CreateDefault_H<T>() => new Sampler<T>();

        public static void Sample_H<T>(Sampler<T> Input, IObservable<T> Source, out Sampler<T> Output, out Spread<T> All_Found, out bool Found_Any)
        {
            Output = Input.Sample(Source, out All_Found, out Found_Any);
        }
    }
}
