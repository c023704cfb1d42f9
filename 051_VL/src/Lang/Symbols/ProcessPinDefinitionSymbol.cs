/*
 * Presents a pin definition as belonging to a ProcessDefinitionSymbol and to one fragment. Nearly
 * all members forward to the wrapped pin. ContainingNode and FragmentId come from the constructor,
 * and Parent, SymbolSource and DocSymbols are read from that process definition instead of from
 * the pin.
 */
using System;
using System.Collections.Immutable;
using VL.Model;

namespace VL.Lang.Symbols
{
    internal sealed class ProcessPinDefinitionSymbol : IPinDefinitionSymbol
    {
        /// <summary>
        /// Source for every forwarded member; it is set in the constructor and never replaced.
        /// </summary>
        readonly IPinDefinitionSymbol OriginalPin;

        public ProcessPinDefinitionSymbol(ProcessDefinitionSymbol parent, IPinDefinitionSymbol pin, string fragmentId)
        {
            ContainingNode = parent;
            OriginalPin = pin;
            FragmentId = fragmentId;
        }

        public CompileTimeValue DefaultValue => OriginalPin.DefaultValue;

        public bool IsInput => OriginalPin.IsInput;

        public bool IsOutput => OriginalPin.IsOutput;

        public bool IsState => OriginalPin.IsState;

        public bool IsSynchronous => OriginalPin.IsSynchronous;

        public bool IsForeign => OriginalPin.IsForeign;

        public bool IsValid => OriginalPin.IsValid;

        public INodeDefinitionSymbol ContainingNode { get; }

        public ITypeSymbol Type => OriginalPin.Type;

        public IPinDefinitionSymbol UnspecializedVersion => OriginalPin.UnspecializedVersion;

        public PinVisibility Visibility => OriginalPin.Visibility;

        public PinExpositionMode Exposition => OriginalPin.Exposition;

        public PinGroupKind PinGroupKind => OriginalPin.PinGroupKind;

        public ParameterModifier Modifier => OriginalPin.Modifier;

        /// <summary>
        /// Stored as given to the constructor; the wrapped pin's own fragment is not consulted.
        /// </summary>
        public string FragmentId { get; }

        public string Name => OriginalPin.Name;

        public int Ordinal => OriginalPin.Ordinal;

        public string MetadataName => OriginalPin.MetadataName;

        public uint TracingId => OriginalPin.TracingId;

        public string PersistentId => OriginalPin.PersistentId;

        public IElement Element => OriginalPin.Element;

        public bool IsUnused => OriginalPin.IsUnused;

        public ElementKind Kind => OriginalPin.Kind;

        public ISymbol Parent => ContainingNode;

        /// <summary>
        /// SymbolSource and DocSymbols follow the process definition, so they can differ from those
        /// of the wrapped pin.
        /// </summary>
        public ISymbolSource SymbolSource => ContainingNode.SymbolSource;

        public DocSymbols DocSymbols => ContainingNode.DocSymbols;

        /// <summary>
        /// The visitor receives the wrapped pin, not this wrapper, so visitor code never sees the
        /// process parent or the fragment id.
        /// </summary>
        public T Dispatch<T>(ISymbolVisitor<T> visitor) => OriginalPin.Dispatch(visitor);

        public string Summary => OriginalPin.Summary;

        public string Remarks => OriginalPin.Remarks;
    }
}
