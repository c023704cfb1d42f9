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

        public PinVisibility Visibility { get; set; }

        /// <summary>
        /// The pin carries the state (the instance) of a process node.
        /// </summary>
        public bool IsState { get; set; }
    }
}
