using System;
using System.Threading.Tasks;

namespace _VL_Reactive_.Reactive.Task
{
    public static partial class _Operations_
    {
        /// <summary>Runs the action with the task's result once it ran to completion; the task is handed on.</summary>
        public static void ThenDo<T>(Task<T> Input, Action<T> Action, out Task<T> Output)
        {
            Output = Input.ContinueWith(t =>
            {
                Action(t.Result);
                return t.Result;
            }, TaskContinuationOptions.OnlyOnRanToCompletion);
        }

        /// <summary>A task that gives the handler's value in place of the failure (or cancellation) of the input.</summary>
        public static void Catch<T, TAdaptive>(Task<T> Input, Func<Exception, T> On_Exception, out Task<T> Output)
        {
            Output = Input.ContinueWith(t =>
            {
                if (t.IsFaulted)
                    return On_Exception(t.Exception.GetBaseException());
                if (t.IsCanceled)
                    return On_Exception(new TaskCanceledException(t));
                return t.Result;
            });
        }
    }
}
