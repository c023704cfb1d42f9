using VL.Model;

namespace VL.Lang.Symbols
{
    public interface IPinDefinitionSymbol : INamedSymbol
    {
        CompileTimeValue? DefaultValue { get; }

        bool IsInput { get; }

        bool IsOutput { get; }

        bool IsState { get; }

        bool IsSynchronous { get; }

        bool IsValid { get; }

        INodeDefinitionSymbol ContainingNode { get; }

        ITypeSymbol Type { get; }

        IPinDefinitionSymbol UnspecializedVersion { get; }
        PinVisibility Visibility { get; }
        PinExpositionMode Exposition { get; }

        PinGroupKind PinGroupKind { get; }
        int PinGroupDefaultCount { get; }
        PinGroupEditModes? PinGroupEditMode { get; }

        int Ordinal { get; }

        ParameterModifier Modifier { get; }

        string FragmentId { get; }
    }

    /// <summary>
    /// The default bodies of IPinDefinitionSymbol's members (net48 has no default interface members: implementers that
    /// had no own member forward to these).
    /// </summary>
    public static class IPinDefinitionSymbolDefaults
    {
        public static PinGroupEditModes? PinGroupEditMode(IPinDefinitionSymbol self) => null;
    }

    public static class ImportedPinHelper
    {
        /// <summary>
        /// Returns the parameter modifier ignoring `out` modifiers on imported pins or pins which are ignored by the filter
        /// </summary>
        public static ParameterModifier GetParameterModifier(this IPinDefinitionSymbol pin)
        {
            // Patched pins never carry a parameter modifier.
            if (pin is PatchedPinDefinitionSymbol)
                return ParameterModifier.None;

            var modifier = pin.Modifier;

            // An out parameter on an imported pin is treated as ref; on any other pin the modifier
            // is dropped.
            if (modifier == ParameterModifier.@out)
            {
                if (pin is IImportedPinDefinitionSymbol)
                    return ParameterModifier.@ref;
                return ParameterModifier.None;
            }
            // The this and return modifiers describe the shape of the signature, not how the
            // argument is passed, so they map to None.
            if (modifier == ParameterModifier.@this)
                return ParameterModifier.None;

            if (modifier == ParameterModifier.@return)
                return ParameterModifier.None;

            return modifier;
        }
    }
}
