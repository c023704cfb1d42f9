#pragma warning disable 109
namespace _VL_Animation_.Animation.Functions.OscillatorFunction.Internal
{
    [VL.Core.ElementAttribute(TracingId = 17442u, PersistentId = "KeilNn5G7t8OKmsaq5FEPA")]
    
    public interface IInternalOscillatorFunction_I<T2, T1> : VL.Core.IVLObject
    {
        /// <summary>
        /// Sample position, velocity and acceleration for given time in seconds.
        /// </summary>
        IInternalOscillatorFunction_I<T2, T1> Sample(T1 t_In, out T2 p_Out, out T2 v_Out, out T2 a_Out);
        /// <summary>
        /// Specializes an oscillator function; if the damping factor is 1 the specialized join solver will be chosen.
        /// </summary>
        IInternalOscillatorFunction_I<T2, T1> Join(T2 p0_In, T2 p1_In, float damping_In, float squaredDampingMinusEnergy_In, T2 v0_In, float energy_In);
    }
}
