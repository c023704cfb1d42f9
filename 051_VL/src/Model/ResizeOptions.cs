namespace VL.Model
{
    /// <summary>
    /// No is zero so a default-initialized value means no resizing.
    /// </summary>
    public enum ResizeHorizontal { No = 0, Left, Right }
    public enum ResizeVertical { No = 0, Top, Bottom }
}
