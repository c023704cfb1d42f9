using System;

namespace VL.Core
{
    /// <summary>
    /// The name of a patch element (e.g. a pin of a record) where it differs from the member's name;
    /// the older code generation writes it.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
    public sealed class ElementNameAttribute : Attribute
    {
        public ElementNameAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
