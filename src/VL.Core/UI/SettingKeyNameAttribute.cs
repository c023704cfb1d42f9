using System;

namespace VL.Core
{
    /// <summary>
    /// The name a setting is stored under (the name of its property).
    /// </summary>
    public sealed class SettingKeyNameAttribute : Attribute
    {
        public SettingKeyNameAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
