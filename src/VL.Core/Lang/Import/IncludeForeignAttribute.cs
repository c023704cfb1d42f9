using System;

namespace VL.Core.Import
{
    /// <summary>
    /// Next to the types imported by the Import* attributes, also offer all other public types of the assembly.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    public sealed class IncludeForeignAttribute : Attribute
    {
    }
}
