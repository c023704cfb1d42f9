using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using VL.AppServices.Logging;
using VL.Core;

namespace VL.AppServices.Hotswap
{
    /// <summary>
    /// All nodes which work together with hotswap need to reference this file.
    /// This prevents the app from crashing when hotswap is not active since VL.Core gets hotswapped as well.
    /// </summary>
    internal class HotswapSpecificNodes : IHotswapSpecificNodes
    {
        public static readonly HotswapSpecificNodes Instance = new HotswapSpecificNodes();

        private HotswapSpecificNodes()
        {
        }

        /// <summary>
        /// With disguising enabled, a disguise is tried first and the plain cast is the fallback.
        /// The plain cast throws on a mismatch, including null for a value type.
        /// </summary>
        public T HardCast<T>(object input)
        {
            T HardCast_Disguise(object value)
            {
                var disguise = CompilationHelper.TryDisguiseInputMaybeAnything<T>(value);
                if (disguise.HasValue)
                {
                    return disguise.Value;
                }
                return (T)value;
            }

            if (VLObjectRuntimeBehavior.AllowDisguiseInputMaybeAnything)
            {
                return HardCast_Disguise(input);
            }
            return (T)input;
        }

        public void CastAs<T>(object input, T @default, out T result, out bool success)
        {
            if (VLObjectRuntimeBehavior.AllowDisguiseInputMaybeAnything)
            {
                CastAs_Disguise(input, @default, out result, out success);
                return;
            }
            if (input is T typed)
            {
                result = typed;
                success = true;
            }
            else
            {
                result = @default;
                success = false;
            }
        }

        /// <summary>
        /// Plain Enumerable.OfType skips nulls and items of other types. The disguise path is lazy,
        /// so it runs only when the result is enumerated.
        /// </summary>
        public IEnumerable<TResult> OfType<TResult>(IEnumerable input)
        {
            if (VLObjectRuntimeBehavior.AllowDisguiseInputMaybeAnything)
            {
                return OfType_Disguise<TResult>(input);
            }
            return input.OfType<TResult>();
        }

        public ISingleInstanceHelper<T> CreateSingleInstanceHelper<T>()
            where T : class
        {
            // Having the concrete type in a separate class makes it possible for the compiler
            // to optimize specific instantiations which on the other hand wouldn't be possible if this code 
            // would live like this in the catalog (single instantiation)
            return new SingleInstanceHelperImpl<T>();
        }

        /// <summary>
        /// On false, stateType is null. Only types with a registered VLObjectProgram have a state
        /// type.
        /// </summary>
        public bool TryGetStateType(Type publicType, out Type stateType)
        {
            if (VLObjectProgram.TryGetProgram(publicType, out var program))
            {
                stateType = program.StateType;
                return true;
            }
            stateType = null;
            return false;
        }

        // Ideally we would like to use a generic constraint "VL.Core.IVLObject<TPublicType, ...>" but then
        // we're not compatible with types with just "TrackedVLObject<TPublicType>"
        // We also can't change the public facing constraint since then FromStateObject<T, TState> nodes break which are using the old "SwappableVLObject<TPublicType>"
        // Conclusion: statically typed function factories and everything which uses these functions should instantiate with type "TrackedVLObject<TPublicType>" (i.e. fSet.ApplyFunction<TrackedVLObject<TPublicType>, TState>(app.FromStateObject[...], state)) 
        public T FromStateObject<T, TState>(TState state) where T : new()
        {
            // T must implement ISwappableVLObject, or the cast throws. The state is set after the
            // parameterless constructor runs, replacing whatever that constructor put there.
            var o = new T();
            ((ISwappableVLObject)o).State = state;
            return o;
        }

        public TState GetStateObject<T, TState>(T obj)
        {
            var swappableObject = (ISwappableVLObject)obj;
            var o = swappableObject.State;
            // Fast path: the stored state already has the requested type. Otherwise it is
            // converted, for example after the state class was replaced by a hotswap.
            if (o is TState tState)
            {
                return tState;
            }
            return CompilationHelper.RestoreStateClass<TState>(o, swappableObject.Context, HotswapTrouble.RestoreState);
        }

        /// <summary>
        /// Subscribes to a static event. Handlers stay referenced until removed, which keeps their
        /// targets alive.
        /// </summary>
        public event EventHandler ProgramInstantiated
        {
            add => VLObjectProgram.Instantiated += value;
            remove => VLObjectProgram.Instantiated -= value;
        }

        /// <summary>
        /// Same contract as CastAs, but always goes through disguising, whatever the runtime flag
        /// says.
        /// </summary>
        internal static void CastAs_Disguise<T>(object input, T @default, out T result, out bool success)
        {
            if (CompilationHelper.TryDisguiseInputMaybeAnything<T>(input) is Optional<T> o && o.HasValue)
            {
                result = o.Value;
                success = true;
            }
            else
            {
                result = @default;
                success = false;
            }
        }

        internal static void CastAs_Disguise<TIn, TOut>(TIn input, TOut @default, out TOut result, out bool success)
        {
            if (CompilationHelper.TryDisguiseInputMaybeAnything<TOut>(input) is Optional<TOut> o && o.HasValue)
            {
                result = o.Value;
                success = true;
            }
            else
            {
                result = @default;
                success = false;
            }
        }

        /// <summary>
        /// Tries to disguise all inputs as the given type.
        /// Doesn't return any elements which were not successfully disguised as the given type.
        /// </summary>
        internal static IEnumerable<TResult> OfType_Disguise<TResult>(IEnumerable input)
        {
            foreach (var item in input)
            {
                var disguise = CompilationHelper.TryDisguiseInputMaybeAnything<TResult>(item);
                if (disguise.HasValue && disguise.Value is TResult result)
                {
                    yield return result;
                }
            }
        }
    }
}
