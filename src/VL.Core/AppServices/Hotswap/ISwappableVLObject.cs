namespace VL.AppServices.Hotswap
{
    /// <summary>
    /// A tracked object whose state lives in a separate state object, so it can be handed to the
    /// next version of its type.
    /// </summary>
    public interface ISwappableVLObject : ITrackedVLObject
    {
        object State { get; set; }

        VLObjectProgram Program { get; }
    }
}
