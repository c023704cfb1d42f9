namespace VL.AppServices.Hotswap
{
    /// <summary>
    /// Version (index among the compiled versions of its type) and age (how many versions came after
    /// it) of a tracked object, as shown in debug strings.
    /// </summary>
    public static class TypeTrackerHelpers
    {
        public static int Version(ITrackedVLObject obj)
        {
            var tracker = obj.TypeTracker;
            return tracker?.VersionOf(TrackedType(obj)) ?? -1;
        }

        public static int Age(ITrackedVLObject obj)
        {
            var tracker = obj.TypeTracker;
            if (tracker is null)
                return 0;
            var version = Version(obj);
            return version < 0 ? 0 : tracker.LatestVersion - version;
        }

        /// <summary>
        /// The type a tracked object registers with its tracker: its closed tracking base type.
        /// </summary>
        internal static System.Type TrackedType(ITrackedVLObject obj)
        {
            for (var t = obj.GetType(); t != null; t = t.BaseType)
                if (t.IsGenericType && t.GetGenericArguments().Length == 1 && t.GetGenericArguments()[0] == obj.PublicType && t.Name.StartsWith("TrackedVLObject"))
                    return t;
            return obj.GetType();
        }
    }
}
