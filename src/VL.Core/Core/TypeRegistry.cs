using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace VL.Core
{
    /// <summary>
    /// The types the libraries registered with an app host, by CLR type and by name.
    /// </summary>
    public class TypeRegistry
    {
        readonly ConcurrentDictionary<Type, IVLTypeInfo> types = new ConcurrentDictionary<Type, IVLTypeInfo>();

        public virtual void RegisterType(Type type, string name, string category, Type producerType)
        {
            types[type] = new VLTypeInfo(type, name ?? type.Name, category ?? string.Empty);
        }

        public virtual IVLTypeInfo GetTypeInfo(Type type)
        {
            return types.GetOrAdd(type, t => new VLTypeInfo(t, t.Name, t.Namespace ?? string.Empty));
        }

        public IEnumerable<IVLTypeInfo> RegisteredTypes => types.Values;

        /// <summary>
        /// The registered type built from the patch element with that id (by its element attribute), or null.
        /// </summary>
        public IVLTypeInfo GetTypeById(UniqueId id)
        {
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
            public VLTypeInfo(Type clrType, string name, string category)
            {
                ClrType = clrType;
                Name = name;
                Category = category;
            }

            public Type ClrType { get; }

            public string Name { get; }

            public string Category { get; }

            public string FullName => string.IsNullOrEmpty(Category) ? Name : $"{Name} [{Category}]";

            public override string ToString() => FullName;
        }
    }
}
