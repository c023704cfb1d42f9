/*
 * A pin's kind, name and type are fixed at construction; its default value and visibility can be
 * set later.
 */
using System;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Platforms.CIL
{
    public class PinDescription : IPinDescription
    {
        public PinDescription(ElementKind kind, string name, ITypeSymbol type)
        {
            // Only a null name is rejected; an empty string passes.
            if (name is null)
                throw new ArgumentException("Name must not be empty.", nameof(name));
            Kind = kind;
            Name = name;
            Type = type;
        }

        public ElementKind Kind { get; }

        public string Name { get; }

        public ITypeSymbol Type { get; }

        public object DefaultValue { get; set; }

        public PinVisibility Visibility { get; set; }
    }
}
