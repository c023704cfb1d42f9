using System;

namespace VL.Core
{
    /// <summary>
    /// Marks a property of the editor's settings as a setting; Category groups the browsable ones
    /// (a setting without Category is stored but not shown).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class SettingAttribute : Attribute
    {
        public string Category { get; set; }
        public string Label { get; set; }
        public string Description { get; set; }
        public string Tags { get; set; }
    }
}
