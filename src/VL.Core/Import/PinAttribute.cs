using System;
using VL.Model;

namespace VL.Core.Import
{
    /// <summary>
    /// Describes the pin a parameter, return value, property or field stands for.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public sealed class PinAttribute : Attribute
    {
        public PinAttribute()
        {
        }

        public PinAttribute(string name, PinVisibility visibility = PinVisibility.Visible)
        {
            Name = name;
            Visibility = visibility;
        }

        public string Name { get; set; }

        public PinVisibility Visibility { get => visibility ?? PinVisibility.Visible; set => visibility = value; }

        PinVisibility? visibility;

        /// <summary>
        /// The visibility if it was set (null: the importer decides).
        /// </summary>
        public PinVisibility? GetVisibility() => visibility;

        /// <summary>
        /// The pin carries the state (the instance) of a process node.
        /// </summary>
        public bool IsState { get; set; }

        /// <summary>
        /// How the pins of the pin group the pin belongs to can be edited (written by the target compilation
        /// for pins of a pin group).
        /// </summary>
        public PinGroupEditModes PinGroupEditMode { get; set; }

        public PinExpositionMode Exposition { get; set; }

        public PinGroupKind PinGroupKind { get; set; }

        public int PinGroupDefaultCount { get; set; }
    }
}
