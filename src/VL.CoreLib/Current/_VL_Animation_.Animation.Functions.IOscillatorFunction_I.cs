namespace _VL_Animation_.Animation.Functions
{
    /// <summary>The motion an animation node is in (Damper gives its current one); callers hand it on.</summary>
    public interface IOscillatorFunction_I<T>
    {
    }
}
