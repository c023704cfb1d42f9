using System;
using System.Collections.Concurrent;
using VL.Core;

namespace VL.AppServices
{
    /// <summary>
    /// Type registry of a host: the types its initializers register (with their VL names and
    /// categories); any other type gets its info from the shared factory.
    /// </summary>
    internal sealed class TypeRegistryImpl : TypeRegistry
    {
        private readonly VLTypeInfoFactory factory;
        private readonly ConcurrentDictionary<Type, bool> registered = new ConcurrentDictionary<Type, bool>();

        public TypeRegistryImpl(VLTypeInfoFactory factory)
        {
            this.factory = factory ?? throw new ArgumentNullException(nameof(factory));
        }

        public override void RegisterType(Type type, string name, string category, Type producerType)
        {
            base.RegisterType(type, name, category, producerType);
            registered[type] = true;
        }

        public override IVLTypeInfo GetTypeInfo(Type type)
            => registered.ContainsKey(type) ? base.GetTypeInfo(type) : factory.GetTypeInfo(type);
    }
}
