using System;
using VL.Core;

namespace VL.AppServices
{
    /// <summary>
    /// Type infos of types no host registered (named after the .NET type, in its namespace), shared by all hosts.
    /// </summary>
    internal sealed class VLTypeInfoFactory
    {
        public static VLTypeInfoFactory Default { get; } = new VLTypeInfoFactory();

        private readonly TypeRegistry registry = new TypeRegistry();

        public IVLTypeInfo GetTypeInfo(Type type) => registry.GetTypeInfo(type);
    }
}
