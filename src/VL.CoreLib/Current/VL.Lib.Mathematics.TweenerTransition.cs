namespace VL.Lib.Mathematics
{
    /// <summary>The easing curve of a tween (Tweener, ADSR stages).</summary>
    public enum TweenerTransition
    {
        Linear,
        Sine,
        Quad,
        Cubic,
        Quart,
        Quint,
        Expo,
        Circular,
        Elastic,
        Back,
        Bounce,
    }
}
