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
    }
}
