using System;
using System.Reactive;
using System.Reactive.Threading.Tasks;

namespace _VL_Reactive_.Reactive.Task_NonGeneric
{
    public static class _Operations_
    {
        /// <summary>One Unit when the task completes, or its error.</summary>
        public static void ToObservable(System.Threading.Tasks.Task Input, out IObservable<Unit> Output) => Output = Input.ToObservable();
    }
}
