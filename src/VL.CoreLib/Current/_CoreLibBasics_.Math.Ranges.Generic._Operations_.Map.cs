namespace _CoreLibBasics_.Math.Ranges.Generic
{
    // Current-generation Map over any type with the arithmetic of its witness (TAdaptive), that VL.Audio.UI (009) calls.
    public static partial class _Operations_
    {
        delegate void BinaryOperation<T>(T Input, T Input_2, out T Output);

        /// <summary>The input mapped linearly from the range Input Minimum .. Input Maximum to Output Minimum .. Output Maximum.</summary>
        public static void Map<T, TAdaptive>(T Input, T Input_Minimum, T Input_Maximum, T Output_Minimum, T Output_Maximum, out T Output)
        {
            var minus = global::VL.Core.CompilerServices.Witness.Get<BinaryOperation<T>>(typeof(TAdaptive), "OperatorMinus");
            var divide = global::VL.Core.CompilerServices.Witness.Get<BinaryOperation<T>>(typeof(TAdaptive), "OperatorDivide");
            var multiply = global::VL.Core.CompilerServices.Witness.Get<BinaryOperation<T>>(typeof(TAdaptive), "OperatorMultiply");
            var plus = global::VL.Core.CompilerServices.Witness.Get<BinaryOperation<T>>(typeof(TAdaptive), "OperatorPlus");
            minus(Input, Input_Minimum, out var offset);
            minus(Input_Maximum, Input_Minimum, out var inputRange);
            divide(offset, inputRange, out var normalized);
            minus(Output_Maximum, Output_Minimum, out var outputRange);
            multiply(normalized, outputRange, out var scaled);
            plus(scaled, Output_Minimum, out Output);
        }
    }
}
