namespace VL.Lib.Reactive
{
    /// <summary>
    /// S+H (Reactive): hands out, on each sample, the values an observable pushed since the
    /// previous sample.
    /// </summary>
    public class SampleAndHold<T> : Sampler<T>
    {
    }
}
