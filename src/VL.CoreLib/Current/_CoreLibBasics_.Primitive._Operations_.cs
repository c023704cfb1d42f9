using VL.Core;

namespace _CoreLibBasics_.Primitive
{
    public static partial class _Operations_
    {
        /// <summary>The default of a type: its CreateDefault operation, else the CLR default ("" for strings).</summary>
        public static void CreateDefault_Generic<T>(out T Output)
        {
            Output = AppHost.CurrentOrGlobal.GetDefaultValue<T>();
        }
    }
}
