using System;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;

namespace VL.Lib.Reactive
{
    /// <summary>
    /// Runs its body on the thread pool when told to start (once at a time), with a state made by
    /// createState, and pushes the body's result on Result. Abort cancels the running body.
    /// </summary>
    public class AsyncTask<T> : IDisposable
    {
        readonly Subject<T> result = new Subject<T>();
        CancellationTokenSource cancellation;
        Task running;
        object state;

        public IObservable<T> Result => result;

        public bool InProgress => running != null && !running.IsCompleted;

        public AsyncTask<T> Update<TState>(Func<TState> createState, Func<TState, CancellationToken, Tuple<TState, T>> body, bool start, bool abort, out IObservable<T> output, out bool inProgress)
            where TState : class
        {
            if (abort)
                cancellation?.Cancel();
            if (start && !InProgress)
            {
                cancellation = new CancellationTokenSource();
                var token = cancellation.Token;
                running = Task.Run(() =>
                {
                    var s = state as TState ?? createState();
                    var r = body(s, token);
                    state = r.Item1;
                    result.OnNext(r.Item2);
                }, token).ContinueWith(t =>
                {
                    if (t.IsFaulted)
                        result.OnError(t.Exception.GetBaseException());
                });
            }
            output = result;
            inProgress = InProgress;
            return this;
        }

        public void Dispose()
        {
            cancellation?.Cancel();
            (state as IDisposable)?.Dispose();
        }
    }
}
