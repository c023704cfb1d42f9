namespace _CoreLibBasics_.Primitive.Advanced
{
    [global::System.Serializable]
    [VL.Core.ElementAttribute(TracingId = 23860u)]
    public static partial class _Operations_
    {
        /// <summary>
        /// The default of a type (older generation's name of Primitive.CreateDefault_Generic).
        /// </summary>
        public static void CreateDefault_Generic<T>(out T Output_Out) => global::_CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic(out Output_Out);
    }
}
