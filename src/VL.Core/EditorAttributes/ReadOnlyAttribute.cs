using System;

namespace VL.Core.EditorAttributes
{
    /// <summary>
    /// An editor shows the property but does not let it be changed.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, AllowMultiple = false)]
    public sealed class ReadOnlyAttribute : Attribute
    {
    }
}
