using System;

namespace VL.Core.PublicAPI
{
    /// <summary>
    /// A control point on the border of a custom region.
    /// </summary>
    public sealed class BorderControlPointDescription
    {
        public BorderControlPointDescription(string name, Type type, int index, bool isSplicer)
        {
            Name = name;
            Type = type;
            Index = index;
            IsSplicer = isSplicer;
        }

        public string Name { get; }

        public Type Type { get; }

        public int Index { get; }

        public bool IsSplicer { get; }

        public override string ToString() => Name;
    }
}
