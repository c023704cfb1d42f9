namespace _VL_Collections_.Collections.Mutable.MutableArray.Advanced
{
    [global::System.Serializable]
    [VL.Core.ElementAttribute(TracingId = 23860u)]
    public static partial class _Operations_
    {
        /// <summary>
        /// An array holding the one item.
        /// </summary>
        public static T[] ToArray<T>(T Input_In) => new[] { Input_In };
    }
}
