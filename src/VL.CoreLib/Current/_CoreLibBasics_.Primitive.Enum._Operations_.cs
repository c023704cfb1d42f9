namespace _CoreLibBasics_.Primitive.Enum
{
    public static partial class _Operations_
    {
        /// <summary>The enum entry whose value is the given number.</summary>
        public static void Ord2Enum<TInput, TEnum>(TInput Input, out TEnum Result) where TEnum : struct =>
            Result = (TEnum)global::System.Enum.ToObject(typeof(TEnum), Input);
    }
}
