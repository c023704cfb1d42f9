using System;
using System.Collections.Concurrent;
using System.Linq;

namespace VL.Core
{
    /// <summary>
    /// The services of an app host, by type. Asks the parent provider for what it does not hold.
    /// Services it made that are disposable are disposed with it.
    /// </summary>
    public sealed class ServiceRegistry : IServiceProvider, IDisposable
    {
        readonly ConcurrentDictionary<Type, object> services = new ConcurrentDictionary<Type, object>();
        readonly IServiceProvider parent;

        public ServiceRegistry(IServiceProvider parent = null)
        {
            this.parent = parent;
        }

        /// <summary>
        /// The services of a host that runs on behalf of the owner (e.g. the session's runtime).
        /// </summary>
        public ServiceRegistry(AppHost owner, IServiceProvider parent)
            : this(parent)
        {
            Owner = owner;
        }

        public static ServiceRegistry Current => AppHost.Current?.Services;

        /// <summary>
        /// The app host these are the services of.
        /// </summary>
        internal AppHost Owner { get; set; }

        /// <summary>
        /// Makes the owning app host current on this thread if none is (the older code generation's
        /// name for AppHost.MakeCurrentIfNone).
        /// </summary>
        public CurrentSubscription MakeCurrentIfNone() => new CurrentSubscription(Owner != null ? Owner.MakeCurrentIfNone() : default);

        public readonly struct CurrentSubscription : IDisposable
        {
            readonly AppHost.Frame frame;

            internal CurrentSubscription(AppHost.Frame frame)
            {
                this.frame = frame;
            }

            public void Dispose() => frame.Dispose();
        }

        public static ServiceRegistry CurrentOrGlobal => AppHost.CurrentOrGlobal.Services;

        public void RegisterService<T>(T service) where T : class
        {
            services[typeof(T)] = service;
        }

        public void RegisterService(Type serviceType, object service)
        {
            services[serviceType] = service;
        }

        public T GetService<T>() where T : class => GetService(typeof(T)) as T;

        public object GetService(Type serviceType)
        {
            if (services.TryGetValue(serviceType, out var service))
                return service;
            if (serviceType == typeof(IServiceProvider) || serviceType == typeof(ServiceRegistry))
                return this;
            return parent?.GetService(serviceType);
        }

        public T GetOrAddService<T>(Func<IServiceProvider, T> factory) where T : class
        {
            return GetService<T>() ?? (T)services.GetOrAdd(typeof(T), _ => factory(this));
        }

        public void Dispose()
        {
            foreach (var service in services.Values.OfType<IDisposable>().ToList())
                service.Dispose();
            services.Clear();
        }
    }
}
