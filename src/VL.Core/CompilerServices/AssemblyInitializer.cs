using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace VL.Core.CompilerServices
{
    /// <summary>
    /// The initializer of a library assembly: names the initializers it depends on
    /// (CollectDependencies) and registers its types and services with an app host (Configure).
    /// </summary>
    public abstract class AssemblyInitializer
    {
        readonly ConditionalWeakTable<IVLFactory, object> initializedFactories = new ConditionalWeakTable<IVLFactory, object>();

        /// <summary>
        /// The assembly this initializer belongs to.
        /// </summary>
        public System.Reflection.Assembly Assembly => GetType().Assembly;

        public virtual void CollectDependencies(DependencyCollector collector)
        {
        }

        public virtual void Configure(AppHost appHost)
        {
            Init(appHost.Factory);
        }

        /// <summary>
        /// Registers the services of this assembly with the factory, once per factory.
        /// </summary>
        public void Init(IVLFactory factory)
        {
            lock (initializedFactories)
            {
                if (initializedFactories.TryGetValue(factory, out _))
                    return;
                initializedFactories.Add(factory, null);
            }
            RegisterServices(factory);
        }

        protected virtual void RegisterServices(IVLFactory factory)
        {
        }
    }

    /// <summary>
    /// The initializer of a library assembly, one instance per type (Default).
    /// </summary>
    public abstract class AssemblyInitializer<T> : AssemblyInitializer
        where T : AssemblyInitializer<T>, new()
    {
        public static readonly T Default = new T();
    }
}
