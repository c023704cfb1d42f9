using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;

namespace _CoreLibBasics_
{
    /// <summary>
    /// Calls the static operations of a generated witness struct (__AdaptiveImplementations__…)
    /// from generic nodes: the current-generation adaptive interfaces are marks only on this
    /// runtime, so the operation is found by name and signature on the witness type.
    /// </summary>
    internal static class AdaptiveWitness<TWitness> where TWitness : struct
    {
        static readonly ConcurrentDictionary<(string, Type), Delegate> cache = new ConcurrentDictionary<(string, Type), Delegate>();

        public static TDelegate Get<TDelegate>(string name) where TDelegate : Delegate
        {
            return (TDelegate)cache.GetOrAdd((name, typeof(TDelegate)), key =>
            {
                var parameters = typeof(TDelegate).GetMethod("Invoke").GetParameters().Select(p => p.ParameterType).ToArray();
                var method = typeof(TWitness).GetMethod(name, BindingFlags.Public | BindingFlags.Static, null, parameters, null)
                    ?? throw new MissingMethodException(typeof(TWitness).FullName, name);
                return Delegate.CreateDelegate(typeof(TDelegate), method);
            });
        }

        public delegate void CreateDefaultFunc<T>(out T output);

        public delegate void TryParseFunc<T>(string input, out T value, out bool success);

        public static T CreateDefault<T>()
        {
            Get<CreateDefaultFunc<T>>("CreateDefault")(out var value);
            return value;
        }

        public static bool TryParse<T>(string input, out T value)
        {
            Get<TryParseFunc<T>>("TryParse")(input, out value, out var success);
            return success;
        }
    }
}
