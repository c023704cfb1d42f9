using System;
using VL.Model;

namespace VL.Core.CompilerServices
{
    /// <summary>
    /// Describes the pin a parameter or return value stands for (the older generation's form
    /// with positional arguments: name, visibility, is state, group kind, group index).
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public sealed class PinAttribute : Attribute
    {
        public PinAttribute()
        {
        }

        public PinAttribute(string name, PinVisibility visibility = PinVisibility.Visible, bool isState = false, PinGroupKind pinGroupKind = PinGroupKind.None, int pinGroupDefaultCount = 0)
        {
            Name = name;
            Visibility = visibility;
            IsState = isState;
            PinGroupKind = pinGroupKind;
            PinGroupDefaultCount = pinGroupDefaultCount;
        }

        public string Name { get; set; }

        public PinVisibility Visibility { get; set; }

        public bool IsState { get; set; }

        public PinGroupKind PinGroupKind { get; set; }

        public int PinGroupDefaultCount { get; set; }
    }
}
