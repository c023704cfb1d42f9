using System;

namespace VL.Core
{
    /// <summary>
    /// The factory of an app host: the types libraries register (by name and category), the
    /// services registered for a type, default values and new instances.
    /// </summary>
    public interface IVLFactory
    {
        AppHost AppHost { get; }

        void RegisterType(Type type, string name, string @namespace, Type producerType);

        void RegisterService(Type forType, Type serviceType, Func<object, object> createService);

        /// <summary>Makes the service for an instance of forType (null if none is registered).</summary>
        Func<object, object> GetServiceFactory(Type forType, Type serviceType);

        object GetDefaultValue(Type type);

        object CreateInstance(Type type, NodeContext nodeContext);
    }
}
