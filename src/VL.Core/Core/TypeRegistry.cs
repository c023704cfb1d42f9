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
