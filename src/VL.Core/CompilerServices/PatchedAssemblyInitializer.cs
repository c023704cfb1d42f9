using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using VL.AppServices.CompilerServices;

namespace VL.Core.CompilerServices
{
    /// <summary>
    /// The initializer generated for a patched library: on Configure it registers the library's
    /// patched types (those carrying an ElementAttribute) with the host's factory, by the name and
    /// category the patch gives them.
    /// </summary>
    public abstract class PatchedAssemblyInitializer<T> : AssemblyInitializer<T>
        where T : PatchedAssemblyInitializer<T>, new()
    {
        protected override void RegisterServices(IVLFactory factory)
        {
            foreach (var type in GetTypes(Assembly))
            {
                if (!type.IsPublic || type.IsDefined(typeof(CompilerGeneratedAttribute), false) || !type.IsDefined(typeof(ElementAttribute), false))
                    continue;
                var name = type.GetCustomAttribute<NameAttribute>()?.Name ?? type.GetCustomAttribute<ElementAttribute>()?.Name ?? type.Name;
                var category = type.GetCustomAttribute<Import.CategoryAttribute>()?.Category;
                factory.RegisterType(type, name, category, null);
            }
            base.RegisterServices(factory);
        }

        /// <summary>
        /// Configures the host, then creates the library's startups (the emitted override lists the visible, used
        /// patches implementing IStartup); those that are disposable are disposed when the host exits.
        /// </summary>
        public override void Configure(AppHost appHost)
        {
            base.Configure(appHost);
            foreach (var startup in GetStartups())
                if (startup is IDisposable disposable)
                    disposable.DisposeBy(appHost);
        }

        protected virtual System.Collections.Generic.IEnumerable<IStartup> GetStartups() => Enumerable.Empty<IStartup>();

        static Type[] GetTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetExportedTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null).ToArray();
            }
        }
    }
}
