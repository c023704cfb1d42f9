using System;

namespace VL.Core.CompilerServices
{
    /// <summary>
    /// Names the initializer of a library assembly; the app host runs it when it takes the
    /// assembly in (see AppHost.InitializeAssembly).
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    public sealed class AssemblyInitializerAttribute : Attribute
    {
        public AssemblyInitializerAttribute(Type initializerType)
        {
            InitializerType = initializerType;
        }

        public Type InitializerType { get; }
    }
}
