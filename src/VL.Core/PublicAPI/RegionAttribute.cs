using System;

namespace VL.Core.PublicAPI
{
    /// <summary>
    /// Marks a type that defines a region (the language looks it up as a platform type).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface, AllowMultiple = false)]
    public sealed class RegionAttribute : Attribute
    {
    }
}
