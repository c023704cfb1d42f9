/*
 * Carries a symbol reference together with its patch and an optional name and definition, and
 * offers a mutable holder for a single value.
 */
using System;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.HDE.SymbolBrowsers
{
    public sealed class Ref<T>(T value)
    {
        /// <summary>
        /// A public, writable field, so every holder of the same Ref instance sees an assigned
        /// value.
        /// </summary>
        public T Value = value;
    }

    public class ReferenceEventArgs : System.EventArgs
    {
        public readonly ISymbolReference Reference;
        public readonly Patch Patch;
        public readonly string? Name;
        public readonly IDefinitionSymbol? Definition;

        public ReferenceEventArgs(ISymbolReference reference, Patch patch, string? name = null, IDefinitionSymbol? definition = null)
        {
            Reference = reference;
            Patch = patch;
            Name = name;
            Definition = definition;
        }
        
        /// <summary>
        /// These four properties are plain casts that return null when the stored object is another
        /// kind.
        /// </summary>
        public ChoiceBasedNodeReference? NodeReference => Reference as ChoiceBasedNodeReference;
        public TypeReference? TypeReference => Reference as TypeReference;
        public INodeDefinitionSymbol? NodeDefinition => Definition as INodeDefinitionSymbol;
        public ITypeSymbol? TypeDefinition => Definition as ITypeSymbol;
    }
}
