/*
 * Keeps one shared instance of T per helper, created lazily by a caller-supplied producer and
 * replaced once hotswap marks it outdated. GetInstance runs under a lock on the helper. An
 * outdated instance that carries swappable state is restored into the current type version;
 * otherwise, or if restoring throws, it goes through PerformDisposal and a new one is produced.
 * Each produced instance is tied to the app host's exit signal, where the onStop behavior decides
 * whether it is disposed and cleared, only cleared, or kept.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using VL.Core;

namespace VL.AppServices.Hotswap
{
    internal class SingleInstanceHelperImpl<T> : ISingleInstanceHelper<T>
        where T : class
    {
        /// <summary>
        /// Assigning a new Disposable disposes the previous exit subscription, so only the latest
        /// produced instance stays hooked to app exit.
        /// </summary>
        private readonly SerialDisposable FSubscription = new SerialDisposable();
        private T FSingleInstance;

        /// <summary>
        /// With forceNewInstance the producer runs even for a current instance, and the previous
        /// one is simply overwritten without going through PerformDisposal.
        /// </summary>
        public T GetInstance(bool forceNewInstance, Func<T> producer, SingleInstanceBehaviorOnStop onStop)
        {
            if (producer is null)
                throw new ArgumentNullException("producer");

            // Serializes concurrent callers so two threads that both find no instance don't both
            // run the producer.
            lock (this)
            {
                // Check for an updated program using this instance
                if (FSingleInstance is ITrackedVLObject p && CompilationHelper.IsOutdated(p))
                {
                    // Only swappable objects carry a state object that DoRestoreVLObject can move
                    // into the new type version.
                    if (FSingleInstance is ISwappableVLObject sv)
                    {
                        // Try to restore state
                        try
                        {
                            FSingleInstance = (T)CompilationHelper.DoRestoreVLObject(sv, typeof(T), HotswapTrouble.SingleInstanceRestoreVLObject);
                        }
                        catch (Exception ex)
                        {
                            // The lambda reads the field when run, which is still the outdated
                            // instance because the field is only cleared on the next line.
                            PerformDisposal(onStop, () => CompilationHelper.ShieldedDisposeCatchingAllExceptions(FSingleInstance, AppHost.Current.RootContext));
                            FSingleInstance = null; // give it a fresh instance
                        }
                    }
                    else
                    {
                        PerformDisposal(onStop, () => CompilationHelper.ShieldedDisposeCatchingAllExceptions(FSingleInstance, AppHost.Current.RootContext));
                        FSingleInstance = null; // give it a fresh instance
                    }
                }

                // Example: when the instance was outdated and not restored, the field is now null,
                // so the producer runs and a fresh exit subscription replaces the old one.
                if (FSingleInstance is null || forceNewInstance)
                {
                    FSingleInstance = producer();
                    FSubscription.Disposable = AppHost.Current.OnExit.Subscribe(_ => PerformDisposal(onStop, () => CompilationHelper.ShieldedDisposeForManagedFields(FSingleInstance)));
                }
                return FSingleInstance;
            }
        }

        private void PerformDisposal(SingleInstanceBehaviorOnStop onStop, Action disposer)
        {
            // Any onStop value other than Dispose or Clear leaves the field untouched, so the same
            // instance is handed out again later.
            if (onStop is SingleInstanceBehaviorOnStop.Dispose)
            {
                disposer();
                FSingleInstance = null;
            }
            else if (onStop is SingleInstanceBehaviorOnStop.Clear)
            {
                FSingleInstance = null;
            }
        }
    }
}
