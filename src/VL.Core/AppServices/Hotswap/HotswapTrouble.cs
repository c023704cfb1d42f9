namespace VL.AppServices.Hotswap
{
    /// <summary>
    /// Where hot swap ran into something it could not carry over as it was.
    /// </summary>
    public enum HotswapTrouble
    {
        RestoreState,
        SingleInstanceRestoreVLObject,
        InterfaceChanged,
        DataLoss,
    }
}
