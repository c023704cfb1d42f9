using System;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;

namespace _VL_Reactive_.Reactive.Task
{
    public static partial class _Operations_
    {
        /// <summary>An observable that pushes the task's result once it is there (or its failure).</summary>
        public static void ToObservable<T>(Task<T> Input, out IObservable<T> Output) => Output = Input.ToObservable();
    }
}
