/*
 * A base for pin definitions that exist only as symbols, with no pin drawn in a patch. Subclasses
 * supply kind, name, type, containing node, visibility, exposition and modifier. The other members
 * are fixed: no value, documentation or links, ordinal -1, and a single pin group. Validity and
 * synchronicity are true unless overridden. The input, output and state tests read bits of Kind,
 * and IsUnused and SymbolSource are forwarded to the parent given at construction.
 */
using System.Collections.Immutable;
using System.Diagnostics;
using static VL.Model.NodeKindHelper;

namespace VL.Lang.Symbols
{
    [DebuggerDisplay("{GetDebugInfo}")]
    abstract class VirtualPinDefinitionSymbol : IPinDefinitionSymbol
    {
        /// <summary>
        /// These explicit interface members hand this pin to the shared default helpers.
        /// </summary>
        global::VL.Lang.Symbols.IPatchSymbol? global::VL.Lang.Symbols.ISymbol.AssignedTo => global::VL.Lang.Symbols.ISymbolDefaults.AssignedTo(this);

        global::VL.Model.PinGroupEditModes? global::VL.Lang.Symbols.IPinDefinitionSymbol.PinGroupEditMode => global::VL.Lang.Symbols.IPinDefinitionSymbolDefaults.PinGroupEditMode(this);

        public abstract Model.ElementKind Kind { get; }

        public abstract string Name { get; }

        public abstract ITypeSymbol Type { get; }

        public abstract INodeDefinitionSymbol ContainingNode { get; }

        /// <summary>
        /// This resolves to null unless a subclass overrides it, because Value is always null.
        /// </summary>
        public virtual Model.CompileTimeValue DefaultValue => Value;

        public Model.CompileTimeValue Value => null;

        public abstract Model.PinVisibility Visibility { get; }

        public abstract Model.PinExpositionMode Exposition { get; }

        public abstract ParameterModifier Modifier { get; }

        public virtual Model.IElement Element => null;

        public string Summary => null;

        public string Remarks => null;

        public ISymbol Parent { get; }

        /// <summary>
        /// Each test checks its own bit of Kind, so a kind with several bits set reports several of
        /// these as true.
        /// </summary>
        public bool IsInput => Kind.HasFlagFast(Model.ElementKind.InputPin);

        public bool IsOutput => Kind.HasFlagFast(Model.ElementKind.OutputPin);

        public bool IsState => Kind.HasFlagFast(Model.ElementKind.StatePin);

        public int Ordinal => -1;

        public bool IsConnected => false;

        public virtual bool IsValid => true;

        public Model.PinGroupKind PinGroupKind => Model.PinGroupKind.Single;

        public int PinGroupDefaultCount => 0;

        public virtual bool IsUnused => Parent.IsUnused;

        public string MetadataName => SymbolExtensions.GetNameForTextualCode(Name);

        public IPinDefinitionSymbol UnspecializedVersion => null;

        /// <summary>
        /// This returns Dummy.PinSymbol rather than a pin found in a patch.
        /// </summary>
        public IPinSymbol PinInPatch => Dummy.PinSymbol;

        /// <summary>
        /// The containing node's name is cast to string to form the fragment id.
        /// </summary>
        public string FragmentId => (string)ContainingNode.Name;

        public virtual bool IsSynchronous => true;

        public IPinDefinitionSymbol Definition => null;

        /// <summary>
        /// Direction is reversed here: an output pin can act as a sink and an input pin as a
        /// source.
        /// </summary>
        public bool CanBeSink => IsOutput;

        public bool CanBeSource => IsInput; 

        public ITypeSymbol SourceType => Type;

        public ITypeSymbol SinkType => Type;

        public ImmutableArray<ILinkSymbol> IncomingLinks => ImmutableArray<ILinkSymbol>.Empty;

        public ImmutableArray<ILinkSymbol> OutgoingLinks => ImmutableArray<ILinkSymbol>.Empty;

        /// <summary>
        /// When there is no element, the tracing id falls back to 0.
        /// </summary>
        uint ISymbol.TracingId => Element?.TracingId ?? 0;

        ImmutableArray<AttributeData> ISymbol.Attributes => ImmutableArray<AttributeData>.Empty;

        public ISymbolSource SymbolSource => Parent.SymbolSource;

        /// <summary>
        /// Parent must be non-null, because IsUnused and SymbolSource dereference it directly.
        /// </summary>
        internal VirtualPinDefinitionSymbol(ISymbol parent)
        {
            Parent = parent;
        }

        /// <summary>
        /// The cast makes the visitor take its pin-definition overload for every subclass.
        /// </summary>
        public T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit((IPinDefinitionSymbol)this);
        }

        public sealed override string ToString() => this.GetInfoString(null);

        /// <summary>
        /// The debugger display shows only the runtime type name.
        /// </summary>
        string GetDebugInfo => GetType().ToString();

        VL.Core.UniqueId ISymbol.UniqueId => default;
    }
}
