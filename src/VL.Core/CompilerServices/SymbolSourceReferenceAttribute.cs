using System;

namespace VL.Core.CompilerServices
{
    /// <summary>
    /// A symbol source (assembly, node factory, ...) a compiled patch assembly references, with its forward/friend
    /// flags (the target compilation writes one per reference; the compiled symbol source reads them back).
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class SymbolSourceReferenceAttribute : Attribute
    {
        public SymbolSourceReferenceAttribute(string identifier, SymbolSourceKind kind, bool isForward, bool isFriend)
        {
            Identifier = identifier;
            Kind = kind;
            IsForward = isForward;
            IsFriend = isFriend;
        }

        public string Identifier { get; }
        public SymbolSourceKind Kind { get; }
        public bool IsForward { get; }
        public bool IsFriend { get; }
    }
}
