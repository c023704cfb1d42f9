/*
 * Extension helpers that copy Unity container registrations. Open generic registrations are
 * re-registered in closed form by substituting a concrete type, and named registrations are copied
 * as unnamed defaults. Each copy gets a fresh lifetime manager of the same kind through Clone.
 */
using Microsoft.Practices.Unity;
using System;

namespace VL.Core.Service
{
    public static class UnityContainerExtensions
    {
        /// <summary>
        /// The is-checks run in this order and also match subclasses, so a subclass gets a new
        /// instance of the first listed base kind; any other manager yields null.
        /// </summary>
        public static LifetimeManager Clone(this LifetimeManager reg)
        {
            if (reg is TransientLifetimeManager)
            {
                return new TransientLifetimeManager();
            }
            else if (reg is ContainerControlledLifetimeManager)
                return new ContainerControlledLifetimeManager();
            else if (reg is HierarchicalLifetimeManager)
                return new HierarchicalLifetimeManager();
            else if (reg is PerResolveLifetimeManager)
                return new PerResolveLifetimeManager();
            else if (reg is PerThreadLifetimeManager)
                return new PerThreadLifetimeManager();
            else if (reg is ExternallyControlledLifetimeManager)
                return new ExternallyControlledLifetimeManager();
            else
                return null;
            
        }
        public static void RegisterClosedTypes(this IUnityContainer container, Type cc, Type concrete, bool defaultmapping)
        {
            foreach (var registration in container.Registrations)
            {
                // Only registrations whose registered or mapped type has no FullName are
                // considered. .NET reports no FullName for generic types built over unresolved
                // type parameters.
                if (registration.RegisteredType.FullName == null || registration.MappedToType.FullName == null)
                {
                    var rt = registration.RegisteredType.CloseBySubstitution(cc, concrete);
                    // If substitution changed the registered type, CanBeMadeOf supplies the
                    // parameter assignments used to close the mapped type the same way.
                    if (rt != registration.RegisteredType)
                    {
                        // Closing might not succeed if concrete is 'generic'
                        Tuple<Type, Type>[] mappings;
                        if (concrete.CanBeMadeOf(cc, out mappings))
                        {
                            var newmapping = registration.MappedToType.CloseBySubstitution(mappings);
                            container.RegisterType(rt, newmapping, defaultmapping ? null : registration.Name, registration.LifetimeManager.Clone());
                        }
                    }
                    else
                    {
                        // The registered type is unaffected, so only the mapped type is closed,
                        // and it is registered only when substitution actually altered it.
                        var tm = registration.MappedToType.CloseBySubstitution(cc, concrete);
                        if (tm != registration.MappedToType)
                        {
                            container.RegisterType(rt, tm, defaultmapping ? null : registration.Name, registration.LifetimeManager.Clone());
                        }
                    }
                }
            }
        }

        public static void RegisterDefaultMappings(this IUnityContainer container, Type forType)
        {
            foreach (var registration in container.Registrations)
            {
                // The null check keeps unnamed registrations from matching a type whose FullName
                // is also null; each match is re-registered under a null name.
                if (forType.FullName == registration.Name && registration.Name != null)
                {
                    container.RegisterType(registration.RegisteredType, registration.MappedToType, null, registration.LifetimeManager.Clone());
                }
            }
        }
    }
}
