namespace _CoreLibBasics_.Primitive.Object
{
    public static partial class _Operations_
    {
        /// <summary>The default of Object, as the app's factory gives it (null).</summary>
        public static object CreateDefault() => global::VL.Core.AppHost.CurrentOrGlobal.GetDefaultValue<object>();

        /// <summary>The input as T; throws where it is of another type (null passes as null).</summary>
        public static void HardCast<T>(object Input, out T Output) => Output = (T)Input;

        /// <summary>The input, or the fallback where the input is null.</summary>
        public static void OperatorNullCoalescing<T>(T Input, T Fallback, out T Output) => Output = Input != null ? Input : Fallback;
    }
}
