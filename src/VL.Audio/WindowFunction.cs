namespace VL.Audio
{
    /// <summary>The window a block of samples is weighted with before its spectrum is taken.</summary>
    public enum WindowFunction
    {
        None,
        Hann,
        Hamming,
        Blackman
    }
}
