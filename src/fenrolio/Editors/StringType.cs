namespace VL.HDE.PatchEditor.Editors
{
    /// <summary>
    /// The kind of text a StringEditor edits (its configuration property).
    /// </summary>
    enum StringType
    {
        String
    }
}
