namespace _VL_Collections_.Collections.Builder.SpreadBuilder.Advanced
{
    [global::System.Serializable]
    [VL.Core.ElementAttribute(TracingId = 23860u)]
    public static partial class _Operations_
    {
        /// <summary>
        /// A new, empty spread builder.
        /// </summary>
        [VL.Core.CompilerServices.CreateDefault]
        public static global::VL.Lib.Collections.SpreadBuilder<T> CreateDefault<T>() => new global::VL.Lib.Collections.SpreadBuilder<T>();
    }
}
