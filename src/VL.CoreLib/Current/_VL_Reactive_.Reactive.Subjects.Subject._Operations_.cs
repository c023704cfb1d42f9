/*
 * Creates a Subject and pushes values into it. OnNext sends the value to the subject's current
 * subscribers and hands on the same subject.
 */
using System.Reactive.Subjects;
using VL.Core;

namespace _VL_Reactive_.Reactive.Subjects.Subject
{
    public static class _Operations_
    {
        public static void Create<T>(NodeContext Node_Context, out Subject<T> Output) => Output = new Subject<T>();

        public static void OnNext<T>(Subject<T> Input, T Value, out Subject<T> Output)
        {
            Input.OnNext(Value);
            Output = Input;
        }
    }
}
