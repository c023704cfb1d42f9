using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;

namespace VL.Core.CompilerServices
{
    /// <summary>
    /// Current-generation adaptive nodes take a witness struct (the generated
    /// __AdaptiveImplementations__ struct) that holds static implementations of the adaptive
    /// interfaces. net48 has no static abstract interface members, so the interfaces are marks and
    /// the generic node finds the static method on the witness here: by name and by the parameter
    /// types of the delegate (out/ref parameters included).
    /// </summary>
    public static class Witness
    {
        static readonly ConcurrentDictionary<(Type, Type, string), Delegate> cache = new ConcurrentDictionary<(Type, Type, string), Delegate>();

        public static TDelegate Get<TDelegate>(Type witness, string name) where TDelegate : Delegate
        {
            return (TDelegate)cache.GetOrAdd((typeof(TDelegate), witness, name), key =>
            {
                var parameters = typeof(TDelegate).GetMethod("Invoke").GetParameters().Select(p => p.ParameterType).ToArray();
                var method = witness.GetMethod(name, BindingFlags.Public | BindingFlags.Static, null, parameters, null);
                if (method is null)
                    throw new MissingMethodException(witness.FullName, name);
                return method.CreateDelegate(typeof(TDelegate));
            });
        }
    }
}
