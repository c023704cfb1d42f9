using System;

namespace VL.Core.CompilerServices
{
    /// <summary>
    /// Written into a compiled patch assembly for the class holding the operations of one category (the target
    /// compilation emits it; the compiled symbol source reads it back): category, smell and the class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class OperationsAttribute : Attribute
    {
        public OperationsAttribute(string category, SymbolSmell smell, Type type)
        {
            Category = category;
            Smell = smell;
            Type = type;
        }

        public string Category { get; }
        public SymbolSmell Smell { get; }
        public Type Type { get; }
    }
}
