using VL.Lib.Collections;

namespace _CoreLibBasics_.Control
{
    public static partial class _Operations_
    {
        /// <summary>Picks the input at the index (wrapping around the count of inputs).</summary>
        public static void Switch<T, TAdaptive>(int Index, Spread<T> Input, out T Output)
        {
            var count = Input?.Count ?? 0;
            Output = count == 0 ? default : Input[((Index % count) + count) % count];
        }

        public static void Switch_Boolean<T>(bool Condition, T Input, T Input_2, out T Output) => Output = Condition ? Input_2 : Input;
    }
}
