using System;
using System.Reactive.Linq;

namespace _VL_Reactive_.Reactive.Observable
{
    public static partial class _Operations_
    {
        /// <summary>The default observable: pushes nothing.</summary>
        public static IObservable<T> CreateDefault<T>() => global::System.Reactive.Linq.Observable.Empty<T>();
    }
}
