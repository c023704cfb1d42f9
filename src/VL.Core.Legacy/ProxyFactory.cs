using System;
using System.Collections.Generic;
using System.Threading;

namespace VL.Core
{
    /// <summary>
    /// Makes the proxies of one node type (Impl/Proxy code generation) and keeps track of the ones it made.
    /// </summary>
    public abstract class ProxyFactory
    {
        readonly List<WeakReference<IProxy>> proxies = new List<WeakReference<IProxy>>();

        /// <summary>
        /// The type of the targets (the Impl class).
        /// </summary>
        public abstract Type GetTargetType();

        public abstract IProxy Wrap(object target);

        public void Register(IProxy proxy)
        {
            lock (proxies)
            {
                proxies.RemoveAll(p => !p.TryGetTarget(out _));
                proxies.Add(new WeakReference<IProxy>(proxy));
            }
        }
    }

    public abstract class ProxyFactory<T> : ProxyFactory
        where T : ProxyFactory<T>, new()
    {
        /// <summary>
        /// The factory the node type's Create and CreateDefault use.
        /// </summary>
        public static readonly Lazy<T> Current = new Lazy<T>(() => new T(), LazyThreadSafetyMode.ExecutionAndPublication);
    }
}
