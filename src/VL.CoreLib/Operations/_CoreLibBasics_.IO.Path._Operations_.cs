namespace _CoreLibBasics_.IO.Path
{
    public static partial class _Operations_
    {
        /// <summary>
        /// The default path (empty).
        /// </summary>
        [VL.Core.CompilerServices.CreateDefault]
        public static global::VL.Lib.IO.Path CreateDefault() => global::VL.Lib.IO.Path.Default;
    }
}
