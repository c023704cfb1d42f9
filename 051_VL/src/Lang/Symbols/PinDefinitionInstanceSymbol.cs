/*
 * Represents a pin definition attached to a specific containing node and carrying a specific type,
 * usually one that has already been substituted. Every other pin property forwards to the
 * original, unspecialized pin. Equality depends on the original pin and the containing node. The
 * hash uses the original pin alone.
 */
using System;
using System.Collections.Generic;
using VL.Core;
using VL.Model;

#nullable enable

namespace VL.Lang.Symbols
{
    public sealed class PinDefinitionInstanceSymbol : NamedInstanceSymbol, IPinDefinitionSymbol
    {
        internal PinDefinitionInstanceSymbol(INodeDefinitionSymbol containingNode, IPinDefinitionSymbol originalPin, ITypeSymbol type)
            : base(originalPin)
        {
            ContainingNode = containingNode;
            Type = type;
        }

        public new IPinDefinitionSymbol? OriginalSymbol => FOriginalSymbol as IPinDefinitionSymbol;

        public override ISymbol? Parent => ContainingNode;

        public INodeDefinitionSymbol ContainingNode { get; }

        public IReadOnlyDictionary<ITypeSymbol, ITypeSymbol>? TypeMap { get; }

        /// <summary>
        /// This is the pin passed to the constructor, exposed without the null check that
        /// OriginalSymbol implies.
        /// </summary>
        public IPinDefinitionSymbol UnspecializedVersion => OriginalSymbol!;

        /// <summary>
        /// The type comes from the constructor and may differ from the original pin's type, for
        /// example int where the original has T.
        /// </summary>
        public ITypeSymbol Type { get; }

        public int Ordinal => UnspecializedVersion.Ordinal;

        public bool IsInput => UnspecializedVersion.IsInput;

        public bool IsOutput => UnspecializedVersion.IsOutput;

        public CompileTimeValue DefaultValue => UnspecializedVersion.DefaultValue;

        public bool IsState => UnspecializedVersion.IsState;

        public bool IsSynchronous => UnspecializedVersion.IsSynchronous;

        public bool IsValid => UnspecializedVersion.IsValid;

        public PinVisibility Visibility => UnspecializedVersion.Visibility;

        public PinExpositionMode Exposition => UnspecializedVersion.Exposition;

        public PinGroupKind PinGroupKind => UnspecializedVersion.PinGroupKind;

        public int PinGroupDefaultCount => UnspecializedVersion.PinGroupDefaultCount;

        public PinGroupEditModes? PinGroupEditMode => UnspecializedVersion.PinGroupEditMode;

        public ParameterModifier Modifier => UnspecializedVersion.Modifier;

        public string? FragmentId => UnspecializedVersion.FragmentId;

        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit(this);

        /// <summary>
        /// The hash comes from the original pin alone, so the same pin on different containing
        /// nodes shares a hash. This is consistent with Equals, because equal instances always
        /// share the original pin.
        /// </summary>
        public override int GetHashCode()
        {
            return OriginalSymbol!.GetHashCode();
        }

        public override bool Equals(object? obj)
        {
            if (ReferenceEquals(this, obj))
                return true;

            return Equals(obj as PinDefinitionInstanceSymbol);
        }

        /// <summary>
        /// Type is not compared, so two instances of the same pin on the same node are equal even
        /// if their types differ.
        /// </summary>
        public bool Equals(PinDefinitionInstanceSymbol? other)
        {
            return other != null
                && UnspecializedVersion.Equals(other.UnspecializedVersion)
                && ContainingNode.Equals(other.ContainingNode);
        }
    }
}
