/*
 * Pin placed under a parent symbol, taking its kind and name from its definition and its type from
 * the definition's Type.
 */
using System;
using VL.Core;
using VL.Model;

namespace VL.Lang.Symbols
{
    public sealed class PinSymbol : DataHubSymbol, IPinSymbol
    {
        public PinSymbol(ISymbol parent, IPinDefinitionSymbol definition) : base(definition.Kind, parent, definition.Name)
        {
            Definition = definition;
        }

        /// <summary>
        /// Direction flips with the parent. On a node, an input is a sink and an output a source.
        /// On any other parent, an output pin is the sink and an input pin the source.
        /// </summary>
        public override bool CanBeSink => Parent is INodeSymbol ? IsInput : IsOutput;

        public override bool CanBeSource => !(Parent is INodeSymbol) ? IsInput : IsOutput;

        public object DefaultValue { get; set; }

        public IPinDefinitionSymbol Definition { get; }

        public bool IsInput => Kind.HasFlag(ElementKind.InputPin);

        public bool IsOutput => Kind.HasFlag(ElementKind.OutputPin);

        public bool IsState => Kind.HasFlag(ElementKind.StatePin);

        /// <summary>
        /// Only a state pin whose parent node is a process is asynchronous. Every other pin is
        /// synchronous, including state pins on non-process nodes.
        /// </summary>
        public override bool IsSynchronous => !IsState || !(Parent is INodeSymbol && (Parent as INodeSymbol).IsProcess);

        public override ITypeSymbol SinkType => Type;

        public override ITypeSymbol SourceType => Type;

        public ITypeSymbol Type => Definition.Type;

        public PinVisibility Visibility { get; set; }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit(this);
    }
}
