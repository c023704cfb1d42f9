using System;

namespace VL.Core
{
    /// <summary>
    /// The smallest and largest value a numeric setting takes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
    public sealed class RangeAttribute : Attribute
    {
        public float Min { get; set; }
        public float Max { get; set; }
    }
}
