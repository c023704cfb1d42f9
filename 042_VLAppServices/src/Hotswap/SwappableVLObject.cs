using System;
using VL.AppServices.CompilerServices;
using VL.Core;

namespace VL.AppServices.Hotswap
{
    /// <summary>
    /// Swappable objects are instantiated by a function factory node (usually located in the same assembly).
    /// 
    /// Whenever the compiler updates an instance stored in this class the instance gets re-resolved.
    /// This happens in two scenarios:
    /// - Scenario 1: The function factory was flagged outdated by the compiler and recreates the instance.
    /// - Scenario 2: A node (usually managed by us) forces the function factory to recreate it's swappable objects
    /// 
    /// Whenever the app closes the instance gets disposed.
    ///  
    /// The state field is the state your object carries. Similarly to the old hotswap framework, the instance gets re-instantiated and the new state gets assigned.
    /// If the instance is moved to a complete-different place in the code, the data contained in state won't be restored and you just receive new data again.
    /// </summary>
    /// <typeparam name="TPublicType">
    /// TPublicType is a trick to allow the "swappable object" to be hotswappable.
    /// This trick exists in order to circumvent the original constraint of this being very similar to a struct.
    /// Now the swappable object (which effectively is a class) is capable of hotswapping. This allows for reactive graph which do not touch the disk.
    /// </typeparam>
    public abstract class SwappableVLObject<TPublicType> : TrackedVLObject<TPublicType>, ISwappableVLObject
    {
        /// <summary>
        /// Not typed, because after a hotswap it may still hold an instance of the previous state
        /// class until __Restore converts it.
        /// </summary>
        public object __State;

        public abstract VLObjectProgram __Program__ { get; }

        public SwappableVLObject()
        {
        }

        public SwappableVLObject(NodeContext nodeContext) : base(nodeContext)
        {
        }

        public SwappableVLObject(NodeContext nodeContext, uint id) : base(nodeContext, id)
        {
        }

        /// <summary>
        /// This copy constructor is used to optimize cloning where we can access the state field directly
        /// this constructor allows one to skip most of the work in the TrackedVLObject constructor
        /// </summary>
        protected SwappableVLObject(SwappableVLObject<TPublicType> other, object state)
            : base(other)
        {
            this.__State = state;
        }

        internal override string DebugString
        {
            get
            {
                var s = GetVLType().ToString();
                if (GetType().GetElementAttribute() != null)
                {
                    // Format: "o: version(-age) p: programVersion(-programAge) type". The tracking
                    // details appear only on types carrying the element attribute.
                    return $"o: {TypeTrackerHelpers.Version(this)}(-{TypeTrackerHelpers.Age(this)}) p: {__Program__?.ProgramVersion()}(-{__Program__?.ProgramAge()}) {s}";
                }
                return s;
            }
        }

        object ISwappableVLObject.State { get => __State; set => __State = value; }

        VLObjectProgram ISwappableVLObject.Program => __Program__;

        /// <summary>
        /// Restores the object from a state.
        /// </summary>
        /// <typeparam name="TStateClass">The state type (a class).</typeparam>
        /// <returns>The restored state.</returns>
        public TStateClass __Restore<TStateClass>() where TStateClass : class
        {
            // Reports the outdated object first but still returns a state, so callers continue
            // with restored data.
            if (__IsOutdated)
            {
                CompilationHelper.Outdated(Context, this, HotswapTrouble.RestoreState);
            }

            var s = __State;
            if (s is TStateClass result)
            {
                return result;
            }

            // No state - every object needs a state object
            if (s is null) return null;

            // The converted state is written back, so the next call takes the fast path above.
            var state = CompilationHelper.RestoreStateClass<TStateClass>(s, Context, HotswapTrouble.RestoreState);
            __State = state;
            return state;
        }
    }
}
