/*
 * Implements the factory on top of an app host. Type registration is handed to the host's type
 * registry. Services are kept in a concurrent map keyed by the pair of target type and service
 * type. Default values and new instances are made by reflection: a public static method marked
 * with the matching attribute is preferred and run with the app host made current if none is,
 * otherwise CLR defaults or Activator are used.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using VL.Core.CompilerServices;

namespace VL.Core
{
    /// <summary>
    /// The factory of an app host (see IVLFactory).
    /// </summary>
    sealed class VLFactory : IVLFactory
    {
        /// <summary>
        /// Registering the same pair again replaces its factory.
        /// </summary>
        readonly ConcurrentDictionary<(Type, Type), Func<object, object>> services = new ConcurrentDictionary<(Type, Type), Func<object, object>>();

        public VLFactory(AppHost appHost)
        {
            AppHost = appHost;
        }

        public AppHost AppHost { get; }

        public TypeRegistry TypeRegistry => AppHost.TypeRegistry;

        public void RegisterType(Type type, string name, string @namespace, Type producerType)
        {
            TypeRegistry.RegisterType(type, name, @namespace, producerType);
        }

        public void RegisterService(Type forType, Type serviceType, Func<object, object> createService)
        {
            services[(forType, serviceType)] = createService;
        }

        public Func<object, object> GetServiceFactory(Type forType, Type serviceType)
        {
            // A service registered for the type itself, else for a base type or an interface.
            for (var t = forType; t != null; t = t.BaseType)
                if (services.TryGetValue((t, serviceType), out var create))
                    return create;
            // Interfaces are tried only after the whole base-type chain fails, in the order
            // GetInterfaces yields them, which is not fixed; if two interfaces both have a
            // registration, which one wins is not determined.
            foreach (var i in forType.GetInterfaces())
                if (services.TryGetValue((i, serviceType), out var create))
                    return create;
            return null;
        }

        public object GetDefaultValue(Type type)
        {
            // The type's own default (its CreateDefault operation), else the CLR default.
            var createDefault = type.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(m => m.GetParameters().Length == 0 && m.ReturnType == type && m.IsDefined(typeof(CreateDefaultAttribute), false));
            // Only a parameterless static method returning exactly this type qualifies.
            if (createDefault != null)
                using (AppHost.MakeCurrentIfNone())
                    return createDefault.Invoke(null, null);
            if (type == typeof(string))
                return string.Empty;
            // An immutable collection's empty instance (Spread<T>.Empty, ImmutableList<T>.Empty …).
            var empty = type.GetField("Empty", BindingFlags.Public | BindingFlags.Static);
            // A field typed as a base class or interface does not qualify; the property is checked
            // only when no matching field exists.
            if (empty != null && empty.FieldType == type)
                return empty.GetValue(null);
            var emptyProperty = type.GetProperty("Empty", BindingFlags.Public | BindingFlags.Static);
            if (emptyProperty != null && emptyProperty.PropertyType == type)
                return emptyProperty.GetValue(null);
            // Value types get their zeroed instance; reference types that matched none of the
            // cases above get null.
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }

        public object CreateInstance(Type type, NodeContext nodeContext)
        {
            // The method needs exactly one parameter, of type NodeContext; the first such method
            // that reflection returns is used.
            var create = type.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(m => m.IsDefined(typeof(CreateNewAttribute), false) && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(NodeContext));
            if (create != null)
                using (AppHost.MakeCurrentIfNone())
                    return create.Invoke(null, new object[] { nodeContext });
            // Needs a public parameterless constructor, otherwise Activator throws.
            return Activator.CreateInstance(type);
        }
    }
}
