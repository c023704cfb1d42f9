/*
 * Maps the types of a previous compilation's assemblies onto those of the current one, so that
 * live objects and proxy factories can be swapped over. The constructor pairs assemblies by name,
 * with any trailing persistent id and age stripped. It then pairs their types first by full name
 * and then by tracing id, and records each new proxy factory type under the type it derives from.
 * SwapFactoriesAndReloadProxies later publishes those factory pairs, builds a node factory
 * registry from the current documents and rebinds the proxies of each swapped factory.
 */
using VL.Core.Utils;
using Microsoft.CodeAnalysis;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Reactive.Subjects;
using System.Reflection;
using System.Text.RegularExpressions;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Diagnostics;
using VL.Core.Import;
using VL.Lang.PublicAPI;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Platforms
{
    internal static class NameUtils
    {
        /// <summary>
        /// Matches, at the end of a name, a dot plus 22 ASCII letters or digits, optionally
        /// followed by a dot and a decimal age; for "Foo.abcdefghijklmnopqrstuv.3" the Id group is
        /// the 22 characters and Age is 3.
        /// </summary>
        static readonly Regex reg = new Regex(@"\.(?<Id>([a-z]|[A-Z]|[0-9]){22})(\.(?<Age>[0-9]+))?$", RegexOptions.Compiled);

        public static bool TryParsePersistentId(string fileName, out string id)
        {
            var match = reg.Match(fileName);
            if (match.Success)
            {
                id = match.Groups["Id"].Value;
                return true;
            }
            else
            {
                id = null;
                return false;
            }
        }
        public static bool TryParsePersistentIdAndAge(string fileName, out string id, out int age)
        {
            var match = reg.Match(fileName);
            if (match.Success)
            {
                id = match.Groups["Id"].Value;
                // When the optional Age group did not match, its value is empty, TryParse fails
                // and age falls back to 0, so a name with an id but no age still succeeds.
                if (int.TryParse(match.Groups["Age"].Value, out int val))
                {
                    age = val;
                }
                else
                {
                    age = 0;
                }
                return true;
            }
            else
            {
                id = null;
                age = 0;
                return false;
            }
        }
    }

    public sealed class HotSwapper : IDisposable
    {
        public readonly ITargetCompilation Compilation;

        /// <summary>
        /// Keyed by reference, so distinct old objects that compare equal by value stay apart; it
        /// starts out holding every old-to-new type pair.
        /// </summary>
        readonly Dictionary<object, object> FSwappedValues = new Dictionary<object, object>(Comparers.ReferenceEqualityComparer<object>.Default);
        readonly Dictionary<Type, Type> FTypeMap;
        readonly Dictionary<Type, Type> FNewFactoryTypes;
        /// <summary>
        /// New types keyed by the age-free assembly name and full type name; adding a second type
        /// with the same pair throws.
        /// </summary>
        readonly Dictionary<(string AssemblyName, string FullName), Type> FNewTypes = new Dictionary<(string, string), Type>();

        public int TraverseCount;
        public int ChangeCount;

        public HotSwapper(ITargetCompilation previous, ITargetCompilation current)
        {
            Compilation = current;

            FTypeMap = new Dictionary<Type, Type>();
            FNewFactoryTypes = new Dictionary<Type, Type>();

            // A null previous compilation counts as having no assemblies, so every current
            // assembly is scanned and all its types count as new.
            BuildTypeMap(
                previous: previous?.Assemblies ?? ImmutableArray<Assembly>.Empty, 
                current: current.Assemblies);

            foreach (var t in FTypeMap)
            {
                FSwappedValues.Add(t.Key, t.Value);
            }
        }

        public void SwapFactoriesAndReloadProxies()
        {
            var swap = new RuntimeGraph.Swap(FNewFactoryTypes);
            RuntimeGraph.HotSwaps.OnNext(swap);

            // Make new factories known, easier then casting the one from ProxyFactory.Context
            var registry = new NodeFactoryRegistry();
            // Documents are registered in ascending compilation age, and each document's directory
            // is registered as a path alongside its node factories.
            foreach (var doc in Compilation.Compilation.DocumentSymbols.OrderBy(d => d.Compilation.Age))
            {
                foreach (var nodeFactory in doc.AvailableNodeFactories)
                {
                    registry.RegisterNodeFactory(nodeFactory);
                }

                registry.RegisterPath(Path.GetDirectoryName(doc.FilePath));
            }

            var proxies = new List<IProxy>();
            foreach (var factory in swap.Factories)
            {
                proxies.Clear();
                factory.CollectProxies(proxies);
                foreach (var proxy in proxies)
                {
                    // Each proxy's context factory is given the registry before its target is
                    // restored, so the new factories are known while restoring.
                    proxy.Target.Context.Factory.RegisterService(registry);

                    CompilationHelper.RestoreTarget(proxy, factory);
                }
            }
        }

        public void Dispose()
        {

        }

        void BuildTypeMap(ImmutableArray<Assembly> previous, ImmutableArray<Assembly> current)
        {
            foreach (var c in current)
            {
                var name = GetAssemblyNameWithoutAge(c);
                // Pairing by id rather than full name lets a rebuilt assembly whose name carries a
                // newer age match its predecessor; with no match prev is null.
                var prev = previous.FirstOrDefault(a => GetAssemblyNameWithoutAge(a) == name);

                // The same assembly object in both compilations is unchanged and skipped.
                if (prev != c)
                {
                    using (var prevTypesPooled = GetDefinedTypesSafe(prev))
                    using (var currentTypesPooled = GetDefinedTypesSafe(c))
                    {
                        var p = prevTypesPooled.Value;
                        var cu = currentTypesPooled.Value;

                        BuildTypeMap(FTypeMap, p, cu);

                        foreach (var t in cu)
                        {
                            FNewTypes.Add((name, t.FullName), t);

                            // If this is a factory then map the old one to it
                            if (t.IsSealed && t.GetCustomAttribute<ProxyFactoryAttribute>() != null)
                            {
                                var newFactoryType = t.AsType();

                                // The old factory is the new one's base type, reduced to its open
                                // generic definition when generic; a second factory with the same
                                // base makes Add throw.
                                var oldFactoryType = newFactoryType.BaseType;
                                if (oldFactoryType.IsGenericType)
                                    oldFactoryType = oldFactoryType.GetGenericTypeDefinition();

                                FNewFactoryTypes.Add(oldFactoryType, newFactoryType);
                            }
                        }
                    }
                }
            }
        }

        static Pooled<List<System.Reflection.TypeInfo>> GetDefinedTypesSafe(Assembly assembly)
        {
            var result = Pooled.GetList<System.Reflection.TypeInfo>();
            try
            {
                // A null assembly yields an empty list; on ReflectionTypeLoadException the types
                // gathered so far are returned, and the caller disposes the pooled list.
                if (assembly != null)
                    foreach (var t in assembly.DefinedTypes)
                        result.Add(t);
            }
            catch (ReflectionTypeLoadException)
            {

            }
            return result;
        }

        static string GetAssemblyNameWithoutAge(Assembly assembly)
        {
            var name = assembly.GetName().Name;
            if (NameUtils.TryParsePersistentId(name, out var id))
            {
                return id;
            }
            return name;
        }

        static void BuildTypeMap(Dictionary<Type, Type> typeMap, IEnumerable<Type> previous, IEnumerable<Type> current)
        {
            var notByName = new List<Type>();

            var currentByName = current.ToDictionary(t => t.FullName);
            foreach (var p in previous)
            {
                var name = p.FullName;
                if (currentByName.TryGetValue(name, out var c))
                {
                    typeMap.Add(p, c);
                }
                else
                {
                    notByName.Add(p);
                }
            }

            // Old types with no name match fall back to tracing id; id 0 is skipped, and a null
            // lookup result leaves the old type unmapped.
            var currentById = current.ToLookup(t => t.GetTracingId());
            foreach (var p in notByName)
            {
                var id = p.GetTracingId();
                if (id != 0)
                {
                    var c = currentById[id].SingleOrDefaultIfNoneOrMany();
                    if (c != null)
                    {
                        typeMap.Add(p, c);
                    }
                }
            }
        }
    }
}
