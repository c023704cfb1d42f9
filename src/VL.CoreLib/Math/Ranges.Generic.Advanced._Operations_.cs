namespace _CoreLibBasics_.Math.Ranges.Generic.Advanced
{
    using _CoreLibBasics_.Math.Adaptive;

    /// <summary>
    /// Range operations over any type, the arithmetic coming from the witness.
    /// </summary>
    [global::System.Serializable]
    [VL.Core.ElementAttribute(TracingId = 23860u)]
    public static class _Operations_
    {
        /// <summary>
        /// Maps the input linearly from the input range to the output range (not clamped).
        /// </summary>
        public static T Map<TWitness, T>(T Input_In, T Input_Minimum_In, T Input_Maximum_In, T Output_Minimum_In, T Output_Maximum_In)
            where TWitness : struct, IAdaptiveOperatorDivide<T>, IAdaptiveOperatorPlus<T>, IAdaptiveOperatorMinus<T>, IAdaptiveOperatorMulitply<T>
        {
            var witness = default(TWitness);
            T ratio = witness.OperatorDivide(witness.OperatorMinus(Input_In, Input_Minimum_In), witness.OperatorMinus(Input_Maximum_In, Input_Minimum_In));
            return witness.OperatorPlus(Output_Minimum_In, witness.OperatorMulitply(ratio, witness.OperatorMinus(Output_Maximum_In, Output_Minimum_In)));
        }

        /// <summary>
        /// Clamps the input to 0..1.
        /// </summary>
        public static T Clamp_UnitRange<TWitness, T>(T Input_In)
            where TWitness : struct, IAdaptiveOperatorLess<T>, IAdaptiveZero<T>, IAdaptiveOne<T>
        {
            var witness = default(TWitness);
            witness.Zero(out T zero);
            witness.One(out T one);
            if (witness.OperatorLess(Input_In, zero))
                return zero;
            return witness.OperatorLess(one, Input_In) ? one : Input_In;
        }

        /// <summary>
        /// Clamps the input to Minimum..Maximum.
        /// </summary>
        public static T Clamp<TWitness, T>(T Input_In, T Minimum_In, T Maximum_In)
            where TWitness : struct, IAdaptiveOperatorLess<T>
        {
            var witness = default(TWitness);
            if (witness.OperatorLess(Input_In, Minimum_In))
                return Minimum_In;
            return witness.OperatorLess(Maximum_In, Input_In) ? Maximum_In : Input_In;
        }

        /// <summary>
        /// The smaller of the two (by the witness's OperatorLess; the witnesses' own Min calls this).
        /// </summary>
        public static T Min<TWitness, T>(T Input_In, T Input_2_In)
            where TWitness : struct, IAdaptiveOperatorLess<T>
        {
            return default(TWitness).OperatorLess(Input_2_In, Input_In) ? Input_2_In : Input_In;
        }

        /// <summary>
        /// The greater of the two (by the witness's OperatorGreater; the witnesses' own Max calls this).
        /// </summary>
        public static T Max<TWitness, T>(T Input_In, T Input_2_In)
            where TWitness : struct, IAdaptiveOperatorGreater<T>
        {
            return default(TWitness).OperatorGreater(Input_2_In, Input_In) ? Input_2_In : Input_In;
        }
    }
}
