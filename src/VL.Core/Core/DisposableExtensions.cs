using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;

namespace VL.Core
{
    /// <summary>
    /// Ties the lifetime of a disposable to an owner (returns it, so creation and registration chain).
    /// </summary>
    public static class DisposableExtensions
    {
        /// <summary>
        /// Disposed together with the given composite.
        /// </summary>
        public static T DisposeBy<T>(this T disposable, CompositeDisposable owner) where T : IDisposable
        {
            owner.Add(disposable);
            return disposable;
        }

        /// <summary>
        /// Disposed when the app host exits.
        /// </summary>
        public static T DisposeBy<T>(this T disposable, AppHost owner) where T : IDisposable
        {
            owner.OnExit.Take(1).Subscribe(_ => disposable.Dispose());
            return disposable;
        }
    }
}
