namespace VL.Lib.Primitive
{
    /// <summary>
    /// What a managed process does while it is disabled: Short ends it (its state is disposed and
    /// made anew on the next enable), Long keeps it without updating it.
    /// </summary>
    public enum ProcessLifespan
    {
        Short,
        Long,
    }
}
