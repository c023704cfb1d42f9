using System;

namespace VL.AppServices.CompilerServices
{
    /// <summary>
    /// Marks an adaptive interface: its members are implemented per type by the generated witness
    /// struct (__AdaptiveImplementations__…) and picked by the type argument.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface, AllowMultiple = false, Inherited = false)]
    public sealed class AdaptiveInterfaceAttribute : Attribute
    {
    }
}
