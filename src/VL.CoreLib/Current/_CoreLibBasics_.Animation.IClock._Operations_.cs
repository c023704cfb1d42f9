namespace _CoreLibBasics_.Animation.IClock
{
    public static class _Operations_
    {
        /// <summary>The default clock (as the Advanced category's CreateDefault gives it).</summary>
        public static global::VL.Lib.Animation.IClock CreateDefault() => Advanced._Operations_.CreateDefault();
    }
}
