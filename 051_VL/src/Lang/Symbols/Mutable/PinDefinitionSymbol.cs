/*
 * Mutable pin definition symbol: the name must be non-blank and the type is fixed at construction.
 * Direction and state come from the flags in Kind. As a data hub an input pin can be a source and
 * an output pin a sink, both typed by Type. A pin created for an operation takes its FragmentId
 * from the operation's name, and Copy transfers the editable settings from another pin definition.
 */
using System;
using VL.Core;
using ImmutableObjectGraph;
using VL.Model;

namespace VL.Lang.Symbols.Mutable
{
    public sealed class PinDefinitionSymbol : DataHubSymbol, IPinDefinitionSymbol, IPinSymbol
    {
        /// <summary>
        /// The cast to ISymbol selects the general constructor; FragmentId is set only after that
        /// constructor has validated the name and stored the type.
        /// </summary>
        public PinDefinitionSymbol(IOperationDefinitionSymbol op, ElementKind kind, string name, ITypeSymbol type)
            : this((ISymbol)op, kind, name, type)
        {
            FragmentId = op.Name;
        }

        public bool IsSynchronous { get; set; } = true;

        public PinDefinitionSymbol(ISymbol parent, ElementKind kind, string name, ITypeSymbol type)
            : base(kind, parent, name)
        {
            // Rejects null, "" and whitespace-only names such as " ".
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentException("Name must not be empty.", nameof(name));
            Type = type;
        }

        /// <summary>
        /// The ID is the name itself, so renaming a pin changes its ID.
        /// </summary>
        public string ID => Name;

        /// <summary>
        /// Searches up the ancestors for a node definition, while ContainingPatch only looks at the
        /// direct Parent.
        /// </summary>
        public INodeDefinitionSymbol ContainingNode => PatchAndDataflowHelpers.GetAncestor<INodeDefinitionSymbol>(this);

        public IPatchSymbol ContainingPatch => Parent as IPatchSymbol;

        public bool IsInput => Kind.HasFlagFast(ElementKind.InputPin);

        public bool IsOutput => Kind.HasFlagFast(ElementKind.OutputPin);

        public bool IsState => Kind.HasFlagFast(ElementKind.StatePin);

        public bool IsValid => true;

        public int Ordinal { get; set; }

        public ITypeSymbol Type { get; }

        public IPinDefinitionSymbol UnspecializedVersion => null;

        public PinVisibility Visibility { get; set; }

        public PinExpositionMode Exposition { get; set; }

        public PinGroupKind PinGroupKind { get; set; }

        public int PinGroupDefaultCount { get; set; }

        public PinGroupEditModes? PinGroupEditMode { get; set; }

        public IPinSymbol PinInPatch => this;

        public IPinDefinitionSymbol Definition => this;

        public ParameterModifier Modifier { get; set; }

        /// <summary>
        /// A pin whose Kind has neither the input nor the output flag is neither a sink nor a
        /// source.
        /// </summary>
        public override bool CanBeSink => IsOutput;

        public override bool CanBeSource => IsInput;

        public override ITypeSymbol SinkType => Type;

        public override ITypeSymbol SourceType => Type;

        /// <summary>
        /// The default value is the Value held by the DataHubSymbol base.
        /// </summary>
        CompileTimeValue IPinDefinitionSymbol.DefaultValue => Value;

        bool IPinSymbol.IsPinGroupPin => false;

        /// <summary>
        /// Visible only for PinVisibility.Show; every other visibility counts as hidden.
        /// </summary>
        bool IPinSymbol.IsVisible => Visibility == PinVisibility.Show;

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
            => visitor.Visit((IPinDefinitionSymbol)this);

        public override string ToString() => GetType().Name + ": " + Name;

        /// <summary>
        /// Type is not copied because it is get-only, and Ordinal, PinGroupDefaultCount and
        /// PinGroupEditMode keep their current values.
        /// </summary>
        public void Copy(IPinDefinitionSymbol pin)
        {
            ((NamedSymbol)this).Copy(pin);
            Visibility = pin.Visibility;
            Exposition = pin.Exposition;
            PinGroupKind = pin.PinGroupKind;
            Modifier = pin.Modifier;
            IsSynchronous = pin.IsSynchronous;
            Value = pin.DefaultValue;
        }
    }
}
