using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using VL.Lib.Animation;

namespace VL.Core
{
    /// <summary>
    /// What the hosts of exported applications (VL.App.WindowsForms.WindowsFormsAppHost,
    /// VL.App.Console.ConsoleAppHost) share; each drives it from its own main loop. Start runs the
    /// initializers of the libraries the app builds on and creates the app once with the root
    /// context; Frame sets the frame time, runs the tasks enqueued to the host, updates the app
    /// (keeping the instance the update returns) and notifies the frame clock. Disposing the host
    /// disposes the app.
    /// </summary>
    public abstract class MainLoopAppHost : AppHost
    {
        readonly Func<NodeContext, object> create;
        readonly Func<object, object> update;
        readonly Assembly appAssembly;
        readonly FrameSynchronizationContext synchronizationContext = new FrameSynchronizationContext();
        readonly Stopwatch stopwatch = new Stopwatch();
        object instance;
        volatile bool exitRequested;

        protected MainLoopAppHost(Func<NodeContext, object> create, Func<object, object> update, Assembly appAssembly, string appName)
        {
            this.create = create ?? throw new ArgumentNullException(nameof(create));
            this.update = update ?? throw new ArgumentNullException(nameof(update));
            this.appAssembly = appAssembly;
            AppName = appName;
        }

        protected string AppName { get; }

        protected FrameClock FrameClock { get; } = Clocks.FrameClock;

        /// <summary>
        /// The app instance (the one the last update returned).
        /// </summary>
        public object Instance => instance;

        public override IVLObject App => instance as IVLObject;

        /// <summary>
        /// Work posted here runs on the main loop at the start of the next frame.
        /// </summary>
        public override SynchronizationContext SynchronizationContext => synchronizationContext;

        /// <summary>
        /// Ends the main loop before its next frame (may be called from any thread).
        /// </summary>
        public void Exit() => exitRequested = true;

        protected bool ExitRequested => exitRequested;

        /// <summary>
        /// The main loop's interval in milliseconds: the frame clock's DesiredTimeDifference.
        /// </summary>
        protected int Interval => Math.Max(1, (int)Math.Round(FrameClock.DesiredTimeDifference * 1000));

        protected void Start()
        {
            InitializeLibraries();

            stopwatch.Start();
            FrameClock.SetFrameTime(stopwatch.Elapsed);
            instance = create(RootContext);
        }

        protected void Frame()
        {
            FrameClock.SetFrameTime(stopwatch.Elapsed);
            synchronizationContext.RunEnqueuedTasks();
            instance = update(instance);
            FrameClock.NotifyFrameFinished();
        }

        /// <summary>
        /// Runs the initializers ([assembly: AssemblyInitializer]) of the app's assembly and of the
        /// libraries it references, referenced ones first.
        /// </summary>
        void InitializeLibraries()
        {
            if (appAssembly is null)
                return;
            foreach (var assembly in ReferencedLibraries(appAssembly))
                InitializeAssembly(assembly);
        }

        static IEnumerable<Assembly> ReferencedLibraries(Assembly root)
        {
            var visited = new HashSet<string>();
            var result = new List<Assembly>();
            void Visit(Assembly assembly)
            {
                if (!visited.Add(assembly.FullName) || assembly.GlobalAssemblyCache)
                    return;
                foreach (var name in assembly.GetReferencedAssemblies())
                {
                    Assembly reference;
                    try
                    {
                        reference = Assembly.Load(name);
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    Visit(reference);
                }
                result.Add(assembly);
            }
            Visit(root);
            return result;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                using (MakeCurrent())
                    (instance as IDisposable)?.Dispose();
                instance = null;
            }
            base.Dispose(disposing);
        }

        internal sealed class FrameSynchronizationContext : SynchronizationContext
        {
            readonly System.Collections.Concurrent.ConcurrentQueue<(SendOrPostCallback, object)> tasks = new System.Collections.Concurrent.ConcurrentQueue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state) => tasks.Enqueue((d, state));

            public override SynchronizationContext CreateCopy() => this;

            /// <summary>
            /// Runs the tasks enqueued so far; tasks they enqueue run in the next frame.
            /// </summary>
            public void RunEnqueuedTasks()
            {
                for (var count = tasks.Count; count > 0 && tasks.TryDequeue(out var task); count--)
                    task.Item1(task.Item2);
            }
        }
    }
}
