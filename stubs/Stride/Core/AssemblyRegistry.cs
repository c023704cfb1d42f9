// Stand-in for Stride.Core.Reflection.AssemblyRegistry and AssemblyCommonCategories (Stride.Core):
// assemblies registered under categories such as "engine".
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Stride.Core.Reflection
{
    public static class AssemblyCommonCategories
    {
        public const string Engine = "engine";
        public const string Assets = "assets";
    }

    public static class AssemblyRegistry
    {
        private static readonly object gate = new object();
        private static readonly Dictionary<string, HashSet<Assembly>> byCategory = new Dictionary<string, HashSet<Assembly>>();

        public static void Register(Assembly assembly, params string[] categories)
        {
            lock (gate)
            {
                foreach (var category in categories)
                {
                    if (!byCategory.TryGetValue(category, out var set))
                        byCategory[category] = set = new HashSet<Assembly>();
                    set.Add(assembly);
                }
            }
        }

        public static IReadOnlyList<Assembly> Find(string category)
        {
            lock (gate)
                return byCategory.TryGetValue(category, out var set) ? set.ToList() : new List<Assembly>();
        }
    }
}
