using System;

namespace VL.Core.Import
{
    /// <summary>
    /// How the node browser shows a symbol (hidden, internal, advanced …).
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
    public sealed class SmellAttribute : Attribute
    {
        public SmellAttribute()
        {
        }

        public SmellAttribute(SymbolSmell smell)
        {
            Smell = smell;
        }

        public SymbolSmell Smell { get; set; }

        /// <summary>The node is made by the type's Create, CreateDefault and Update methods (and constructor).</summary>
        public bool UseCreateMethod { get; set; }

        public bool UseCreateDefaultMethod { get; set; }

        public bool UseUpdateMethod { get; set; }

        public bool HasConstructor { get; set; }
    }
}
