using System;

namespace VL.Core.CompilerServices
{
    /// <summary>
    /// The name of the patch definition a generated class or member stands for.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
    public sealed class NameAttribute : Attribute
    {
        public NameAttribute()
        {
        }

        public NameAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
    }
}
