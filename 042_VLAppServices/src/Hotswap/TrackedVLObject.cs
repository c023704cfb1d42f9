/*
 * Base for patched objects whose type is tracked by hotswap. Each closed generic type fetches its
 * TypeTracker once and registers itself in its Instances from the static constructor. All
 * instances of that closed type share one static outdated flag. Once hotswap assigns a
 * RestoredObject, the IVLObject members Type, ReadProperty and With answer from that object
 * instead of this one, and ThisInstance returns it.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using VL.AppServices.CompilerServices;
using VL.Core;

namespace VL.AppServices.Hotswap
{
    /// <summary>
    /// We cannot involve the generated catalog in here.
    /// </summary>
    [Serializable]
    public abstract class TrackedVLObject<TPublicType> : PatchedObject<TPublicType>, ITrackedVLObject
    {
        /// <summary>
        /// Can be null, which is why the static constructor uses a null-conditional call.
        /// </summary>
        protected static readonly TypeTracker __TypeTracker = CompilationHelper.GetTypeTracker(typeof(TPublicType));
        /// <summary>
        /// Static per closed generic type, not per object, so setting it marks every instance of
        /// this TPublicType outdated at once.
        /// </summary>
        internal static bool __IsOutdated = false;

        /// <summary>
        /// Kept out of serialization, so a deserialized object answers from its own members until a
        /// restored object is assigned again.
        /// </summary>
        [NonSerialized]
        private ITrackedVLObject restoredObject;

        static TrackedVLObject()
        {
            __TypeTracker?.Instances.Add(typeof(TrackedVLObject<TPublicType>));
        }

        public TrackedVLObject()
        {
        }

        /// <summary>
        /// Without an explicit id a new identity is generated; the other constructor takes the
        /// given id as is.
        /// </summary>
        public TrackedVLObject(NodeContext nodeContext) : base(nodeContext, NewIdentity())
        {
        }

        public TrackedVLObject(NodeContext nodeContext, uint id) : base(nodeContext, id)
        {
        }
        
        protected TrackedVLObject(TrackedVLObject<TPublicType> other)
            : base(other)
        {
        }

        Type ITrackedVLObject.PublicType => typeof(TPublicType);

        bool ITrackedVLObject.IsOutdated => __IsOutdated;

        TypeTracker ITrackedVLObject.TypeTracker => __TypeTracker;

        /// <summary>
        /// Falls back to this instance when nothing has been restored, so callers always get a
        /// non-null object.
        /// </summary>
        ITrackedVLObject ITrackedVLObject.ThisInstance => restoredObject ?? this;

        ITrackedVLObject ITrackedVLObject.RestoredObject { get => restoredObject; set => restoredObject = value; }

        internal virtual string DebugString
        {
            get
            {
                var s = GetVLType().ToString();
                if (GetType().GetElementAttribute() != null)
                {
                    return $"o: {TypeTrackerHelpers.Version(this)}(-{TypeTrackerHelpers.Age(this)}) {s}";
                }
                return s;
            }
        }

        string ITrackedVLObject.DebugString => DebugString;

        public void __CheckOutdated__()
        {
            // Reports through CompilationHelper.Outdated with the RestoreState trouble kind, the
            // same check that __Restore performs in the swappable subclass.
            if (__IsOutdated)
            {
                CompilationHelper.Outdated(Context, this, HotswapTrouble.RestoreState);
            }
        }

        VL.Core.IVLTypeInfo Core.IVLObject.Type
        {
            get
            {
                if (restoredObject != null)
                    return restoredObject.Type;

                return GetVLType();
            }
        }

        object Core.IVLObject.ReadProperty(string key)
        {
            if (restoredObject != null)
                return restoredObject.ReadProperty(key);

            return __ReadProperty__(key);
        }

        Core.IVLObject Core.IVLObject.With(IReadOnlyDictionary<string, object> values)
        {
            if (restoredObject != null)
                return restoredObject.With(values);

            return __With__(values);
        }
    }
}
