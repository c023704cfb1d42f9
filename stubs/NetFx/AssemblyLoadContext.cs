// Fill for System.Runtime.Loader.AssemblyLoadContext (missing on net48): the members VL.Lang calls, over
// Assembly.Load*/AppDomain. net48 has one load context per app domain and cannot unload assemblies, so
// every context loads into the current app domain; Default's Resolving is raised from AppDomain.AssemblyResolve.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace System.Runtime.Loader
{
    public class AssemblyLoadContext
    {
        static AssemblyLoadContext s_default;

        readonly List<Assembly> assemblies = new List<Assembly>();
        Func<AssemblyLoadContext, AssemblyName, Assembly> resolving;

        public AssemblyLoadContext(string name, bool isCollectible = false)
        {
            Name = name;
            IsCollectible = isCollectible;
        }

        public static AssemblyLoadContext Default
        {
            get
            {
                if (s_default == null)
                {
                    var context = new AssemblyLoadContext("Default");
                    AppDomain.CurrentDomain.AssemblyResolve += (_, args) => context.Resolve(new AssemblyName(args.Name));
                    s_default = context;
                }
                return s_default;
            }
        }

        /// <summary>
        /// No contextual reflection context exists on net48.
        /// </summary>
        public static AssemblyLoadContext CurrentContextualReflectionContext => null;

        public string Name { get; }

        public bool IsCollectible { get; }

        public IEnumerable<Assembly> Assemblies
        {
            get
            {
                if (this == s_default)
                    return AppDomain.CurrentDomain.GetAssemblies();
                lock (assemblies)
                    return assemblies.ToArray();
            }
        }

        public event Func<AssemblyLoadContext, AssemblyName, Assembly> Resolving
        {
            add => resolving += value;
            remove => resolving -= value;
        }

        public event Func<Assembly, string, IntPtr> ResolvingUnmanagedDll;

        public Assembly LoadFromAssemblyPath(string assemblyPath) => Add(Assembly.LoadFrom(assemblyPath));

        public Assembly LoadFromStream(Stream assembly)
        {
            using (var memory = new MemoryStream())
            {
                assembly.CopyTo(memory);
                return Add(Assembly.Load(memory.ToArray()));
            }
        }

        /// <summary>
        /// Assemblies can't be unloaded on net48; the context only forgets them.
        /// </summary>
        public void Unload()
        {
            lock (assemblies)
                assemblies.Clear();
        }

        Assembly Add(Assembly assembly)
        {
            lock (assemblies)
                assemblies.Add(assembly);
            return assembly;
        }

        Assembly Resolve(AssemblyName name)
        {
            var handlers = resolving;
            if (handlers == null)
                return null;
            foreach (Func<AssemblyLoadContext, AssemblyName, Assembly> handler in handlers.GetInvocationList())
            {
                var assembly = handler(this, name);
                if (assembly != null)
                    return assembly;
            }
            return null;
        }
    }
}
