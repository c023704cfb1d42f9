using System;

namespace VL.Core.CompilerServices
{
    /// <summary>
    /// Marks a class the older code generation built from a record definition.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class RecordAttribute : Attribute
    {
        public string Name { get; set; }

        public bool HasCategories { get; set; }

        public bool IsImmutable { get; set; }
    }
}
