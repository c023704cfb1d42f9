/*
 * Declares one generic contract that combines four T values, using phase, tension and bias floats,
 * into a single T.
 */
#pragma warning disable 109
namespace _VL_Collections_.Collections.Spread.ResampleHermite
{
    public interface IAdaptiveHermite2<T>
    {
        T Hermite2(T Y_0_In, T Y_1_In, T Y_2_In, T Y_3_In, float Phase_In, float Tension_In, float Bias_In);
    }
}
