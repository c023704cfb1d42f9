using System.Collections.Generic;

namespace VL.HDE.PatchEditor.Editors
{
    /// <summary>
    /// An editor made of one editor per component (vectors, collections); the canvas gives it the wheel when it shows
    /// fewer editors than it has components.
    /// </summary>
    interface IMulticomponentEditor : IValueEditor
    {
        IEnumerable<IValueEditor> Editors { get; }
        int ComponentCount { get; }
        bool Horizontal { get; set; }
    }

    /// <summary>
    /// An enum editor (its drop-down takes the wheel).
    /// </summary>
    interface IEnumEditor : IValueEditor
    {
    }
}
