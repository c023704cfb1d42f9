/*
 * Smooths an input frame by frame, using witness arithmetic looked up by operation name. The first
 * update and any Reset copy the input into the stored output; later updates move the output toward
 * the input.
 */
using VL.Core;

namespace _CoreLibBasics_.Animation.FrameBased
{
    /// <summary>
    /// A first-order low pass, one step per frame: output = input + (previous output - input) * Alpha.
    /// Reset sets the output to the input.
    /// </summary>
    public sealed class IIR_LowPass_R<T>
    {
        /// <summary>
        /// Signatures through which the looked-up operations are called.
        /// </summary>
        delegate void Binary(T a, T b, out T result);
        delegate void Scale(T a, float b, out T result);

        T output;
        bool started;

        public static IIR_LowPass_R<T> Create<TAdaptive>(NodeContext Node_Context) where TAdaptive : struct => new IIR_LowPass_R<T>();

        public static IIR_LowPass_R<T> CreateDefault<TAdaptive>() where TAdaptive : struct => new IIR_LowPass_R<T>();

        public IIR_LowPass_R<T> Update<TAdaptive>(T Input, float Alpha, bool Reset, out T Output) where TAdaptive : struct
        {
            if (Reset || !started)
                output = Input;
            else
            {
                AdaptiveWitness<TAdaptive>.Get<Binary>("OperatorMinus")(output, Input, out var difference);
                AdaptiveWitness<TAdaptive>.Get<Scale>("OperatorMultiply_Scale")(difference, Alpha, out var scaled);
                // For example, previous output 10, input 0 and Alpha 0.8 give 8; Alpha 0 follows
                // the input and Alpha 1 holds the output.
                AdaptiveWitness<TAdaptive>.Get<Binary>("OperatorPlus")(Input, scaled, out output);
            }
            started = true;
            Output = output;
            return this;
        }
    }
}
