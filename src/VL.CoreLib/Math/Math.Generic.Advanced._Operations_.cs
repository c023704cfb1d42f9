namespace _CoreLibBasics_.Math.Generic.Advanced
{
    using _CoreLibBasics_.Math.Adaptive;

    /// <summary>
    /// Number operations over any type, the arithmetic coming from the witness.
    /// </summary>
    [global::System.Serializable]
    [VL.Core.ElementAttribute(TracingId = 23860u)]
    public static class _Operations_
    {
        /// <summary>
        /// The absolute value: the input when it is not below zero, else zero minus the input.
        /// </summary>
        public static T Abs<TWitness, T>(T Input_In)
            where TWitness : struct, IAdaptiveZero<T>, IAdaptiveOperatorLess<T>, IAdaptiveOperatorMinus<T>
        {
            var witness = default(TWitness);
            witness.Zero(out T zero);
            return witness.OperatorLess(Input_In, zero) ? witness.OperatorMinus(zero, Input_In) : Input_In;
        }

        /// <summary>
        /// The input, or the fallback where the input is not a number.
        /// </summary>
        public static T AvoidNaN<TWitness, T>(T Input_In, T Fallback_In)
            where TWitness : struct, IAdaptiveIsNaN<T>
        {
            return default(TWitness).IsNaN(Input_In) ? Fallback_In : Input_In;
        }

        /// <summary>
        /// Two: one plus one.
        /// </summary>
        public static T Two<TWitness, T>()
            where TWitness : struct, IAdaptiveOne<T>, IAdaptiveOperatorPlus<T>
        {
            var witness = default(TWitness);
            witness.One(out T one);
            return witness.OperatorPlus(one, one);
        }

        /// <summary>
        /// The input on the grid of the step size: the largest multiple of the step that is not
        /// above it (the input itself for a step of zero).
        /// </summary>
        public static T Quantize<TWitness, T>(T Input_In, T Step_Size_In)
            where TWitness : struct, IAdaptiveZero<T>, IAdaptiveNE<T>, IAdaptiveOperatorDivide<T>, IAdaptiveOperatorMulitply<T>, IAdaptiveFloor_Float<T>
        {
            var witness = default(TWitness);
            witness.Zero(out T zero);
            if (!witness.NE(Step_Size_In, zero))
                return Input_In;
            return witness.OperatorMulitply(witness.Floor_Float(witness.OperatorDivide(Input_In, Step_Size_In)), Step_Size_In);
        }
    }
}
