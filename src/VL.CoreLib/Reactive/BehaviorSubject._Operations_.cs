/*
 * Node operations that pass the BehaviorSubject straight through as Output so calls can be
 * chained: Value reads its current value, OnNext pushes one.
 */
using System.Reactive.Subjects;

namespace _VL_Reactive_.Reactive.Subjects.BehaviorSubject
{
    public static partial class _Operations_
    {
        public static void Value<T>(BehaviorSubject<T> Input, out BehaviorSubject<T> Output, out T Value)
        {
            Output = Input;
            Value = Input.Value;
        }

        public static void OnNext<T>(BehaviorSubject<T> Input, T Value, out BehaviorSubject<T> Output)
        {
            Input.OnNext(Value);
            Output = Input;
        }
    }
}
