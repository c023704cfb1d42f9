/*
 * Keeps one runtime instance per process entry point and drives them as a group. SyncEntryPoints
 * creates an instance for each new entry point and disposes those whose node is gone.
 * StepInstances and StopInstances then act on that set. FInstances is an immutable array that is
 * replaced on each change, so every loop walks the array as it was when the loop began.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Loader;
using VL.Core;
using VL.Lang.Symbols;
using VL.Model;
using VL.Core.CompilerServices;
using VL.Lang;

namespace VL.Lang.Platforms
{
    public class ImplicitEntryPointInstanceManager
    {
        readonly VLSession FSession;
        readonly IServiceProvider FServiceProvider;
        readonly AssemblyLoadContext? FAssemblyLoadContext;

        public ImplicitEntryPointInstanceManager(VLSession session, IServiceProvider serviceProvider, AssemblyLoadContext? assemblyLoadContext = null)
        {
            FSession = session ?? throw new ArgumentNullException(nameof(session));
            FServiceProvider = serviceProvider ?? throw new ArgumentNullException(nameof(serviceProvider));
            FAssemblyLoadContext = assemblyLoadContext;
        }

        ImmutableArray<RuntimeInstance> FInstances = ImmutableArray<RuntimeInstance>.Empty;
        public IEnumerable<IRuntimeInstance> Instances => FInstances;

        public void SyncEntryPoints(IEnumerable<IProcessDefinitionSymbol> entryPoints)
        {
            // Create new instances if needed
            foreach (var entryPoint in entryPoints)
            {
                // An entry point whose node already matches an instance (compared with ==) keeps
                // that instance, so a repeated entry point does not create a second one.
                var instance = FInstances.FirstOrDefault(i => i.Node == entryPoint);
                if (instance == null)
                {
                    instance = new RuntimeInstance(entryPoint, FServiceProvider, FAssemblyLoadContext);
                    FInstances = FInstances.Add(instance);
                }
            }

            // Stop instances that we don't need anymore
            foreach (var instance in FInstances)
            {
                // Instances no longer listed are disposed before being dropped from the array.
                if (entryPoints.FirstOrDefault(id => id == instance.Node) is null)
                {
                    instance.Dispose();
                    FInstances = FInstances.Remove(instance);
                }
            }
        }

        public void StopInstancesSafe()
        {
            try
            {
                StopInstances();
            }
            catch (Exception e)
            {
                // An exception from StopInstances goes to the trace error log instead of reaching
                // the caller.
                Trace.TraceError(e.ToString());
            }
        }

        public void StopInstances()
        {
            // Stop everything
            var exceptions = ImmutableArray<Exception>.Empty;
            // Each stop has its own try, so one failing instance does not keep the rest running,
            // and EverythingStopped is still raised afterwards.
            foreach (var instance in FInstances)
            {
                try
                {
                    instance.Stop();
                }
                catch (Exception e)
                {
                    exceptions = exceptions.Add(e);
                }
            }
            try
            {
                FSession.EverythingStopped.OnNext(VLSession.NoArgs.Default);
            }
            catch (Exception e)
            {
                exceptions = exceptions.Add(e);
            }
        }

        public void StepInstances(ITargetCompilation compilation, out bool hadToKill)
        {
            var exceptions = ImmutableArray<Exception>.Empty;
            hadToKill = false;
            // Every instance is stepped even when an earlier one throws; ordinary errors are
            // rethrown together as one AggregateException after the loop.
            foreach (var instance in FInstances)
            {
                try
                {
                    instance.Step(compilation);
                }
                catch (Exception e)
                {
                    // A RuntimeCommandException found innermost is not reported as an error:
                    // Restart kills the instance and sets hadToKill, and any other command is
                    // dropped.
                    if (ExceptionUtils.InnermostException(e) is RuntimeCommandException rcException)
                    {
                        if (rcException.RuntimeCommand == RuntimeCommand.Restart)
                        {
                            hadToKill = true;
                            instance.Stop(isKill: true);
                        }
                    }
                    else
                    {
                        exceptions = exceptions.Add(e);
                    }
                }
                finally
                {
                    // Runs after every instance's step, whether it threw or not, before the next
                    // instance steps.
                    RuntimeCommandException.Reset();
                }
            }
            if (exceptions.Any())
            {
                throw new AggregateException(exceptions);
            }
        }
    }
}
