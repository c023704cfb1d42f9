using System;
using System.Linq;
using VL.Core;

namespace _System_Reflection_.System.Reflection.IVLFactory
{
    public static class _Operations_
    {
        /// <summary>The factory of the current app.</summary>
        public static global::VL.Core.IVLFactory CreateDefault_H() => AppHost.CurrentOrGlobal.Factory;

        /// <summary>
        /// The type listed under that name: a registered type, else a type of a loaded assembly
        /// named so by its [Name] attribute.
        /// </summary>
        public static void GetTypeByName(global::VL.Core.IVLFactory Input, string Name, out global::VL.Core.IVLFactory Output, out global::System.Type Type)
        {
            Output = Input;
            var registry = (Input?.AppHost ?? AppHost.CurrentOrGlobal).TypeRegistry;
            Type = registry.RegisteredTypes.FirstOrDefault(t => t.Name == Name)?.ClrType;
            if (Type != null)
                return;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                global::System.Type[] types;
                try { types = assembly.GetTypes(); }
                catch (global::System.Reflection.ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                catch (NotSupportedException) { continue; }
                var match = types.FirstOrDefault(t => (global::System.Reflection.CustomAttributeExtensions.GetCustomAttribute<global::VL.Core.CompilerServices.NameAttribute>(t, false))?.Name == Name);
                if (match != null)
                {
                    Type = match;
                    return;
                }
            }
        }

        public static void GetTypeInfo(global::VL.Core.IVLFactory Input, global::System.Type Type, out global::VL.Core.IVLFactory Output, out IVLTypeInfo Type_Info)
        {
            Output = Input;
            Type_Info = Type is null ? null : (Input?.AppHost ?? AppHost.CurrentOrGlobal).TypeRegistry.GetTypeInfo(Type);
        }

        /// <summary>
        /// Registers a service made per instance of TInstance (e.g. the editor view of a module); callers ask for it
        /// with CreateServiceSafe&lt;TService&gt;(instance).
        /// </summary>
        public static void RegisterService<TInstance, TService>(global::VL.Core.IVLFactory Input, Func<TInstance, TService> Constructor, out global::VL.Core.IVLFactory Output)
        {
            Output = Input;
            Input.RegisterService(typeof(TInstance), typeof(TService), instance => Constructor((TInstance)instance));
        }
    }
}
