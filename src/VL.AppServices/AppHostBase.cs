using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Reflection;
using Microsoft.Extensions.Logging;
using VL.AppServices.Logging;
using VL.Core.Logging;
using VL.Core;

namespace VL.AppServices
{
    /// <summary>
    /// Base of the hosts the app services run programs in (the development environment, each running
    /// entry point, the editor's viewer host): it brings its own type registry, a cache of node
    /// factories and the set of assemblies whose initializers it runs.
    /// </summary>
    public abstract class AppHostBase : AppHost
    {
        private readonly TypeRegistry typeRegistry;
        private ImmutableArray<Assembly> scope = ImmutableArray<Assembly>.Empty;

        internal AppHostBase(TypeRegistry typeRegistry, IServiceProvider services = null, LoggerFactoryImpl loggerFactory = null, ILogger defaultLogger = null)
            : base(services, loggerFactory, defaultLogger)
        {
            this.typeRegistry = typeRegistry ?? throw new ArgumentNullException(nameof(typeRegistry));
        }

        public override TypeRegistry TypeRegistry => typeRegistry;

        /// <summary>
        /// The node factories of this host (shared with hosts that run on behalf of it).
        /// </summary>
        public abstract NodeFactoryCache NodeFactoryCache { get; }

        /// <summary>
        /// The frame clock of the program this host runs (current on its thread while it steps).
        /// </summary>
        protected readonly VL.Lib.Animation.FrameClock frameClock = new VL.Lib.Animation.FrameClock();

        /// <summary>
        /// The name of the program this host runs (its file name without extension).
        /// </summary>
        public string AppName => System.IO.Path.GetFileNameWithoutExtension(AppPath);

        /// <summary>
        /// Creates an instance of the given (patched or imported) type as the type registry describes it.
        /// </summary>
        protected object CreateInstance(Type type, NodeContext context, IReadOnlyDictionary<string, object> properties)
            => TypeRegistry.GetTypeInfo(type).CreateInstance(context, properties);

        /// <summary>
        /// Where the log messages of this host come from.
        /// </summary>
        internal virtual LogSource LogSource => LogSource.Default;

        /// <summary>
        /// Whether patched objects are serialized by their generic serializer (hosts that only edit skip it).
        /// </summary>
        public virtual bool SkipPatchedObjectSerializer => false;

        /// <summary>
        /// The assemblies whose initializers this host runs.
        /// </summary>
        public ImmutableArray<Assembly> Scope => scope;

        /// <summary>
        /// Sets the assemblies of this host; with refreshNow their initializers run at once,
        /// otherwise when Refresh is called.
        /// </summary>
        protected void SetScope(IEnumerable<Assembly> assemblies, bool refreshNow)
        {
            scope = assemblies.ToImmutableArray();
            if (refreshNow)
                Refresh();
        }

        /// <summary>
        /// Runs the initializers of the assemblies in scope (each initializer runs once per host).
        /// </summary>
        public void Refresh()
        {
            using var _ = MakeCurrentIfNone();
            foreach (var assembly in scope)
                InitializeAssembly(assembly);
        }

        /// <summary>
        /// Hook for hosts that own more than their services (which AppHost disposes); called once on dispose.
        /// </summary>
        protected virtual void DisposeComponents()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                DisposeComponents();
            base.Dispose(disposing);
        }
    }
}
