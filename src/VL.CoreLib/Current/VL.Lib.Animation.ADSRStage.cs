namespace VL.Lib.Animation
{
    /// <summary>The stage an ADSR envelope is in.</summary>
    public enum ADSRStage
    {
        Idle,
        Attack,
        Decay,
        Sustain,
        Release,
    }
}
