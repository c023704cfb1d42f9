using System;
using System.Linq;
using System.Reflection;
using VL.AppServices.Hotswap;

namespace VL.AppServices
{
    public static partial class CompilationHelper
    {
        /// <summary>
        /// Takes a newly compiled assembly into the hot swap (the session calls it once per language pass): each of its
        /// tracked patched types becomes the latest version with the tracker of its element, and the versions before it
        /// are flagged outdated, so their objects report it and get restored into the new version.
        /// </summary>
        public static void SwapAssembly(Assembly assembly, TargetPlatform targetPlatform)
        {
            foreach (var type in GetLoadableTypes(assembly))
            {
                // A program of the new version: its static constructor (emitted by incremental builds) puts it into the
                // program field of its public type, so the objects of the type run the new code from now on.
                if (typeof(VLObjectProgram).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters)
                    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);

                var trackedType = GetTrackedType(type);
                var tracker = trackedType != null ? GetTypeTracker(type) : null;
                if (tracker is null || tracker.Instances.Contains(trackedType))
                    continue;

                foreach (var older in tracker.Instances)
                    older.GetField("__IsOutdated", BindingFlags.Static | BindingFlags.NonPublic)?.SetValue(null, true);
                tracker.Instances.Add(trackedType);
            }
        }

        /// <summary>
        /// The newest compiled version of a patched type (the type itself when it is not tracked or is the newest);
        /// with typeArguments also the newest versions of its type arguments.
        /// </summary>
        public static Type GetLatestTypeIncarnation(Type type, bool typeArguments)
        {
            if (type is null)
                return null;
            if (typeArguments && type.IsConstructedGenericType)
            {
                var latest = GetLatestTypeIncarnation(type.GetGenericTypeDefinition(), false);
                var definition = latest.IsGenericType ? latest.GetGenericTypeDefinition() : type.GetGenericTypeDefinition();
                return definition.MakeGenericType(type.GetGenericArguments().Select(a => GetLatestTypeIncarnation(a, true)).ToArray());
            }
            var tracked = GetTypeTracker(type)?.Instances.LastOrDefault();
            return tracked != null && tracked.IsGenericType ? tracked.GetGenericArguments()[0] : type;
        }

        /// <summary>
        /// Carries an object over to the type the running program now expects: a swappable object of an older version is
        /// restored into the new one, any other object stays as it is.
        /// </summary>
        public static object RestoreObject(object obj, Type compiletimeType)
        {
            if (obj is ISwappableVLObject swappable && compiletimeType != null && !compiletimeType.IsInstanceOfType(obj))
                return DoRestoreVLObject(swappable, compiletimeType, HotswapTrouble.InterfaceChanged);
            return obj;
        }

        // The closed TrackedVLObject<type> base of a patched type (what its tracker lists), else null.
        static Type GetTrackedType(Type type)
        {
            for (var t = type.BaseType; t != null; t = t.BaseType)
                if (t.IsGenericType && t.Name.StartsWith("TrackedVLObject") && t.GetGenericArguments()[0] == type)
                    return t;
            return null;
        }

        static Type[] GetLoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null).ToArray();
            }
        }
    }
}
