using System;
using System.Threading;
using System.Threading.Tasks;

namespace VL.Lib.Basics.Resources
{
    /// <summary>
    /// Making, combining and sharing resource providers.
    /// </summary>
    public static class ResourceProvider
    {
        /// <summary>
        /// A provider that makes a new resource for each handle and disposes it (when disposable)
        /// once the handle is disposed.
        /// </summary>
        public static IResourceProvider<T> New<T>(Func<T> factory)
        {
            return new AnonymousProvider<T>(() =>
            {
                var resource = factory();
                return new Handle<T>(resource, () => (resource as IDisposable)?.Dispose());
            });
        }

        /// <summary>
        /// Borrows the resource for the call of the function.
        /// </summary>
        public static TResult Using<T, TResult>(this IResourceProvider<T> provider, Func<T, TResult> func)
        {
            using (var handle = provider.GetHandle())
                return func(handle.Resource);
        }

        /// <summary>
        /// A provider of a new resource made from the borrowed input; the input is given back once
        /// the new resource is made, the new resource is disposed with its handle.
        /// </summary>
        public static IResourceProvider<TNew> BindNew<T, TNew>(this IResourceProvider<T> provider, Func<T, TNew> factory)
        {
            return New(() => provider.Using(factory));
        }

        public static IResourceProvider<TNew> BindNew<T1, T2, TNew>(this IResourceProvider<T1> provider1, IResourceProvider<T2> provider2, Func<T1, T2, TNew> factory)
        {
            return New(() =>
            {
                using (var handle1 = provider1.GetHandle())
                using (var handle2 = provider2.GetHandle())
                    return factory(handle1.Resource, handle2.Resource);
            });
        }

        /// <summary>
        /// All handles given out at the same time share one upstream handle; it is given back when
        /// the last of them is disposed and no new one was asked for within the delay.
        /// </summary>
        public static IResourceProvider<T> ShareInParallel<T>(this IResourceProvider<T> provider, int delayDisposalInMilliseconds = 0)
        {
            return new ParallelShare<T>(provider, delayDisposalInMilliseconds);
        }

        static readonly System.Collections.Concurrent.ConcurrentDictionary<(Type, object), object> systemWidePools = new System.Collections.Concurrent.ConcurrentDictionary<(Type, object), object>();

        /// <summary>
        /// The process-wide pool of the key: all handles given out at the same time share the one
        /// resource the factory makes for the key; it is disposed when the last handle is disposed
        /// and no new one was asked for within the delay.
        /// </summary>
        public static IResourceProvider<T> NewPooledSystemWide<TKey, T>(TKey key, Func<TKey, T> factory, int delayDisposalInMilliseconds = 0)
        {
            return (IResourceProvider<T>)systemWidePools.GetOrAdd((typeof(T), key), _ => New(() => factory(key)).ShareInParallel(delayDisposalInMilliseconds));
        }

        sealed class AnonymousProvider<T> : IResourceProvider<T>
        {
            readonly Func<IResourceHandle<T>> getHandle;

            public AnonymousProvider(Func<IResourceHandle<T>> getHandle) { this.getHandle = getHandle; }

            public IResourceHandle<T> GetHandle() => getHandle();
        }

        sealed class Handle<T> : IResourceHandle<T>
        {
            Action release;

            public Handle(T resource, Action release)
            {
                Resource = resource;
                this.release = release;
            }

            public T Resource { get; }

            public void Dispose() => Interlocked.Exchange(ref release, null)?.Invoke();
        }

        sealed class ParallelShare<T> : IResourceProvider<T>
        {
            readonly object gate = new object();
            readonly IResourceProvider<T> upstream;
            readonly int delay;
            IResourceHandle<T> shared;
            int count;
            int generation;

            public ParallelShare(IResourceProvider<T> upstream, int delay)
            {
                this.upstream = upstream;
                this.delay = delay;
            }

            public IResourceHandle<T> GetHandle()
            {
                lock (gate)
                {
                    if (shared is null)
                        shared = upstream.GetHandle();
                    count++;
                    generation++;
                    return new Handle<T>(shared.Resource, Release);
                }
            }

            void Release()
            {
                int releasedIn;
                lock (gate)
                {
                    if (--count > 0)
                        return;
                    releasedIn = generation;
                }
                if (delay <= 0)
                    DisposeIfUnused(releasedIn);
                else
                    Task.Delay(delay).ContinueWith(_ => DisposeIfUnused(releasedIn));
            }

            void DisposeIfUnused(int releasedIn)
            {
                IResourceHandle<T> toDispose = null;
                lock (gate)
                {
                    if (count == 0 && generation == releasedIn)
                    {
                        toDispose = shared;
                        shared = null;
                    }
                }
                toDispose?.Dispose();
            }
        }
    }
}
