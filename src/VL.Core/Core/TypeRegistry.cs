/*
 * Keeps one type description per CLR type in a concurrent map. Explicit registration writes or
 * replaces an entry with the given name and category, while a lookup of an unregistered type adds
 * an entry on the fly, named after the CLR type and categorized by its namespace. A type
 * description lists its public instance fields and non-indexed properties lazily as property
 * descriptions. Both kinds of description resolve further types through the same registry, so
 * member types and generic instantiations also end up in the map. A patch element's type is found
 * by scanning the entries for a matching element attribute.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace VL.Core
{
    /// <summary>
    /// The types the libraries registered with an app host, by CLR type and by name.
    /// </summary>
    public class TypeRegistry
    {
        /// <summary>
        /// Keyed by CLR type; the concurrent map lets registration and lookups run on different
        /// threads.
        /// </summary>
        readonly ConcurrentDictionary<Type, IVLTypeInfo> types = new ConcurrentDictionary<Type, IVLTypeInfo>();

        public virtual void RegisterType(Type type, string name, string category, Type producerType)
        {
            // Overwrites any earlier entry, including one that GetTypeInfo added; a null name
            // falls back to the CLR name and a null category to empty.
            types[type] = new VLTypeInfo(this, type, name ?? type.Name, category ?? string.Empty);
        }

        public virtual IVLTypeInfo GetTypeInfo(Type type)
        {
            // GetOrAdd stores only one description per type, even if two threads race to create
            // it.
            return types.GetOrAdd(type, t => new VLTypeInfo(this, t, t.Name, t.Namespace ?? string.Empty));
        }

        /// <summary>
        /// This view also includes types that were only looked up, because GetTypeInfo adds them.
        /// </summary>
        public IEnumerable<IVLTypeInfo> RegisteredTypes => types.Values;

        /// <summary>
        /// The registered type built from the patch element with that id (by its element attribute), or null.
        /// </summary>
        public IVLTypeInfo GetTypeById(UniqueId id)
        {
            // Linear scan in which the first match wins; the compared ids carry tracing id 0, and
            // UniqueId equality ignores tracing ids anyway.
            foreach (var type in types.Values)
            {
                var element = System.Reflection.CustomAttributeExtensions.GetCustomAttribute<VL.AppServices.CompilerServices.ElementAttribute>(type.ClrType, false);
                if (element != null && new UniqueId(element.DocumentId, element.PersistentId) == id)
                    return type;
            }
            return null;
        }

        sealed class VLTypeInfo : IVLTypeInfo
        {
            readonly TypeRegistry registry;
            /// <summary>
            /// Null until Properties is first read, then cached.
            /// </summary>
            IReadOnlyList<IVLPropertyInfo> properties;

            public VLTypeInfo(TypeRegistry registry, Type clrType, string name, string category)
            {
                this.registry = registry;
                ClrType = clrType;
                Name = name;
                Category = category;
            }

            public Type ClrType { get; }

            public string Name { get; }

            public string Category { get; }

            /// <summary>
            /// Name "Foo" with category "Bar" gives "Foo [Bar]"; an empty category gives "Foo".
            /// </summary>
            public string FullName => string.IsNullOrEmpty(Category) ? Name : $"{Name} [{Category}]";

            /// <summary>
            /// Keeps fields and properties without index parameters, and skips names starting with
            /// "__" and members declared by PatchedObject or object.
            /// </summary>
            public IReadOnlyList<IVLPropertyInfo> Properties => properties ??= ClrType
                .GetMembers(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => (m is FieldInfo || m is PropertyInfo p && p.GetIndexParameters().Length == 0) && !m.Name.StartsWith("__")
                    && m.DeclaringType != typeof(PatchedObject) && m.DeclaringType != typeof(object))
                .Select(m => (IVLPropertyInfo)new VLPropertyInfo(registry, this, m))
                .ToList();

            public IVLPropertyInfo GetProperty(string name) => Properties.FirstOrDefault(p => p.Name == name);

            /// <summary>
            /// A constructed ClrType is first reduced to its definition, then closed over the
            /// arguments' CLR types; a non-generic ClrType throws from GetGenericTypeDefinition.
            /// The result goes through GetTypeInfo, so it is added to the map.
            /// </summary>
            public IVLTypeInfo MakeGenericType(IReadOnlyList<IVLTypeInfo> arguments)
                => registry.GetTypeInfo((ClrType.IsGenericTypeDefinition ? ClrType : ClrType.GetGenericTypeDefinition()).MakeGenericType(arguments.Select(a => a.ClrType).ToArray()));

            public object CreateInstance(NodeContext context, IReadOnlyDictionary<string, object> properties = null)
                => VL.Core.CompilerServices.AdaptiveInstances.Create(ClrType, context, properties);

            public override string ToString() => FullName;
        }

        sealed class VLPropertyInfo : IVLPropertyInfo
        {
            readonly TypeRegistry registry;
            readonly MemberInfo member;

            public VLPropertyInfo(TypeRegistry registry, IVLTypeInfo declaringType, MemberInfo member)
            {
                this.registry = registry;
                this.member = member;
                DeclaringType = declaringType;
            }

            public string Name => member.Name;

            public IVLTypeInfo DeclaringType { get; }

            /// <summary>
            /// Resolved through the registry on every read, which adds the member's type to the map
            /// if it is absent.
            /// </summary>
            public IVLTypeInfo Type => registry.GetTypeInfo(member is FieldInfo f ? f.FieldType : ((PropertyInfo)member).PropertyType);

            public IEnumerable<T> GetAttributes<T>() where T : Attribute => member.GetCustomAttributes<T>(true);

            public override string ToString() => $"{DeclaringType.Name}.{Name}";
        }
    }
}
