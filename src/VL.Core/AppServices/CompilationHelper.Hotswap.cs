using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Microsoft.Extensions.Logging;
using VL.AppServices.CompilerServices;
using VL.AppServices.Hotswap;
using VL.Core;

namespace VL.AppServices
{
    /// <summary>
    /// The hot swap part: finding the tracker of a patched type, telling outdated objects, and
    /// carrying state and swappable objects over into the newly compiled types.
    /// </summary>
    public static partial class CompilationHelper
    {
        /// <summary>
        /// The tracker of a patched type (found by the element attribute the compiler puts on it), or
        /// null for a type that is not patched.
        /// </summary>
        public static TypeTracker GetTypeTracker(Type publicType)
        {
            var element = publicType?.GetElementAttribute();
            if (element is null || element.DocumentId is null || element.PersistentId is null)
                return null;
            return TypeTracker.GetOrAdd(new UniqueId(element.DocumentId, element.PersistentId));
        }

        public static ElementAttribute GetElementAttribute(this Type type) => type.GetCustomAttribute<ElementAttribute>(inherit: false);

        /// <summary>
        /// An object is outdated when its type was flagged so, or when a newer version of its type
        /// has been loaded since.
        /// </summary>
        public static bool IsOutdated(ITrackedVLObject obj)
        {
            if (obj.IsOutdated)
                return true;
            var tracker = obj.TypeTracker;
            if (tracker is null)
                return false;
            var version = TypeTrackerHelpers.Version(obj);
            return version >= 0 && version < tracker.LatestVersion;
        }

        /// <summary>
        /// Reports that an object of an outdated type is still in use.
        /// </summary>
        public static void Outdated(NodeContext context, object obj, HotswapTrouble trouble)
        {
            context?.GetLogger()?.LogWarning("Outdated instance of {Type} in use ({Trouble}).", obj?.GetType().FullName, trouble);
            OnReport?.Invoke(context, obj?.GetType().FullName, trouble);
        }

        /// <summary>
        /// Raised with each hotswap trouble (the node, what is outdated, why); the runtime host reacts to it.
        /// </summary>
        public static event Action<NodeContext, string, HotswapTrouble> OnReport;

        /// <summary>
        /// Builds a state object of the new state class from one of an old version: fields are
        /// taken over by name where their values fit; fields that can't be taken over are reported.
        /// </summary>
        public static TState RestoreStateClass<TState>(object state, NodeContext context, HotswapTrouble trouble)
        {
            if (state is null)
                return default;
            if (state is TState same)
                return same;
            return (TState)RestoreState(state, typeof(TState), context, trouble);
        }

        static object RestoreState(object state, Type newType, NodeContext context, HotswapTrouble trouble)
        {
            var result = FormatterServices.GetUninitializedObject(newType);
            var oldFields = state.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).ToDictionary(f => f.Name);
            var lost = false;
            foreach (var field in newType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!oldFields.TryGetValue(field.Name, out var oldField))
                    continue;
                var value = oldField.GetValue(state);
                if (value is null || field.FieldType.IsInstanceOfType(value))
                    field.SetValue(result, value);
                else if (value is ISwappableVLObject swappable && typeof(ISwappableVLObject).IsAssignableFrom(field.FieldType))
                    field.SetValue(result, DoRestoreVLObject(swappable, field.FieldType, trouble));
                else
                    lost = true;
            }
            if (lost)
                Outdated(context, state, HotswapTrouble.DataLoss);
            return result;
        }

        /// <summary>
        /// Makes an object of the new version of a swappable type that carries the state of the old
        /// one; the old object forwards to it from then on.
        /// </summary>
        public static object DoRestoreVLObject(ISwappableVLObject obj, Type targetType, HotswapTrouble trouble)
        {
            var context = obj.Context;
            var ctor = targetType.GetConstructor(new[] { typeof(NodeContext) });
            var restored = (ISwappableVLObject)(ctor != null ? ctor.Invoke(new object[] { context }) : Activator.CreateInstance(targetType));
            var stateType = restored.Program?.StateType;
            restored.State = stateType != null && obj.State != null && !stateType.IsInstanceOfType(obj.State)
                ? RestoreState(obj.State, stateType, context, trouble)
                : obj.State;
            obj.RestoredObject = restored;
            return restored;
        }

        /// <summary>
        /// The object a call on an instance goes to (the generated interface members forward to it when it
        /// is not the instance): what an instance of an old version was restored to, else the instance.
        /// </summary>
        public static T TryDisguise<T>(object self) where T : class
            => self is ITrackedVLObject { RestoredObject: T restored } ? restored : self as T;

        /// <summary>
        /// Lets an object of an old version pass where its new version is expected: the object
        /// itself when it fits, else what it was restored to, else a restored copy of it.
        /// </summary>
        public static Optional<T> TryDisguiseInputMaybeAnything<T>(object value)
        {
            if (value is T typed)
                return typed;
            if (value is ITrackedVLObject tracked)
            {
                if (tracked.RestoredObject is T restored)
                    return restored;
                if (tracked is ISwappableVLObject swappable && typeof(ISwappableVLObject).IsAssignableFrom(typeof(T)) && !typeof(T).IsAbstract
                    && typeof(T).Name == value.GetType().Name)
                    return (T)DoRestoreVLObject(swappable, typeof(T), HotswapTrouble.InterfaceChanged);
            }
            return default;
        }
    }
}
