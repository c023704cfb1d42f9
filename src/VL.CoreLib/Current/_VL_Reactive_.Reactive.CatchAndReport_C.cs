/*
 * Wraps an observable so that an error ends it as a normal completion. The error is logged to the
 * node's logger and pushed onto a shared Errors subject. Update rebuilds the wrapped stream only
 * when a different input object arrives, so Output stays the same object while the input does.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using VL.Core;

namespace _VL_Reactive_.Reactive
{
    /// <summary>
    /// CatchAndReport: passes the input's values on and ends the stream quietly on an error, which
    /// it pushes on Errors instead (and reports to the node's logger).
    /// </summary>
    public sealed class CatchAndReport_C<T> : IDisposable
    {
        readonly NodeContext context;
        /// <summary>
        /// One subject for the node's whole life: every rebuilt stream pushes its errors here, and
        /// Dispose releases it.
        /// </summary>
        readonly Subject<Exception> errors = new Subject<Exception>();
        IObservable<T> input;
        IObservable<T> output = global::System.Reactive.Linq.Observable.Empty<T>();

        CatchAndReport_C(NodeContext context) { this.context = context; }

        public static CatchAndReport_C<T> Create<TAdaptive>(NodeContext Node_Context) => new CatchAndReport_C<T>(Node_Context);

        public static CatchAndReport_C<T> CreateDefault<TAdaptive>() => new CatchAndReport_C<T>(NodeContext.CurrentRoot);

        public CatchAndReport_C<T> Update<TAdaptive>(IObservable<T> Input, out IObservable<T> Output, out IObservable<Exception> Errors)
        {
            if (!ReferenceEquals(Input, input))
            {
                input = Input;
                output = (Input ?? global::System.Reactive.Linq.Observable.Empty<T>()).Catch<T, Exception>(e =>
                {
                    Microsoft.Extensions.Logging.LoggerExtensions.LogError(context.GetLogger(), e, e.Message);
                    errors.OnNext(e);
                    // Swapping the error for an empty sequence completes the stream for that
                    // subscriber instead of passing the error on.
                    return global::System.Reactive.Linq.Observable.Empty<T>();
                });
            }
            Output = output;
            Errors = errors;
            return this;
        }

        public void Dispose() => errors.Dispose();
    }
}
