namespace _CoreLibBasics_.Primitive.Object.Advanced
{
    [global::System.Serializable]
    [VL.Core.ElementAttribute(TracingId = 23860u)]
    public static partial class _Operations_
    {
        /// <summary>
        /// The default of Object: no object (null).
        /// </summary>
        [VL.Core.CompilerServices.CreateDefault]
        public static object CreateDefault() => null;
    }
}
