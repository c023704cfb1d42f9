using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace VL.Core.CompilerServices
{
    /// <summary>
    /// Makes instances of types looked up at run time (IVLTypeInfo.CreateInstance). An adaptive type
    /// ([AdaptiveType], abstract, made by a static Create&lt;TWitness&gt;(NodeContext)) is made through
    /// that Create, closed over a witness struct that meets its constraints: a struct of the type's
    /// assembly (a generic one closed over the type's arguments) or of another loaded assembly.
    /// Any other type is made by the app's factory.
    /// </summary>
    public static class AdaptiveInstances
    {
        static readonly ConcurrentDictionary<Type, MethodInfo> creators = new ConcurrentDictionary<Type, MethodInfo>();

        public static object Create(Type type, NodeContext context, IReadOnlyDictionary<string, object> properties)
        {
            var appHost = context?.AppHost ?? AppHost.CurrentOrGlobal;
            object instance;
            var definition = type.IsGenericType ? type.GetGenericTypeDefinition() : type;
            if (type.IsAbstract && definition.IsDefined(typeof(AdaptiveTypeAttribute), false))
            {
                var create = creators.GetOrAdd(type, FindCreator);
                using (appHost.MakeCurrentIfNone())
                    instance = create.Invoke(null, new object[] { context });
            }
            else
                instance = appHost.Factory.CreateInstance(type, context);
            if (properties != null && properties.Count > 0 && instance is IVLObject vlObject)
                instance = vlObject.With(properties);
            return instance;
        }

        static MethodInfo FindCreator(Type type)
        {
            var create = type.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == "Create" && m.IsGenericMethodDefinition && m.GetGenericArguments().Length == 1
                    && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(NodeContext));
            if (create is null)
                throw new MissingMethodException(type.FullName, "Create<TWitness>(NodeContext)");
            var typeArguments = type.IsGenericType ? type.GetGenericArguments() : Type.EmptyTypes;
            foreach (var witness in Candidates(type.Assembly, typeArguments)
                .Concat(AppDomain.CurrentDomain.GetAssemblies().Where(a => a != type.Assembly).SelectMany(a => Candidates(a, typeArguments))))
            {
                try
                {
                    return create.MakeGenericMethod(witness);
                }
                catch (ArgumentException)
                {
                    // the witness does not meet the constraints: try the next
                }
            }
            throw new InvalidOperationException($"No witness struct found for {type}.");
        }

        static IEnumerable<Type> Candidates(Assembly assembly, Type[] typeArguments)
        {
            Type[] types;
            try { types = assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            foreach (var t in types)
            {
                if (!t.IsValueType || t.IsEnum || !t.Name.StartsWith("__Adaptive", StringComparison.Ordinal))
                    continue;
                if (!t.IsGenericTypeDefinition)
                    yield return t;
                else if (t.GetGenericArguments().Length == typeArguments.Length)
                {
                    Type closed = null;
                    try { closed = t.MakeGenericType(typeArguments); }
                    catch (ArgumentException) { }
                    if (closed != null)
                        yield return closed;
                }
            }
        }
    }
}
