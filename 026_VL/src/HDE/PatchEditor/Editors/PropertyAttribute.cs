/*
 * Marks editor properties with a display label and a default value.
 */
using System;

namespace VL.HDE.PatchEditor.Editors
{
    public class PropertyAttribute : Attribute
    {
        public string Label { get; set; }
        public object Default { get; set; }
    }
}
