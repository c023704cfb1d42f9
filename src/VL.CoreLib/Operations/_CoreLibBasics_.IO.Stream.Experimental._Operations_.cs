namespace _CoreLibBasics_.IO.Stream.Experimental
{
    [global::System.Serializable]
    [VL.Core.ElementAttribute(TracingId = 23860u)]
    public static partial class _Operations_
    {
        /// <summary>
        /// The default stream: an empty one.
        /// </summary>
        [VL.Core.CompilerServices.CreateDefault]
        public static global::System.IO.Stream CreateDefault() => new global::System.IO.MemoryStream(new byte[0], false);
    }
}
