namespace VL.Model
{
    /// <summary>
    /// No is zero so a default-initialized value means no resizing. StretchFromSize keeps the
    /// position and changes the size (the right and bottom borders).
    /// </summary>
    public enum ResizeHorizontal { No = 0, Left, Right, StretchFromSize = Right }
    public enum ResizeVertical { No = 0, Top, Bottom, StretchFromSize = Bottom }
}
