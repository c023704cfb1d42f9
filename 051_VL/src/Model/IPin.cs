using VL.AppServices.CompilerServices.CustomRegion;
using VL.Lang.Symbols;

namespace VL.Model
{
    /// <summary>
    /// Combines data-hub and element contracts. Direction, state role and grouping are exposed as
    /// separate flags.
    /// </summary>
    public interface IPin : IDataHub, IElement
    {
        /// <summary>
        /// If true, this pin is an input.
        /// </summary>
        bool IsInput { get; }

        /// <summary>
        /// If true, this pin is an output.
        /// </summary>
        bool IsOutput { get; }

        /// <summary>
        /// If true then this pin is a state pin. Then either <see cref="ElementKind.StateInputPin"/> or <see cref="ElementKind.StateOutputPin"/> flags will be set.
        /// </summary>
        bool IsStatePin { get; }

        /// <summary>
        /// Receives the visibility of the pin. Either <see cref="PinVisibility.Normal"/>, <see cref="PinVisibility.Grayed"/> or <see cref="PinVisibility.Hidden"/>. 
        /// </summary>
        PinVisibility Visibility { get; }

        /// <summary>
        /// If true, this pin will not be considered for the purposes of helping with interface expansion.
        /// </summary>
        bool IsHidden { get; }

        /// <summary>
        /// Level at which to expose the pin when it's an interface pin.
        /// </summary>
        PinExpositionMode? Exposition { get; }

        /// <summary>
        /// If true the node provides a plus button to add more pins of the same type. This can only be the case if <see cref="OverloadIndex"/> is -1.
        /// </summary>
        bool IsPinGroup { get; }

        /// <summary>
        /// The name of the group if this is a pin group.
        /// </summary>
        string PinGroupName { get; }

        /// <summary>
        /// The number of pins the group was created with.
        /// </summary>
        int PinGroupDefaultCount { get; }

        /// <summary>
        /// Allows to determine edit capabilities of the specified pin group.
        /// Not settable. If no value is set, the edit mode depends on the type of 
        /// the specified pin group. E.g. List-Types can be will be editable in explosion-mode.
        /// </summary>
        public PinGroupEditModes? PinGroupEditMode { get; }

        /// <summary>
        /// For region nodes it will return the type for which the node was created. For instance to  create an if node the <see cref="IfElseThen{int}"/> type was used.
        /// </summary>
        NodeOrRegionChoice? NodeOrRegionChoice { get; }

        SupportedBorderControlPoints? SupportedBorderControlPoints { get; }

        TypeReference BorderControlPointConstraint { get; }
    }

    /// <summary>
    /// The default bodies of IPin's members (net48 has no default interface members: implementers that
    /// had no own member forward to these).
    /// </summary>
    public static class IPinDefaults
    {
        public static PinGroupEditModes? PinGroupEditMode(IPin self) => null;
    }
}
