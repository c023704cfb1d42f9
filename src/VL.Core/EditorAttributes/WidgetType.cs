namespace VL.Core.EditorAttributes
{
    /// <summary>
    /// The widgets an editor can show a property with (none is named yet by the callers).
    /// </summary>
    public enum WidgetType
    {
    }
}
