/*
 * Pin description inside a node definition. It implements IPinDefinitionSymbol directly rather
 * than deriving from a symbol base class. Parent, kind, name and type are fixed by the
 * constructor, and its direction and state role are read from flags in Kind.
 */
using System;
using VL.Core;
using VL.Model;

namespace VL.Lang.Symbols
{
    public sealed class PinDefinitionSymbol : IPinDefinitionSymbol
    {
        public PinDefinitionSymbol(INodeDefinitionSymbol containgNode, ElementKind kind, string name, ITypeSymbol type)
        {
            Parent = containgNode;
            Kind = kind;
            Name = name;
            Type = type;
        }
        public bool HiddenForGUI { get; set; }
        public string ID => Name;
        public int DefaultPinCount { get; set; }
        public object DefaultValue { get; set; }
        public INodeDefinitionSymbol ContainingNode => Parent;
        public Element Element => null;
        /// <summary>
        /// The flags are independent, so a kind holding both InputPin and StatePin makes IsInput
        /// and IsState both true.
        /// </summary>
        public bool IsInput => Kind.HasFlag(ElementKind.InputPin);
        public bool IsOutput => Kind.HasFlag(ElementKind.OutputPin);
        public bool IsState => Kind.HasFlag(ElementKind.StatePin);
        public bool IsUnused { get; internal set; }
        public ElementKind Kind { get; }
        public NameAndVersion Name { get; }
        public IPinDefinitionSymbol FragmentPin { get; internal set; }
        public INodeDefinitionSymbol Parent { get; }
        public ITypeSymbol Type { get; }
        public IPinDefinitionSymbol UnspecializedVersion => null;
        public PinVisibility Visibility { get; set; }
        ISymbol ISymbol.Parent => Parent;
        /// <summary>
        /// Read through the containing node on each access rather than stored here.
        /// </summary>
        public ISymbolSource SymbolSource => ContainingNode.SymbolSource;

        public TaggedInfo Info { get; set; } = TaggedInfo.Empty;

        public T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit(this);

        public override string ToString() => $"{GetType().Name}: {Name}";
    }
}
