namespace _CoreLibBasics_.Math.Adaptive
{
    /// <summary>
    /// The absolute value, as a patch's witness supplies it (the older generation's adaptive
    /// interfaces are in 061's AdaptiveInterfaces.cs; this one is missing there).
    /// </summary>
    public interface IAdaptiveAbs<T>
    {
        T Abs(T Input_In);
    }
}
