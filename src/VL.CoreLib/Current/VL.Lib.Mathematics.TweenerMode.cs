namespace VL.Lib.Mathematics
{
    /// <summary>Which end of a tween the curve eases: In, Out, both (InOut) or the middle (OutIn).</summary>
    public enum TweenerMode
    {
        In,
        Out,
        InOut,
        OutIn,
    }
}
