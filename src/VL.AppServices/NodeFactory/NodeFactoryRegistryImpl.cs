using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Reflection;
using VL.Core;

namespace VL.AppServices.NodeFactory
{
    /// <summary>
    /// The node factory registry of a host that also remembers which assembly registered each factory (the one whose
    /// initializer was running), so the factories an assembly brings can be listed (its node factory symbol sources).
    /// </summary>
    public sealed class NodeFactoryRegistryImpl : NodeFactoryRegistry
    {
        [ThreadStatic]
        static Assembly s_configuringAssembly;

        readonly ConcurrentDictionary<Assembly, List<IVLNodeDescriptionFactory>> factoriesByAssembly = new ConcurrentDictionary<Assembly, List<IVLNodeDescriptionFactory>>();

        public override void RegisterNodeFactory(IVLNodeDescriptionFactory factory)
        {
            base.RegisterNodeFactory(factory);
            var assembly = s_configuringAssembly ?? factory.GetType().Assembly;
            var list = factoriesByAssembly.GetOrAdd(assembly, _ => new List<IVLNodeDescriptionFactory>());
            lock (list)
            {
                if (!list.Contains(factory))
                    list.Add(factory);
            }
        }

        /// <summary>
        /// The node factories the assemblies register: their initializers run on the host (once per host) with this
        /// registry as the host's NodeFactoryRegistry service.
        /// </summary>
        public static ImmutableArray<IVLNodeDescriptionFactory> CollectFactories(AppHost appHost, IEnumerable<Assembly> assemblies)
        {
            var registry = appHost.Services.GetOrAddService<NodeFactoryRegistry>(_ => new NodeFactoryRegistryImpl()) as NodeFactoryRegistryImpl;
            var result = ImmutableArray.CreateBuilder<IVLNodeDescriptionFactory>();
            using (appHost.MakeCurrentIfNone())
            {
                foreach (var assembly in assemblies)
                {
                    var previous = s_configuringAssembly;
                    s_configuringAssembly = assembly;
                    try
                    {
                        appHost.InitializeAssembly(assembly);
                    }
                    finally
                    {
                        s_configuringAssembly = previous;
                    }

                    if (registry != null && registry.factoriesByAssembly.TryGetValue(assembly, out var list))
                    {
                        lock (list)
                            result.AddRange(list);
                    }
                }
            }
            return result.ToImmutable();
        }
    }
}
