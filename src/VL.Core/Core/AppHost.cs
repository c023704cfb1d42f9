using System;
using System.Reactive;
using System.Reactive.Subjects;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using VL.AppServices;
using VL.Core.CompilerServices;

namespace VL.Core
{
    /// <summary>
    /// The host an application (or the editor's runtime) runs in: its services, its factory, its
    /// root node context. One host is current per thread (MakeCurrent); the first host made is the
    /// global one, which serves wherever no host is current.
    /// </summary>
    public abstract class AppHost : IDisposable
    {
        [ThreadStatic]
        static AppHost s_current;
        static AppHost s_global;

        readonly Subject<Unit> onExit = new Subject<Unit>();
        NodeContext rootContext;
        bool isDisposed;

        protected AppHost(IServiceProvider services = null, ILoggerFactory loggerFactory = null, ILogger defaultLogger = null)
        {
            Services = new ServiceRegistry(services) { Owner = this };
            Factory = new VLFactory(this);
            LoggerFactory = loggerFactory ?? NullLoggerFactory.Instance;
            DefaultLogger = defaultLogger ?? LoggerFactory.CreateLogger("Default");
            Interlocked.CompareExchange(ref s_global, this, null);
        }

        /// <summary>
        /// The host that is current on this thread (null if none).
        /// </summary>
        public static AppHost Current => s_current;

        /// <summary>
        /// The global host: the first one made. If none was made yet a plain one is made.
        /// </summary>
        public static AppHost Global
        {
            get
            {
                if (s_global is null)
                    new DefaultAppHost();
                return s_global;
            }
        }

        public static AppHost CurrentOrGlobal => s_current ?? Global;

        public static bool IsAnyCurrent => s_current != null;

        /// <summary>
        /// The logger of the current (or global) host.
        /// </summary>
        public static ILogger CurrentDefaultLogger => CurrentOrGlobal.DefaultLogger;

        public ServiceRegistry Services { get; }

        public IVLFactory Factory { get; }

        public virtual TypeRegistry TypeRegistry { get; } = new TypeRegistry();

        public SerializationService SerializationService => Services.GetOrAddService(_ => new SerializationService(this));

        public ILoggerFactory LoggerFactory { get; }

        public ILogger DefaultLogger { get; }

        /// <summary>
        /// Fires once when the host shuts down (is disposed).
        /// </summary>
        public IObservable<Unit> OnExit => onExit;

        public bool IsDisposed => isDisposed;

        /// <summary>
        /// The context nodes made by this host at the root get (sub-contexts derive from it).
        /// </summary>
        internal virtual NodeContext RootContext => rootContext ??= NodeContext.Create(this);

        public virtual string AppPath => AppDomain.CurrentDomain.BaseDirectory;

        public virtual bool IsUser => false;

        public virtual IVLObject App => null;

        public virtual SynchronizationContext SynchronizationContext => SynchronizationContext.Current;

        public virtual string GetDocumentPath(UniqueId documentId) => null;

        public virtual string GetPackagePath(string packageId) => CompilationHelper.GetPackagePath(packageId);

        /// <summary>
        /// Called with an exception a node could not handle; rethrows it unless a host overrides.
        /// </summary>
        protected virtual void OnException(ExceptionDispatchInfo exceptionDispatchInfo) => exceptionDispatchInfo.Throw();

        public void HandleException(Exception exception) => OnException(ExceptionDispatchInfo.Capture(exception));

        /// <summary>
        /// Reports an exception the host caught itself (a session shows it; see OnException).
        /// </summary>
        public void ReportException(ExceptionDispatchInfo exceptionDispatchInfo) => OnException(exceptionDispatchInfo);

        /// <summary>
        /// Runs the initializer, after the ones it depends on, each once per host.
        /// </summary>
        public void Initialize(AssemblyInitializer initializer)
        {
            var collector = new DependencyCollector(this);
            collector.AddDependency(initializer);
            collector.ConfigureAll();
        }

        /// <summary>
        /// Runs the initializer the assembly names in its AssemblyInitializer attribute (if any).
        /// </summary>
        public void InitializeAssembly(System.Reflection.Assembly assembly)
        {
            var attribute = (AssemblyInitializerAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyInitializerAttribute));
            if (attribute is null)
                return;
            var defaultField = attribute.InitializerType.GetField("Default", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.FlattenHierarchy);
            var initializer = (AssemblyInitializer)(defaultField?.GetValue(null) ?? Activator.CreateInstance(attribute.InitializerType));
            Initialize(initializer);
        }

        /// <summary>
        /// The initializers this host was configured with (each runs once per host).
        /// </summary>
        internal readonly System.Collections.Generic.HashSet<AssemblyInitializer> ConfiguredInitializers = new System.Collections.Generic.HashSet<AssemblyInitializer>();

        public object GetDefaultValue(Type type) => Factory.GetDefaultValue(type);

        public T GetDefaultValue<T>() => (T)(GetDefaultValue(typeof(T)) ?? default(T));

        /// <summary>
        /// Makes this host the current one on this thread until the frame is disposed.
        /// </summary>
        public Frame MakeCurrent() => new Frame(this);

        /// <summary>
        /// Makes this host current only if no host is current on this thread.
        /// </summary>
        public Frame MakeCurrentIfNone() => s_current is null ? new Frame(this) : default;

        public void Dispose()
        {
            if (isDisposed)
                return;
            isDisposed = true;
            try
            {
                onExit.OnNext(Unit.Default);
                onExit.OnCompleted();
                Dispose(true);
            }
            finally
            {
                Services.Dispose();
                Interlocked.CompareExchange(ref s_global, null, this);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Keeps a host current on this thread; disposing brings back the one current before.
        /// </summary>
        public readonly struct Frame : IDisposable
        {
            readonly AppHost previous;
            readonly bool isActive;

            internal Frame(AppHost appHost)
            {
                previous = s_current;
                isActive = true;
                s_current = appHost;
            }

            public void Dispose()
            {
                if (isActive)
                    s_current = previous;
            }
        }

        sealed class DefaultAppHost : AppHost
        {
        }
    }
}
