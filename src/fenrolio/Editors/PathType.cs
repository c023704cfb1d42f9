namespace VL.HDE.PatchEditor.Editors
{
    /// <summary>
    /// What a PathEditor picks with its dialog: a file or a folder (its configuration property).
    /// </summary>
    enum PathType
    {
        File,
        Folder
    }
}
